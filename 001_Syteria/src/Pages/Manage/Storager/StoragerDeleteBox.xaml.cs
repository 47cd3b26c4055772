/*
 * Asks for delete confirmation inside a SyteriaDialogHost dialog: either button first closes the
 * dialog via CloseDialogCommand aimed at the clicked button, then raises OkClick or CancelClick
 * with this control as sender.
 */
using System.Windows;
using System.Windows.Controls;
using Syteria.Skin.Windows.Controls;

namespace Syteria.Pages.Manage.Storager
{
    /// <summary>
    /// StoragerDeleteBox.xaml 的交互逻辑
    /// </summary>
    public partial class StoragerDeleteBox : UserControl
    {
        public StoragerDeleteBox()
        {
            InitializeComponent();
        }

        public event RoutedEventHandler OkClick;

        public event RoutedEventHandler CancelClick;

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);

            // Listeners run only after the dialog has closed; with no subscriber the click just
            // closes it.
            if (OkClick != null)
                OkClick(this, e);

        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);

            if (CancelClick != null)
                CancelClick(this, e);

        }


    }
}
