/*
 * A delete-confirmation box for a storage code: each button closes the enclosing dialog, then
 * raises OkClick or CancelClick so the caller decides what happens next.
 */
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Settings.StorageCode
{
    /// <summary>
    /// Interaction logic for StorageCodeDeleteBox.xaml
    /// </summary>
    public partial class StorageCodeDeleteBox : UserControl
    {
        public event RoutedEventHandler OkClick;
        public event RoutedEventHandler CancelClick;

        public StorageCodeDeleteBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The clicked button is given as the command target, so the close command starts from that
        /// button's place in the visual tree.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            //close the dialog
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            // The event passes this box, not the button, as sender. With no subscriber the dialog
            // simply closes.
            if (this.OkClick != null)
                this.OkClick(this, e);
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            //close the dialog
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            if (this.CancelClick != null)
                this.CancelClick(this, e);
        }

    }
}
