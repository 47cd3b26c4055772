/*
 * Farmer management list with filter fields, paged loading, and per-row modify and delete. Refresh
 * resets to page 1, clears FarmerVMList and loads 30 rows. Scrolling to the bottom calls
 * RefreshPageData, which appends the next 30 rows under the same filters. refreshGeneration ties
 * each response to the Refresh that started it, so rows from an older search are dropped.
 * canRefreshPage blocks further scroll loads until a page comes back full. Modify opens
 * ManagerFarmerDetailDialog and delete asks for confirmation; both call Refresh after a successful
 * change.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using NavigationEventArgs = Syteria.Skin.Windows.Navigation.NavigationEventArgs;
using NavigatingCancelEventArgs = Syteria.Skin.Windows.Navigation.NavigatingCancelEventArgs;
using FragmentNavigationEventArgs = Syteria.Skin.Windows.Navigation.FragmentNavigationEventArgs;
using Syteria.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;

namespace Syteria.Pages.Manage.Farmer
{
    /// <summary>
    /// ManagerFarmerPage.xaml 的交互逻辑
    /// </summary>
    public partial class ManagerFarmerPage : UserControl, IPage
    {

        /// <summary>
        /// Maps the display text of each business-count option to a "low-high" range string, which
        /// Refresh and RefreshPageData split on '-'. The open-ended option uses a large upper bound
        /// instead of an open range.
        /// </summary>
        private Dictionary<String, String> BizCountDic = new Dictionary<String, String>();


        /// <summary>
        /// Cleared when the scroll handler starts a page load. It is set again by Refresh, by a
        /// non-empty first page, or by a later page that returned at least 30 rows. While it is
        /// false, reaching the bottom loads nothing.
        /// </summary>
        private Boolean canRefreshPage = true;

        /// <summary>
        /// Incremented by every Refresh. Page loads capture it and apply their results only while
        /// it is unchanged.
        /// </summary>
        private int refreshGeneration;

        public ManagerFarmerPage()
        {
            InitializeComponent();

            this.BizCountDic.Add("1-10", "1-10");
            this.BizCountDic.Add("11-50", "11-50");
            this.BizCountDic.Add("51-99", "51-99");
            this.BizCountDic.Add("99以上", "99-100000000");

            this.CboBizCount.ItemsSource = this.BizCountDic;
        }

        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {


        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {


        }

        /// <summary>
        /// Every navigation to this page reloads from page 1 with the current filters.
        /// </summary>
        public void OnNavigatedTo(NavigationEventArgs e)
        {
            this.Refresh();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {

        }

        public void Refresh()
        {
            ManagerFarmerVM managerFarmerVm = this.DataContext as ManagerFarmerVM;
            // Resetting to page 1 and re-enabling scroll loading lets a new search start paging
            // from scratch.
            managerFarmerVm.PageIndex = 1;
            canRefreshPage = true;

            String searchKeyword = managerFarmerVm.SearchKeyword;
            String sTime = managerFarmerVm.StartDateTime;
            String eTime = managerFarmerVm.EndDateTime;

            // -1 for both bounds means no business-count filter. The bounds are replaced only when
            // the value splits into exactly two parts: for example, "11-50" gives 11 and 50, and
            // "99-100000000" gives 99 and 100000000.
            long sBizCount = -1L;
            long eBizCount = -1L;

            if (!String.IsNullOrEmpty(managerFarmerVm.BizCountValue))
            {
                String[] splits = managerFarmerVm.BizCountValue.Split(new char[] { '-' });
                if (splits != null && splits.Length == 2)
                {
                    sBizCount = Convert.ToInt64(splits[0]);
                    eBizCount = Convert.ToInt64(splits[1]);
                }
            }

            // The list is cleared before the request. Bumping the generation makes any earlier
            // Refresh or RefreshPageData still in flight discard its rows when it returns.
            managerFarmerVm.FarmerVMList.Clear();
            int generation = ++refreshGeneration;
            int pageIndex = managerFarmerVm.PageIndex;

            Staffer staffer = new Staffer(this);

            staffer.DoExecute += (Object o, Staffer.StafferReport d) =>
            {
                IFarmerService farmerService = ServiceFactory.GetSerivce<IFarmerService>();
                // The page size of 30 must match the full-page test in RefreshPageData, which
                // decides whether more pages are requested.
                ListPageDto<FarmerDto> farmerDtoList = farmerService.GetAllByPage(sTime,eTime,searchKeyword, sBizCount, eBizCount, pageIndex, 30);

                if (farmerDtoList != null)
                {
                    List<FarmerDto> farmerDtos = farmerDtoList.Data;

                    this.Dispatcher.Invoke(() =>
                    {
                        // Rows are added only if no newer Refresh has started in the meantime. A
                        // null or empty page leaves the list empty.
                        if (generation == refreshGeneration && farmerDtos != null && farmerDtos.Count > 0)
                        {

                            foreach (FarmerDto farmerDto in farmerDtos)
                            {
                                FarmerVM farmerVm = new FarmerVM();
                                farmerVm.Id = farmerDto.Id;
                                farmerVm.Name = farmerDto.Name;
                                farmerVm.PhoneNumber = farmerDto.PhoneNumber;
                                farmerVm.BizCount = farmerDto.BizCount;
                                farmerVm.BizVolume = farmerDto.BizVolume;
                                farmerVm.BizMoney = farmerDto.BizMoney;
                                farmerVm.BizLastTime = farmerDto.BizLastTime;
                                farmerVm.Enabled = farmerDto.Enabled;
                                managerFarmerVm.FarmerVMList.Add(farmerVm);
                            }
                        }

                        // When the grid has rows, scroll loading is re-enabled and the view is
                        // scrolled back to the first row, so the new results start at the top.
                        if (this.DGFarmerList.Items.Count >0)
                        {
                            this.canRefreshPage = true;
                            this.DGFarmerList.ScrollIntoView(this.DGFarmerList.Items[0]);
                        }
                    }
                   );
                }

                // The paged DTO is passed to the report even when it is null, so every request's
                // outcome reaches the Staffer.
                d.FromBaseDto(farmerDtoList);
            };

            staffer.Start();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.Refresh();
        }

        /// <summary>
        /// 修改种植户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnModify_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext is the FarmerVM of its grid row, so its Id selects
            // the farmer to edit.
            FarmerVM farmerVm = (sender as Button).DataContext as FarmerVM;



            ManagerFarmerDetailDialog managerFarmerDetailDialog = new ManagerFarmerDetailDialog(farmerVm.Id);

            // After the dialog saves successfully, the list is reloaded from page 1 to show the
            // change.
            managerFarmerDetailDialog.OkClick += (ManagerFarmerDetailDialog dialog) =>
            {
                this.Refresh();
            };

            SyteriaDialogHost.Show(null, managerFarmerDetailDialog);
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            FarmerVM farmerVm = (sender as Button).DataContext as FarmerVM;

            ConfirmBox confirmBox = new ConfirmBox("提示", "你确定要删除吗?");
            // Nothing is removed until the user confirms. The removal runs in a Staffer job, and
            // only a successful one reloads the list.
            confirmBox.OkClick += (object src, RoutedEventArgs args) =>
            {
                Staffer staffer = new Staffer(this);
                staffer.OnSuccess += (Object control, StafferEventArgs o) =>
                {
                    this.Refresh();
                };

                staffer.DoExecute += (Object o, Staffer.StafferReport d) =>
                {
                    IFarmerService farmerService = ServiceFactory.GetSerivce<IFarmerService>();
                    // farmerVm is the row captured when the delete button was clicked.
                    BaseDto baseDto = farmerService.RemoveFarmer(farmerVm.Id);
                    d.FromBaseDto(baseDto);
                };

                staffer.Start();
            };

            SyteriaDialogHost.Show(null, confirmBox);
        }



        private void DGFarmerList_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
            // Events with no vertical movement, such as horizontal scrolling, are ignored.
            if (e.VerticalChange != 0)
            {
                double V = e.VerticalOffset;   // 已经滚动的高度
                double H = scrollViewer.ScrollableHeight;     // 可滚动的高度

                // A load is triggered only when the offset exactly equals the scrollable height,
                // that is, when the view is at the very bottom.
                if (V == H)
                {
                    if (this.canRefreshPage)
                    {
                        // The flag is cleared before the request, so repeated scroll events at the
                        // bottom start at most one load until a full page re-enables it.
                        this.canRefreshPage = false;

                        this.RefreshPageData();     // 刷新数据
                    }
                }
            }
        }

        private void RefreshPageData()
        {
            ManagerFarmerVM managerFarmerVm = this.DataContext as ManagerFarmerVM;

            String searchKeyword = managerFarmerVm.SearchKeyword;
            String sTime = managerFarmerVm.StartDateTime;
            String eTime = managerFarmerVm.EndDateTime;

            long sBizCount = -1L;
            long eBizCount = -1L;

            if (!String.IsNullOrEmpty(managerFarmerVm.BizCountValue))
            {
                String[] splits = managerFarmerVm.BizCountValue.Split(new char[] { '-' });
                if (splits != null && splits.Length == 2)
                {
                    sBizCount = Convert.ToInt64(splits[0]);
                    eBizCount = Convert.ToInt64(splits[1]);
                }
            }

            // PageIndex is advanced before the request, for example from 1 to 2 on the first
            // scroll load. It is not rolled back if the request fails.
            int pageIndex = ++managerFarmerVm.PageIndex;
            // Captures the current generation without bumping it, so a Refresh started while this
            // page is in flight causes its rows to be dropped.
            int generation = refreshGeneration;
            Staffer staffer = new Staffer(this);

            staffer.DoExecute += (Object o, Staffer.StafferReport d) =>
            {
                IFarmerService farmerService = ServiceFactory.GetSerivce<IFarmerService>();
                ListPageDto<FarmerDto> farmerDtoList = farmerService.GetAllByPage(sTime, eTime,
                    searchKeyword, sBizCount, eBizCount, pageIndex, 30);

                if (farmerDtoList != null)
                {
                    List<FarmerDto> farmerDtos = farmerDtoList.Data;

                    this.Dispatcher.Invoke(() =>
                    {
                        if (generation != refreshGeneration) return;
                        if (farmerDtos != null && farmerDtos.Count > 0)
                        {
                            foreach (FarmerDto farmerDto in farmerDtos)
                            {
                                FarmerVM farmerVm = new FarmerVM();
                                farmerVm.Id = farmerDto.Id;
                                farmerVm.Name = farmerDto.Name;
                                farmerVm.PhoneNumber = farmerDto.PhoneNumber;
                                farmerVm.BizCount = farmerDto.BizCount;
                                farmerVm.BizVolume = farmerDto.BizVolume;
                                farmerVm.BizMoney = farmerDto.BizMoney;
                                farmerVm.BizLastTime = farmerDto.BizLastTime;
                                farmerVm.Enabled = farmerDto.Enabled;
                                managerFarmerVm.FarmerVMList.Add(farmerVm);
                            }
                        }

                        // Scroll loading is re-enabled only when the request succeeded and
                        // returned 30 or more rows. A shorter page is treated as the last one and
                        // leaves loading off until the next Refresh.
                        if (farmerDtoList.Flag)
                        {
                            if (farmerDtos != null)
                            {
                                if (farmerDtos.Count >= 30)
                                {
                                    this.canRefreshPage = true;
                                }
                            }
                        }
                    }
                   );
                }

                d.FromBaseDto(farmerDtoList);
            };

            staffer.Start();
        }
    }
}
