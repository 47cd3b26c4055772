/*
 * A ToggleButton that looks up its default style under its own type, so a theme can give switches
 * their own template.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Syteria.Skin.Windows.Controls
{
    /// <summary>
    /// 开关按钮（IsChecked 为开）
    /// </summary>
    public class SyteriaSwitchButton : ToggleButton
    {
        static SyteriaSwitchButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SyteriaSwitchButton), new FrameworkPropertyMetadata(typeof(SyteriaSwitchButton)));
        }
    }
}
