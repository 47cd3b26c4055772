/*
 * A DatePicker subclass that takes padding and clear-button sizing from SyteriaTextBox and the
 * button and icon templates from SyteriaComboBox. Its only new property is ButtonWidth, for the
 * date button. Its style is looked up under its own type. After the template is applied, a
 * PART_Clear button, if there is one, clears SelectedDate.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Syteria.Skin.Windows.Controls
{
    /// <summary>
    /// 日期选择：外观为可替换模板的按钮（ButtonTemplate），点击弹出日历，带清除按钮与图标
    /// </summary>
    public class SyteriaDatePicker : DatePicker
    {
        /// <summary>
        /// Shared with SyteriaTextBox and SyteriaComboBox through AddOwner, so one setter key
        /// styles all three controls.
        /// </summary>
        public static readonly DependencyProperty ContentPaddingProperty = SyteriaTextBox.ContentPaddingProperty.AddOwner(typeof(SyteriaDatePicker));

        public Thickness ContentPadding
        {
            get { return (Thickness)GetValue(ContentPaddingProperty); }
            set { SetValue(ContentPaddingProperty, value); }
        }

        public static readonly DependencyProperty ClearButtonFontSizeProperty = SyteriaTextBox.ClearButtonFontSizeProperty.AddOwner(typeof(SyteriaDatePicker));

        public double ClearButtonFontSize
        {
            get { return (double)GetValue(ClearButtonFontSizeProperty); }
            set { SetValue(ClearButtonFontSizeProperty, value); }
        }

        /// <summary>
        /// 日期按钮的宽度
        /// </summary>
        public static readonly DependencyProperty ButtonWidthProperty = DependencyProperty.Register("ButtonWidth", typeof(double), typeof(SyteriaDatePicker), new FrameworkPropertyMetadata(double.NaN));

        /// <summary>
        /// Defaults to NaN, which WPF reads as automatic sizing when the value is bound to a Width.
        /// </summary>
        public double ButtonWidth
        {
            get { return (double)GetValue(ButtonWidthProperty); }
            set { SetValue(ButtonWidthProperty, value); }
        }

        /// <summary>
        /// Reuses SyteriaComboBox's identifier, so a template written for the combo box's button
        /// area can be set here under the same key.
        /// </summary>
        public static readonly DependencyProperty ButtonTemplateProperty = SyteriaComboBox.ButtonTemplateProperty.AddOwner(typeof(SyteriaDatePicker));

        public ControlTemplate ButtonTemplate
        {
            get { return (ControlTemplate)GetValue(ButtonTemplateProperty); }
            set { SetValue(ButtonTemplateProperty, value); }
        }

        public static readonly DependencyProperty IconTemplateProperty = SyteriaComboBox.IconTemplateProperty.AddOwner(typeof(SyteriaDatePicker));

        public ControlTemplate IconTemplate
        {
            get { return (ControlTemplate)GetValue(IconTemplateProperty); }
            set { SetValue(IconTemplateProperty, value); }
        }

        static SyteriaDatePicker()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SyteriaDatePicker), new FrameworkPropertyMetadata(typeof(SyteriaDatePicker)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Optional part; with no PART_Clear nothing is wired and the date can only be cleared
            // from code or the calendar.
            var clear = GetTemplateChild("PART_Clear") as ButtonBase;
            if (clear != null)
            {
                // SetCurrentValue clears the date but leaves a binding on SelectedDate intact, so
                // the null also reaches the bound source.
                clear.Click += (s, e) => SetCurrentValue(SelectedDateProperty, null);
            }
        }
    }
}
