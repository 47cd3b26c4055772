/*
 * Supplies the content of a confirmation dialog: each button click first closes the enclosing
 * dialog through the host's close command, then raises OkClick or CancelClick on this control so
 * the hosting page can act on the user's choice.
 */
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Manage.Shipper
{
    /// <summary>
    /// ShipperDeleteBox.xaml 的交互逻辑
    /// </summary>
    public partial class ShipperDeleteBox : UserControl
    {
        public ShipperDeleteBox()
        {
            this.InitializeComponent();
     
        }

        public event RoutedEventHandler OkClick;
         public event RoutedEventHandler CancelClick;
         void BtnOk_Click(object sender, RoutedEventArgs e)
         {
             Skin.Windows.Controls.SyteriaDialogHost.CloseDialogCommand.Execute(null, (sender as Button));
             // The null check skips raising when nothing has subscribed, and the dialog still
             // closes.
             if (this.OkClick != null)
             {
                 this.OkClick(this, e);
             }
         }
    
         void BtnCancel_Click(object sender, RoutedEventArgs e)
         {
             Skin.Windows.Controls.SyteriaDialogHost.CloseDialogCommand.Execute(null, (sender as Button));
             if (this.CancelClick != null)
             {
                 this.CancelClick(this, e);
             }
         }
    }
}
