/*
 * Lets the user pick a membership product, shows its sale and saving prices, and creates a member
 * order on a worker thread when they pay. The new order's fields are copied into the view model of
 * a single, reused PayMemberDialog, and that dialog is then shown through SyteriaDialogHost. Close
 * hides the host and can ask the main window to refresh purchaser info. PayMemberDialog calls
 * Close that way after a successful payment.
 */
using System.Windows;
using System.Windows.Controls;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using System;
using System.Threading;

namespace Syteria.Pages.Members
{
    /// <summary>
    /// CheckMemberDialog.xaml 的交互逻辑
    /// </summary>
    public partial class CheckMemberDialog : Border
    {
        /// <summary>
        /// Blocks BtnPay_OnClick from running again while an order request is in flight. It is
        /// cleared when validation fails, and after the service call returns but before the result
        /// is shown.
        /// </summary>
        private bool creating = false;
        /// <summary>
        /// Created on the first successful order and reused for later orders, so its view model is
        /// reset before each fill.
        /// </summary>
        private PayMemberDialog payMemberDialog;
        private MainWindow mainWindow;

        public CheckMemberDialog(MainWindow mainWindow)
        {
            InitializeComponent();
            this.mainWindow = mainWindow;
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }   

        private void BtnPay_OnClick(object sender, RoutedEventArgs e)
        {
            if (creating)
            {
                return;
            }

            creating = true;

            var viewModel = this.DataContext as CheckMemberVM;
            string memberProductId = viewModel.SelectedMemberProductId;
            if (string.IsNullOrWhiteSpace(memberProductId))
            {
                creating = false;
                SyteriaDialogHost.Show(new AlertBox("请求选择开通的会员商品"));
                return;
            }

            // The remote Create call runs off the UI thread. Its result is sent back through
            // Dispatcher.Invoke because the dialogs and view models are UI-bound.
            Thread thread = new Thread(() =>
            {
                var openMemberBiz = ServiceFactory.GetSerivce<IMemberCenterService>();
                var result = openMemberBiz.Create(memberProductId);
                creating = false;
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (!result.Flag)
                    {
                        SyteriaDialogHost.Show(new AlertBox("新建会员订单失败"));
                        return;
                    }

                    if (payMemberDialog == null)
                    {
                        payMemberDialog = new PayMemberDialog(this);
                    }

                    var payMemberDialogVm = payMemberDialog.DataContext as PayMemberVM;
                    // Reset clears state left by an earlier order before the new order's fields
                    // are copied in.
                    payMemberDialogVm.Reset();
                    payMemberDialogVm.Id = result.Id;
                    payMemberDialogVm.Sn = result.Sn;
                    payMemberDialogVm.SalePrice = result.SalePrice;
                    payMemberDialogVm.SavePrice = result.SavePrice;
                    payMemberDialogVm.MemberProductId = result.MemberProductId;
                    payMemberDialogVm.MemberProductName = result.MemberProductName;
                    payMemberDialogVm.PayUrl = result.PayUrl;

                    SyteriaDialogHost.Show(null, payMemberDialog);
                }));
            });
            thread.Start();
        }

        /// <summary>
        /// PayMemberDialog passes true when the payment status is 1, so the main window's purchaser
        /// info shows the new membership. The default leaves it untouched.
        /// </summary>
        public void Close(bool refreshPurchaserInfo = false)
        {
            SyteriaDialogHost.Hiden();
            if(refreshPurchaserInfo)
            {
                if(mainWindow != null)
                {
                    mainWindow.RefreshPurchaserInfo();
                }
            }
        }

        private void ListBoxMemberProduct_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first added item is read, and a change with no added items leaves the
            // prices as they were.
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                var viewModel = this.DataContext as CheckMemberVM;
                var memberProduct = e.AddedItems[0] as MemberProductVM;
                viewModel.BuySalePrice = memberProduct.SalePrice;
                // A save price of zero or less hides the savings grid and clears the bound value.
                // For example, SavePrice 0 collapses GrdSavePrice and sets BuySavePrice to null.
                if(memberProduct.SavePrice > 0)
                {
                    viewModel.BuySavePrice = memberProduct.SavePrice;
                    GrdSavePrice.Visibility = Visibility.Visible;
                }
                else
                {
                    viewModel.BuySavePrice = null;
                    GrdSavePrice.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void BtnCaluse_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens the clause page with the system's default handler for the address.
            System.Diagnostics.Process.Start("https://shop.example/software/clause");
        }
    }
}
