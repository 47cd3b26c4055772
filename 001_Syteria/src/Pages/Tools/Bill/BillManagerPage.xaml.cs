/*
 * 账单：付款单与收款单两个页签显示在 FrameBill 中；右上角的按钮按当前页签新建付款单或收款单，
 * 保存后刷新当前列表。
 */
using Syteria.Infrastructure;
using Syteria.Pages.Tools.Bill.Payment;
using Syteria.Pages.Tools.Bill.Receipt;
using Syteria.Skin.Presentation;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Tools.Bill
{
    /// <summary>
    /// 账单
    /// </summary>
    public partial class BillManagerPage : UserControl, IPage
    {
        public BillManagerPage()
        {
            InitializeComponent();
        }

        private void TabMenus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                var menuItem = e.AddedItems[0] as Link;
                PagesHelper.RedirectToPage(this.FrameBill, menuItem.UrlSource);
                // Only Id 3001 is the payment tab; any other Id labels the button for a receipt.
                this.BtnOpenTicket.Content = menuItem.Id == "3001" ? "新建付款单" : "新建收款单";
                // The Id stored in Tag tells the click handler which dialog to open.
                this.BtnOpenTicket.Tag = menuItem.Id;
            }
        }

        private void BtnOpenTicket_Click(object sender, RoutedEventArgs e)
        {
            var key = Convert.ToString(this.BtnOpenTicket.Tag);
            // An Id other than 3001 or 3002, or no tab selected yet, opens nothing.
            if (key == "3001")
            {
                PaymentDetailDialog dialog = new PaymentDetailDialog();
                // The list page is taken from the frame when the dialog opens, so OK refreshes the
                // page that was showing at that moment.
                var paymentPage = this.FrameBill.Content as PaymentPage;
                dialog.OkClick += o => paymentPage.Refresh();
                SyteriaDialogHost.Show(null, dialog);
            }
            else if (key == "3002")
            {
                ReceiptDetailDialog dialog = new ReceiptDetailDialog();
                var receiptPage = this.FrameBill.Content as ReceiptPage;
                // Same flow for receipts, refreshing ReceiptPage on OK.
                dialog.OkClick += o => receiptPage.Refresh();
                SyteriaDialogHost.Show(null, dialog);
            }
        }

        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Resetting to -1 on leave means that selecting index 0 on return raises
            // SelectionChanged, so the frame and button are set up again.
            this.TabMenus.SelectedIndex = -1;
        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            this.TabMenus.SelectedIndex = 0;
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }
    }
}
