/*
 * A Button subclass that carries menu state in plain dependency properties: selection, expansion,
 * the comma-separated names of child items and of an arrow element, and a target page Uri. It has
 * no logic of its own. The values are there for styles, triggers and calling code to read and set,
 * and its style is looked up under its own type.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Skin.Windows.Controls
{
    /// <summary>
    /// 侧边菜单项：可选中；带子项（ChildernNameLine）的为分组标题，展开时箭头转向
    /// </summary>
    public class SyteriaMenuButton : Button
    {
        /// <summary>
        /// Registered without a change callback, so setting it only affects bindings and triggers.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(SyteriaMenuButton));

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Also has no callback. Rotating the arrow or showing the children is done outside this
        /// class.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(SyteriaMenuButton));

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        /// <summary>
        /// 子菜单项的 x:Name，以逗号分隔
        /// </summary>
        public static readonly DependencyProperty ChildernNameLineProperty = DependencyProperty.Register("ChildernNameLine", typeof(string), typeof(SyteriaMenuButton));

        /// <summary>
        /// Stored as one raw string; nothing in this class splits it or resolves the names.
        /// </summary>
        public string ChildernNameLine
        {
            get { return (string)GetValue(ChildernNameLineProperty); }
            set { SetValue(ChildernNameLineProperty, value); }
        }

        /// <summary>
        /// 调用方自行旋转的箭头（Path）的 x:Name
        /// </summary>
        public static readonly DependencyProperty ArrowNameLineProperty = DependencyProperty.Register("ArrowNameLine", typeof(string), typeof(SyteriaMenuButton));

        /// <summary>
        /// Kept as a name only; the element it names is looked up and rotated by the caller.
        /// </summary>
        public string ArrowNameLine
        {
            get { return (string)GetValue(ArrowNameLineProperty); }
            set { SetValue(ArrowNameLineProperty, value); }
        }

        /// <summary>
        /// 菜单项对应的页面地址
        /// </summary>
        public static readonly DependencyProperty PageSourceProperty = DependencyProperty.Register("PageSource", typeof(Uri), typeof(SyteriaMenuButton));

        /// <summary>
        /// Holds a Uri only; navigating to it is left to whoever handles the click.
        /// </summary>
        public Uri PageSource
        {
            get { return (Uri)GetValue(PageSourceProperty); }
            set { SetValue(PageSourceProperty, value); }
        }

        static SyteriaMenuButton()
        {
            // Points DefaultStyleKey at this type, so the menu style is used instead of the Button
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SyteriaMenuButton), new FrameworkPropertyMetadata(typeof(SyteriaMenuButton)));
        }
    }
}
