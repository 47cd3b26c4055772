/*
 * Page whose tabs load pages into FrameRawGarlic. It has one ticket button whose caption and Tag
 * follow the selected tab: Id 1001 opens a purchase order dialog, 1002 opens a sale order dialog,
 * and other tabs hide the button. Each dialog is held in a field while it is open, so repeated
 * clicks do not open a second copy. Confirming a dialog refreshes the list page that was in the
 * frame when it opened.
 */
using Syteria.Infrastructure;
using Syteria.Pages.Purchase.RawGarlic;
using Syteria.Skin.Presentation;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Purchase
{
    /// <summary>
    /// RawGarlicPurchasePage.xaml 的交互逻辑：原皮购销（收购、出售、余货、统计）
    /// </summary>
    public partial class RawGarlicPurchasePage : UserControl, IPage
    {
        /// <summary>
        /// Non-null only while a purchase order dialog is open; its OK or Cancel handler clears it.
        /// </summary>
        private PurchaseRawGarlicOrderDialog purchaseRawGarlicOrderDialog;
        /// <summary>
        /// Same rule for the sale order dialog.
        /// </summary>
        private SaleRawGarlicOrderDialog saleRawGarlicOrderDialog;

        public RawGarlicPurchasePage()
        {
            InitializeComponent();
        }

        // 页面菜单切换
        private void TabMenus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                Link link = e.AddedItems[0] as Link;
                PagesHelper.RedirectToPage(FrameRawGarlic, link.UrlSource);
                if (link.Id == "1001")
                {
                    BtnOpenTicket.Content = "收购开票";
                    BtnOpenTicket.Visibility = Visibility.Visible;
                }
                else if (link.Id == "1002")
                {
                    BtnOpenTicket.Content = "出售开票";
                    BtnOpenTicket.Visibility = Visibility.Visible;
                }
                else
                {
                    // Hidden, unlike Collapsed, keeps the button's layout space, so the
                    // surrounding layout does not shift.
                    BtnOpenTicket.Visibility = Visibility.Hidden;
                }
                // The tab Id is stored on the button so that the click handler knows which dialog
                // to open.
                BtnOpenTicket.Tag = link.Id;
            }
        }

        // 开票：原皮开票不需要会员
        private void BtnOpenTicket_Click(object sender, RoutedEventArgs e)
        {
            var data = Convert.ToString(BtnOpenTicket.Tag);
            // A second click while the dialog is still open matches neither branch and does
            // nothing.
            if (data == "1001" && purchaseRawGarlicOrderDialog == null)
            {
                purchaseRawGarlicOrderDialog = new PurchaseRawGarlicOrderDialog();
                // The frame's page is captured now, so OK refreshes the list that was showing when
                // the dialog opened.
                var page = FrameRawGarlic.Content as PurchaseRawGarlicPage;
                purchaseRawGarlicOrderDialog.OkClick += (o) =>
                {
                    purchaseRawGarlicOrderDialog = null;
                    page.RefreshData(true);
                };
                purchaseRawGarlicOrderDialog.CancelClick += (o) =>
                {
                    purchaseRawGarlicOrderDialog = null;
                };
                SyteriaDialogHost.Show(null, purchaseRawGarlicOrderDialog);
            }
            else if (data == "1002" && saleRawGarlicOrderDialog == null)
            {
                saleRawGarlicOrderDialog = new SaleRawGarlicOrderDialog();
                var page = FrameRawGarlic.Content as SaleRawGarlicPage;
                saleRawGarlicOrderDialog.OkClick += (o) =>
                {
                    saleRawGarlicOrderDialog = null;
                    page.RefreshData(true);
                };
                saleRawGarlicOrderDialog.CancelClick += (o) =>
                {
                    saleRawGarlicOrderDialog = null;
                };
                SyteriaDialogHost.Show(null, saleRawGarlicOrderDialog);
            }
        }

        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // Selecting the first tab on arrival raises SelectionChanged, which loads its page and
            // sets up the button.
            if (TabMenus.HasItems)
            {
                TabMenus.SelectedIndex = 0;
            }
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }
    }
}
