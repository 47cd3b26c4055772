/*
 * Lets the user pick a payment method. The WeChat button sets PayType to 1 and the Alipay button
 * sets it to 2. Each then closes the dialog host and raises OkClick with the dialog itself, so the
 * handler reads PayType from it.
 */
using Syteria.Skin.Windows.Controls;

namespace Syteria.Pages.Common
{
    /// <summary>
    /// PayTypeDialog.xaml 的交互逻辑
    /// </summary>
    public partial class PayTypeDialog : System.Windows.Controls.UserControl
    {
        public event System.Action<PayTypeDialog> OkClick;
        public event System.Action<PayTypeDialog> CancelClick;

        /// <summary>
        /// Stays 0 until a pay button is clicked.
        /// </summary>
        public int PayType { get; set; }

        public PayTypeDialog()
        {
            InitializeComponent();
        }

        private void BtnClosed_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Closes without setting PayType or raising OkClick.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as System.Windows.Controls.Button);
        }

        private void BtnCreateAlipayOrder_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            PayType = 2;
            // The host is closed before OkClick fires, so handlers run after the dialog is
            // dismissed.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as System.Windows.Controls.Button);
            if (OkClick != null)
            {
                OkClick(this);
            }
        }

        private void BtnCreateWxOrder_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            PayType = 1;
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as System.Windows.Controls.Button);
            if (OkClick != null)
            {
                OkClick(this);
            }
        }
    }
}
