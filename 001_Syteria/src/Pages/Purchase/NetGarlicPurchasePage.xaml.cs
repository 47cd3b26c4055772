/*
 * Hosts a tab menu whose selected Link loads a sub-page into FrameNetGarlic and sets up the single
 * open-ticket button. The selected link Id travels in the button's Tag from the tab handler to
 * OpenTicket. OpenTicket runs a membership check on a worker thread and then, on the UI thread,
 * shows either a membership-purchase dialog or the purchase or sale order dialog that matches the
 * tab. Navigating to the page selects the first tab, which runs the tab handler and so prepares
 * the frame and button.
 */
using Syteria.Framework.Factory;
using Syteria.Infrastructure;
using Syteria.Pages.Members;
using Syteria.Pages.Purchase.NetGarlic;
using Syteria.Skin.Presentation;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using NavigationEventArgs = Syteria.Skin.Windows.Navigation.NavigationEventArgs;
using NavigatingCancelEventArgs = Syteria.Skin.Windows.Navigation.NavigatingCancelEventArgs;
using FragmentNavigationEventArgs = Syteria.Skin.Windows.Navigation.FragmentNavigationEventArgs;
using Syteria.ViewModel;
using Syteria.Biz.Service;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Syteria.Pages.Purchase
{
    /// <summary>
    /// NetGarlicPurchasePage.xaml 的交互逻辑
    /// </summary>
    public partial class NetGarlicPurchasePage : UserControl, IPage
    {
        /// <summary>
        /// Each field is non-null while its order dialog is showing, which stops repeat clicks from
        /// opening a second copy; the dialog's OK and Cancel handlers set it back to null.
        /// </summary>
        private PurchaseNetGarlicOrderDialog purchaseNetGarlicOrderDialog;
        private SaleNetGarlicOrderDialog saleNetGarlicOrderDialog;

        public NetGarlicPurchasePage()
        {
            InitializeComponent();
        }
        // 页面菜单切换
        private void TabMenus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only a newly added selection is handled, so events that just remove a selection are
            // ignored.
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {

                Link link = e.AddedItems[0] as Link;
                // The frame navigates first, so the sub-page for this tab is normally in
                // FrameNetGarlic.Content by the time OpenTicket casts it.
                PagesHelper.RedirectToPage(FrameNetGarlic, link.UrlSource);
                // The Id goes into Tag in every branch because OpenTicket reads Tag to choose the
                // dialog: "1001" opens the purchase dialog and "1002" the sale dialog, and any
                // other Id hides the button.
                if (link.Id == "1001")
                {
                    BtnOpenTicket.Content = "收购开票";
                    BtnOpenTicket.Tag = link.Id;
                    BtnOpenTicket.Visibility = Visibility.Visible;
                }
                else if (link.Id == "1002")
                {
                    BtnOpenTicket.Content = "出售开票";
                    BtnOpenTicket.Tag = link.Id;
                    BtnOpenTicket.Visibility = Visibility.Visible;
                }
                else
                {
                    // Hidden keeps the button's layout space, unlike Collapsed.
                    BtnOpenTicket.Visibility = Visibility.Hidden;
                    BtnOpenTicket.Tag = link.Id;
                }
            }
        }
        /// <summary>
        /// Created once on first need and then reused, with its product list refilled on each
        /// check.
        /// </summary>
        private CheckMemberDialog checkMemberDialog;

        private void BtnOpenTicket_Click(object sender, RoutedEventArgs e)
        {
            this.OpenTicket();
        }
        /// <summary>
        /// Set before the worker starts and cleared once Check returns, so clicks made during a
        /// check are ignored.
        /// </summary>
        private bool openTicketed = false;
        public void OpenTicket()
        {
            if (!openTicketed)
            {
                openTicketed = true;
                // Tag is read on the UI thread before the worker starts, so switching tabs during
                // the check does not change which dialog opens.
                var data = Convert.ToString(BtnOpenTicket.Tag);

                // The service call runs off the UI thread, and every control or dialog access is
                // marshalled back through Dispatcher.Invoke.
                System.Threading.Thread thread = new Thread(() =>
                {
                    var memberCenterService = ServiceFactory.GetSerivce<IMemberCenterService>();
                    var dto = memberCenterService.Check();
                    openTicketed = false;
                    // When Flag is false, nothing is shown.
                    if (dto.Flag)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            int status = dto.Opened;
                            // Opened equal to 1 routes to the membership dialog instead of the
                            // order dialog.
                            if (status == 1)
                            {
                                if (checkMemberDialog == null)
                                {
                                    checkMemberDialog = new CheckMemberDialog(System.Windows.Window.GetWindow(this) as MainWindow);
                                }

                                CheckMemberVM memberVM = checkMemberDialog.DataContext as CheckMemberVM;
                                // Cleared first so that products from an earlier check do not pile
                                // up.
                                memberVM.MemberProductList.Clear();
                                var sysMemberProductList = dto.SysMemberProductList;
                                if (sysMemberProductList != null && sysMemberProductList.Count > 0)
                                {
                                    foreach (var productDto in sysMemberProductList)
                                    {
                                        MemberProductVM mpVM = new MemberProductVM()
                                        {
                                            Id = productDto.Id,
                                            MemberProductName = productDto.ShortName,
                                            Remark = productDto.Remark,
                                            Recommended = productDto.Recommended,
                                            SalePrice = productDto.SalePrice,
                                            SavePrice = productDto.SavePrice
                                        };
                                        memberVM.MemberProductList.Add(mpVM);
                                    }
                                    // Preselects the first product; this runs only inside the
                                    // non-empty check, because First fails on an empty list.
                                    memberVM.SelectedMemberProductId = memberVM.MemberProductList.First().Id;
                                }
                                SyteriaDialogHost.Show(null, checkMemberDialog);
                            }
                            else
                            {
                                if (data == "1001")
                                {
                                    // If the dialog is already open, the field is non-null and the
                                    // click does nothing.
                                    if (purchaseNetGarlicOrderDialog == null)
                                    {
                                        purchaseNetGarlicOrderDialog = new PurchaseNetGarlicOrderDialog();
                                        // The page is captured when the dialog is created, so OK
                                        // refreshes the page that was loaded at that moment; the
                                        // cast gives null if the frame holds some other page type.
                                        var page = FrameNetGarlic.Content as PurchaseNetGarlicPage;
                                        purchaseNetGarlicOrderDialog.OkClick += (o) =>
                                        {
                                            purchaseNetGarlicOrderDialog = null;
                                            page.RefreshData(true);
                                        };
                                        purchaseNetGarlicOrderDialog.CancelClick += (o) =>
                                        {
                                            purchaseNetGarlicOrderDialog = null;
                                        };
                                        SyteriaDialogHost.Show(null, purchaseNetGarlicOrderDialog);
                                    }

                                }
                                else if (data == "1002")
                                {
                                    if (saleNetGarlicOrderDialog == null)
                                    {
                                        saleNetGarlicOrderDialog = new SaleNetGarlicOrderDialog();
                                        // As with the purchase branch, the sale page is captured
                                        // at creation time for the refresh on OK.
                                        var page = FrameNetGarlic.Content as SaleNetGarlicPage;
                                        saleNetGarlicOrderDialog.OkClick += (o) =>
                                        {
                                            saleNetGarlicOrderDialog = null;
                                            page.RefreshData(true);
                                        };
                                        saleNetGarlicOrderDialog.CancelClick += (o) =>
                                        {
                                            saleNetGarlicOrderDialog = null;
                                        };
                                        SyteriaDialogHost.Show(null, saleNetGarlicOrderDialog);
                                    }
                                }
                            }

                        }));
                    }
                });
                thread.Start();
            }

        }


        /// <summary>
        /// The navigation callbacks required by IPage need no work here, except OnNavigatedTo.
        /// </summary>
        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {

        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {

        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // Setting SelectedIndex raises SelectionChanged, which loads the first tab's page and
            // configures the button; the HasItems check keeps an empty menu from being indexed.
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
