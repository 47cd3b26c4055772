/*
 * Code-behind for the delete-order dialog: the OK handler closes the host dialog, then raises
 * OkAllClick or OkItemClick according to which DeleteMode radio button is checked, while both
 * cancel buttons close it and raise CancelClick.
 */
using Syteria.Skin.Windows.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Purchase.RawGarlic
{
    /// <summary>
    /// RawGarlicDeleteOrderDialog.xaml 的交互逻辑
    /// </summary>
    public partial class RawGarlicDeleteOrderDialog : UserControl
    {
        public event RoutedEventHandler OkAllClick;
        public event RoutedEventHandler OkItemClick;
        public event RoutedEventHandler CancelClick;
        internal RawGarlicDeleteOrderDialog()
        {
            InitializeComponent();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            // IsChecked is a nullable bool, so HasValue guards the null state; if neither radio
            // button is checked, no event is raised.
            if (RBtnDeleteAll.IsChecked.HasValue && RBtnDeleteAll.IsChecked.Value)
            {
                if (OkAllClick != null) OkAllClick(this, e);
            }
            else if (RBtnDeleteItem.IsChecked.HasValue && RBtnDeleteItem.IsChecked.Value)
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
                if (OkItemClick != null) OkItemClick(this, e);
            }
        }

        /// <summary>
        /// Shared by the ✕ and cancel buttons, so both close the dialog the same way.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            if (CancelClick != null) CancelClick(this, e);
        }
    }
}
