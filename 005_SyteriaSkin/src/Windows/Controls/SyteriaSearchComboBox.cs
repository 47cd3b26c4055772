/*
 * Owns the SyteriaIconContentPadding property, which SyteriaButton and SyteriaCheckLazyComboBox
 * add themselves to as owners. Otherwise it is a ComboBox whose style is looked up under its own
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Skin.Windows.Controls
{
    /// <summary>
    /// 可输入的下拉框，输入时按文字查找列表项
    /// </summary>
    public class SyteriaSearchComboBox : ComboBox
    {
        /// <summary>
        /// 输入区（图标之后的内容）的内边距（SyteriaButton、SyteriaCheckLazyComboBox 共用）
        /// </summary>
        public static readonly DependencyProperty SyteriaIconContentPaddingProperty = DependencyProperty.Register("SyteriaIconContentPadding", typeof(Thickness), typeof(SyteriaSearchComboBox));

        /// <summary>
        /// Registered without metadata, so every owner that adds this property starts from a zero
        /// Thickness.
        /// </summary>
        public Thickness SyteriaIconContentPadding
        {
            get { return (Thickness)GetValue(SyteriaIconContentPaddingProperty); }
            set { SetValue(SyteriaIconContentPaddingProperty, value); }
        }

        static SyteriaSearchComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SyteriaSearchComboBox), new FrameworkPropertyMetadata(typeof(SyteriaSearchComboBox)));
        }
    }
}
