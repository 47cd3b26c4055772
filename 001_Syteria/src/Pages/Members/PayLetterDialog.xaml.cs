/*
 * Close handler that hides the dialog host and then notifies whichever owner created the dialog. A
 * NetGarlicPurchasePage reopens its ticket, and a MainWindow rechecks member state.
 */
using System.Windows;
using System.Windows.Controls;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Framework.Factory;
using Syteria.Pages.Members;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using ZXing;
using ZXing.Common;

namespace Syteria.Pages.Members
{
    /// <summary>
    /// PayLetterDialog.xaml 的交互逻辑
    /// </summary>
    public partial class PayLetterDialog : Border
    {
        private Purchase.NetGarlicPurchasePage netGarlicPurchasePage;
        /// <summary>
        /// Typed as object so either kind of owner can be passed. An owner of any other type gets
        /// no callback when the dialog closes.
        /// </summary>
        private object own;
        public PayLetterDialog(object own)
        {
            InitializeComponent();
            this.own = own;
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.Hiden();
            if(own is Purchase.NetGarlicPurchasePage)
            {
                (own as Purchase.NetGarlicPurchasePage).OpenTicket();
            }
            else
            {
                if (own is MainWindow)
                {
                    (own as MainWindow).CheckOpenedMember();
                }
            }
           
        }
    }
}
