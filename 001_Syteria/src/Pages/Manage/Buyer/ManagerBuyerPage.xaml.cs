/*
 * Lists buyers for a page whose DataContext is a ManagerBuyerVM, and lets staff edit or delete
 * them. Refresh reads the keyword and date range from that view model and clears its BuyerVMList.
 * It then asks IBuyerService.GetAll through a Staffer and copies each returned BuyerDto into a new
 * BuyerVM. Navigating to the page, the search button, the edit dialog's OK and the delete's
 * OnSuccess all call Refresh, so the list is rebuilt from the service each time rather than
 * patched in place.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Syteria.Pages.Manage.Buyer
{
    public partial class ManagerBuyerPage : UserControl, IPage
    {
        private int refreshGeneration;

        public ManagerBuyerPage()
        {
            InitializeComponent();
        }

        #region 页面导航动作 OnFragmentNavigation/OnNavigatedFrom/OnNavigatedTo/OnNavigatingFrom
        /// <summary>
        /// 片段导航时触发
        /// Called when a fragment navigation occurs while the current content is not reloaded.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
        }

        /// <summary>
        /// 从该Page导航到另外一个Page后触发
        /// Called when the Page is no longer the current content for the parent frame.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        public void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        /// <summary>
        /// 从另外一个Page导航到该Page时触发
        /// Called when the Page becomes the current content for the parent frame.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // Reloads the list every time the page becomes current, so it shows the service's data
            // as of that moment.
            Refresh();
        }

        /// <summary>
        /// 当从现在的Page导航到另外一个Page时触发
        /// Called before navigating away from this content.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }
        #endregion

        public void Refresh()
        {
            ManagerBuyerVM managerBuyerVm = this.DataContext as ManagerBuyerVM;

            // The filter values are copied into locals before the handler is built, so the service
            // call uses the values as they stood when Refresh began.
            string searchKeyword = managerBuyerVm.SearchKeyword;

            string sTime = managerBuyerVm.StartDateTime;
            string eTime = managerBuyerVm.EndDateTime;

            // Both count bounds are fixed at -1 and passed unchanged to GetAll on every refresh.
            long sBizCount = -1;
            long eBizCount = -1;

            // The old rows are cleared at once, before the service answers, so the list stays
            // empty until new rows arrive; with a null or empty result it stays empty.
            managerBuyerVm.BuyerVMList.Clear();
            int generation = ++refreshGeneration;

            Staffer staffer = new Staffer(this);
            staffer.DoExecute += delegate(Object o, Staffer.StafferReport d)
            {
                IBuyerService iBuyerService = ServiceFactory.GetSerivce<IBuyerService>();

                RemoteCollection<BuyerDto> farmerDtoList = iBuyerService.GetAll(sTime, eTime, searchKeyword, sBizCount, eBizCount);

                // Rows are added inside Dispatcher.Invoke so that changes to BuyerVMList run on
                // the page's UI thread; each DTO field is copied one-to-one into a fresh BuyerVM.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (generation == refreshGeneration && farmerDtoList != null && farmerDtoList.Count > 0)
                    {
                        foreach (BuyerDto buyerDto in farmerDtoList)
                        {
                            BuyerVM buyerVm = new BuyerVM();

                            buyerVm.Id = buyerDto.Id;
                            buyerVm.Name = buyerDto.Name;
                            buyerVm.PhoneNumber = buyerDto.PhoneNumber;
                            buyerVm.BizCount = buyerDto.BizCount;
                            buyerVm.BizVolume = buyerDto.BizVolume;
                            buyerVm.BizMoney = buyerDto.BizMoney;
                            buyerVm.BizLastTime = buyerDto.BizLastTime;
                            buyerVm.Enabled = buyerDto.Enabled;

                            managerBuyerVm.BuyerVMList.Add(buyerVm);
                        }
                    }
                }));

                // The raw result is handed to the report after the rows are added, because
                // Dispatcher.Invoke waits for the UI work to finish.
                d.FromBaseDto(farmerDtoList);
            };
            staffer.Start();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void BtnModify_Click(object sender, RoutedEventArgs e)
        {
            Button abtn = sender as Button;
            // The clicked button's DataContext is that row's BuyerVM, so its Id picks which buyer
            // the dialog edits.
            BuyerVM buyerVm = abtn.DataContext as BuyerVM;

            ManagerBuyerDetailDialog detailDialog = new ManagerBuyerDetailDialog(buyerVm.Id);

            // Only OK reloads the list; closing the dialog any other way leaves the rows as they
            // were.
            detailDialog.OkClick += delegate(ManagerBuyerDetailDialog dialog)
            {
                Refresh();
            };

            SyteriaDialogHost.Show(null, detailDialog);
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            Button abtn = sender as Button;
            BuyerVM buyerVm = abtn.DataContext as BuyerVM;

            ConfirmBox confirmBox = new ConfirmBox("提示", "你确定要删除吗?");
            // Nothing is removed until the user confirms; the removal is started from the confirm
            // box's OkClick.
            confirmBox.OkClick += delegate(Object src, RoutedEventArgs args)
            {
                Staffer staffer = new Staffer(this);
                // The deleted row stays visible until this OnSuccess handler reloads the whole
                // list from the service.
                staffer.OnSuccess += delegate(Object control, StafferEventArgs arg)
                {
                    Refresh();
                };
                staffer.DoExecute += delegate(Object o, Staffer.StafferReport d)
                {
                    IBuyerService iBuyerService = ServiceFactory.GetSerivce<IBuyerService>();

                    BaseDto baseDto = iBuyerService.RemoveBuyer(buyerVm.Id);

                    d.FromBaseDto(baseDto);
                };
                staffer.Start();
            };

            SyteriaDialogHost.Show(null, confirmBox);
        }
    }
}
