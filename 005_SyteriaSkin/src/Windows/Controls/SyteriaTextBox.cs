/*
 * A TextBox with two styleable values for its template: the padding of the text area and the font
 * size of the clear button, which defaults to 12. It looks up its default style under its own
 * type. Each time a template is applied, it looks for a button part named PART_Clear and wires its
 * Click to empty the text. A template without that part just has no clear action.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Syteria.Skin.Windows.Controls
{
    /// <summary>
    /// 带清除按钮的文本框
    /// </summary>
    public class SyteriaTextBox : TextBox
    {
        /// <summary>
        /// 文本区的内边距（SyteriaComboBox、SyteriaDatePicker 共用）
        /// </summary>
        public static readonly DependencyProperty ContentPaddingProperty = DependencyProperty.Register("ContentPadding", typeof(Thickness), typeof(SyteriaTextBox));

        public Thickness ContentPadding
        {
            get { return (Thickness)GetValue(ContentPaddingProperty); }
            set { SetValue(ContentPaddingProperty, value); }
        }

        /// <summary>
        /// 清除按钮（×）的字号（SyteriaComboBox、SyteriaDatePicker 共用）
        /// </summary>
        public static readonly DependencyProperty ClearButtonFontSizeProperty = DependencyProperty.Register("ClearButtonFontSize", typeof(double), typeof(SyteriaTextBox), new FrameworkPropertyMetadata(12.0));

        public double ClearButtonFontSize
        {
            get { return (double)GetValue(ClearButtonFontSizeProperty); }
            set { SetValue(ClearButtonFontSizeProperty, value); }
        }

        static SyteriaTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SyteriaTextBox), new FrameworkPropertyMetadata(typeof(SyteriaTextBox)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The 'as' cast gives null when the part is missing or is not a ButtonBase, and the
            // check then skips the wiring instead of throwing.
            var clear = GetTemplateChild("PART_Clear") as ButtonBase;
            if (clear != null)
            {
                clear.Click += (s, e) => Clear();
            }
        }
    }
}
