/*
 * A Button subclass that only adds dependency properties for styling: an icon, its margin, the
 * padding of the content after the icon, a tooltip for the label and the label's trimming mode.
 * The static constructor points DefaultStyleKey at this type, so the theme style keyed to
 * SyteriaButton is applied instead of the plain Button style.
 */
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Skin.Windows.Controls
{
    /// <summary>
    /// 带图标的按钮：图标（SyteriaIcon）在左，文字可截断并带提示
    /// </summary>
    public class SyteriaButton : Button
    {
        /// <summary>
        /// Typed as object, so any glyph, image or element can be supplied as the icon.
        /// </summary>
        public static readonly DependencyProperty SyteriaIconProperty = DependencyProperty.Register("SyteriaIcon", typeof(object), typeof(SyteriaButton));

        public object SyteriaIcon
        {
            get { return GetValue(SyteriaIconProperty); }
            set { SetValue(SyteriaIconProperty, value); }
        }

        /// <summary>
        /// No metadata is given, so the default is a zero Thickness until a style or caller sets
        /// it.
        /// </summary>
        public static readonly DependencyProperty SyteriaIconMarginProperty = DependencyProperty.Register("SyteriaIconMargin", typeof(Thickness), typeof(SyteriaButton));

        public Thickness SyteriaIconMargin
        {
            get { return (Thickness)GetValue(SyteriaIconMarginProperty); }
            set { SetValue(SyteriaIconMarginProperty, value); }
        }

        /// <summary>
        /// AddOwner reuses the identifier and default of SyteriaSearchComboBox's property, so one
        /// key serves both controls in styles and bindings.
        /// </summary>
        public static readonly DependencyProperty SyteriaIconContentPaddingProperty = SyteriaSearchComboBox.SyteriaIconContentPaddingProperty.AddOwner(typeof(SyteriaButton));

        public Thickness SyteriaIconContentPadding
        {
            get { return (Thickness)GetValue(SyteriaIconContentPaddingProperty); }
            set { SetValue(SyteriaIconContentPaddingProperty, value); }
        }

        /// <summary>
        /// 文字的提示
        /// </summary>
        public static readonly DependencyProperty LabelToolTipProperty = DependencyProperty.Register("LabelToolTip", typeof(object), typeof(SyteriaButton));

        public object LabelToolTip
        {
            get { return GetValue(LabelToolTipProperty); }
            set { SetValue(LabelToolTipProperty, value); }
        }

        /// <summary>
        /// No default is given, so the enum's zero value, TextTrimming.None, applies until the
        /// property is set.
        /// </summary>
        public static readonly DependencyProperty LabelTextTrimmingProperty = DependencyProperty.Register("LabelTextTrimming", typeof(TextTrimming), typeof(SyteriaButton));

        public TextTrimming LabelTextTrimming
        {
            get { return (TextTrimming)GetValue(LabelTextTrimmingProperty); }
            set { SetValue(LabelTextTrimmingProperty, value); }
        }

        static SyteriaButton()
        {
            // Without this override the control would take the Button style and ignore its own
            // template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SyteriaButton), new FrameworkPropertyMetadata(typeof(SyteriaButton)));
        }
    }
}
