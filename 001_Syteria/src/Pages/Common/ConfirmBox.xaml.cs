/*
 * Asks a yes-or-no question in a dialog: the OK and Cancel buttons each close the enclosing dialog
 * host, then raise OkClick or CancelClick so the caller learns which choice was made.
 */
using System.Windows;
using System.Windows.Controls;
using Syteria.Skin.Windows.Controls;

namespace Syteria.Pages.Common
{
    /// <summary>
    /// ConfirmBox.xaml 的交互逻辑
    /// </summary>
    public partial class ConfirmBox : UserControl
    {
        public event RoutedEventHandler OkClick;
        public event RoutedEventHandler CancelClick;

        /// <summary>
        /// The single-argument constructor leaves the title as the XAML defines it.
        /// </summary>
        public ConfirmBox(string content)
        {
            InitializeComponent();
            TxtbAlertContent.Text = content;
        }

        public ConfirmBox(string title, string content)
        {
            InitializeComponent();
            TxtAlertTitle.Text = title;
            TxtbAlertContent.Text = content;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            OkClick?.Invoke(this, e);
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel closes the dialog the same way OK does; only the raised event differs.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            CancelClick?.Invoke(this, e);
        }
    }
}
