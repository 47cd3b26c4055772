/*
 * Confirmation dialog whose OK handler closes the hosting dialog and then raises either OkAllClick
 * or OkItemClick, depending on which radio button is checked. Both the × button and the cancel
 * button close the dialog and raise CancelClick. Each event is raised only when a handler is
 * attached, so callers subscribe after construction.
 */
using Syteria.Skin.Windows.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Purchase.NetGarlic
{
    /// <summary>
    /// NetGarlicDeleteOrderDialog.xaml 的交互逻辑
    /// </summary>
    public partial class NetGarlicDeleteOrderDialog : UserControl
    {
        public event RoutedEventHandler OkAllClick;
        public event RoutedEventHandler OkItemClick;
        public event RoutedEventHandler CancelClick;
        internal NetGarlicDeleteOrderDialog()
        {
            InitializeComponent();
        }
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Closing happens first, so any handler runs after the dialog has been dismissed.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            // IsChecked is a nullable bool, so a null or false state falls through. If neither
            // option is checked, the dialog still closes and no event is raised.
            if (RBtnDeleteAll.IsChecked.HasValue && RBtnDeleteAll.IsChecked.Value)
            {
                if (OkAllClick != null)
                    OkAllClick(this, e);
            }
            else if (RBtnDeleteItem.IsChecked.HasValue && RBtnDeleteItem.IsChecked.Value)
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
