/*
 * Confirmation dialog shown in a SyteriaDialogHost. OK raises OkAllClick or OkItemClick, depending
 * on which DeleteMode radio button is checked. Both cancel buttons close the host and raise
 * CancelClick.
 */
using Syteria.Skin.Windows.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Storage
{
    /// <summary>
    /// StorageDeleteDialog.xaml 的交互逻辑
    /// </summary>
    public partial class StorageDeleteDialog : UserControl
    {
        public event RoutedEventHandler OkAllClick;
        public event RoutedEventHandler OkItemClick;
        public event RoutedEventHandler CancelClick;
         internal StorageDeleteDialog()
        {
            InitializeComponent(); 
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            // The host is closed before any handler runs. Both radios share one group and
            // DeleteAll starts checked, so normally one of the two branches fires.
            if (RBtnDeleteAll.IsChecked == true) {
                if (OkAllClick != null)
                    OkAllClick(this, e);
            }
            else if (RBtnDeleteItem.IsChecked == true)
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
                if (OkItemClick != null)
                    OkItemClick(this, e);
               
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);

            if (CancelClick != null)
                CancelClick(this, e);
        }
    }
}
