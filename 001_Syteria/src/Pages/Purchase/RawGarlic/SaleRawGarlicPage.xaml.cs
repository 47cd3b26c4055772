/*
 * Shows a paged, filterable list of raw garlic sale orders and lets the user edit, delete and
 * export them. RefreshData checks the date range, builds the filter from the view model's
 * SearchTagList and replaces the grid with page 1. Scrolling to the bottom calls RefreshPageData,
 * which appends the next page. The two share viewModel.PageIndex, the canRefreshPage gate and the
 * searchVersion counter, so a page that arrives after a new search is dropped. Drop-down handlers
 * merge the filter options from the services, and BtnExportExcel_Click repeats the query as one
 * large page and writes it to an .xls file with NPOI.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity;
using Syteria.Biz.Service;
using Syteria.ViewModel;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Pages.Common;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Syteria.Biz.Dto;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Utils;
using Syteria.Cores;
using Syteria.Framework.Factory;

namespace Syteria.Pages.Purchase.RawGarlic
{
    /// <summary>
    /// SaleRawGarlicPage.xaml 的交互逻辑
    /// </summary>
    public partial class SaleRawGarlicPage : UserControl, IPage
    {
        public SaleRawGarlicPage()
        {
            InitializeComponent();
        }

        //翻页时阻止滚动加载页面数据
        private bool canRefreshPage = true;

        /// <summary>
        /// Generation counter for searches. RefreshData increments it, and RefreshPageData keeps a
        /// copy when it starts. An appended page is added only if the counter has not changed when
        /// it arrives, so rows from an older filter never mix into a newer list.
        /// </summary>
        private int searchVersion;

        private object loadPageDataLock = new object();

        /// <summary>
        /// 对外接口，用于外层调用RefreshData方法
        /// </summary>
        /// <param name="reset">true:清除搜索条件</param>
        public void RefreshData(bool reset = false)
        {
            //是否充值清空搜索条件
            if (reset)
            {
                // Clears the tags and list-box selections before the view model is read below, so
                // this reload runs with no filters. The dates come from the shortcut list box,
                // which ReSet points at its "today" item.
                ReSet();
            }

            SaleRawGarlicVM viewModel = this.DataContext as SaleRawGarlicVM;
            // Starting again from page 1 turns scroll loading back on. Bumping the version makes
            // any page request still running from RefreshPageData discard its result when it
            // returns.
            canRefreshPage = true;
            viewModel.PageIndex = 1;
            searchVersion++;
            //时间检验 要么为空 要么全有 只有一个有值时提示错误信息
            if ((string.IsNullOrWhiteSpace(viewModel.StartDateTime) && !string.IsNullOrWhiteSpace(viewModel.EndDateTime)) || (!string.IsNullOrWhiteSpace(viewModel.StartDateTime) && string.IsNullOrWhiteSpace(viewModel.EndDateTime)))
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }
            // GetSearchTime widens the dates to whole days, so the comparison below compares
            // "yyyy-MM-dd 00:00:00" with "yyyy-MM-dd 23:59:59". A one-day range (same start and
            // end date) passes, because the start falls before the end of that day.
            var searchTime = GetSearchTime();
            var sTime = searchTime["sTime"];
            var eTime = searchTime["eTime"];

            //开始时间不能大于结束时间

            if (!string.IsNullOrWhiteSpace(sTime) && !string.IsNullOrWhiteSpace(eTime) && DateTime.Compare(DateTime.Parse(sTime), DateTime.Parse(eTime)) > 0)
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }
            // Filter ids are the Code strings of the matching SearchTagList tags, joined with
            // commas, for example two farm type tags "3" and "7" give "3,7". With no tags of a
            // kind the value stays empty. shipperNames is never filled here and is always sent
            // empty.
            string buyerName = viewModel.BuyerName;
            string farmTypeIds = string.Empty;
            string specificationIds = string.Empty;
            string shipperIds = string.Empty;
            string shipperNames = string.Empty;
            //处理搜索条件(地块和类型)
            List<string> farmTypeList = viewModel.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.Code).ToList();
            if (farmTypeList != null && farmTypeList.Count > 0)
            {
                farmTypeIds = string.Join(",", farmTypeList);
            }
            List<string> specificationList = viewModel.SearchTagList.Where(st => st.TagType == SearchTagType.Spec).Select(st => st.Code).ToList();
            if (specificationList != null && specificationList.Count > 0)
            {
                specificationIds = string.Join(",", specificationList);
            }
            List<string> shipperIdList = viewModel.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).Select(st => st.Code).ToList();
            if (shipperIdList != null && shipperIdList.Count > 0)
            {
                shipperIds = string.Join(",", shipperIdList);
            }
            // Copied into a local so the worker lambda uses the value read now (always 1 after the
            // reset above), not whatever PageIndex holds when it runs.
            int pageIndex = viewModel.PageIndex;
            var staffer = new Staffer(this);
            // The service call runs inside the Staffer's DoExecute handler. Any change to the view
            // model or to controls is sent through Dispatcher.Invoke, and the result is handed
            // back with d.FromBaseDto.
            staffer.DoExecute += (o, d) =>
            {
                IRawGarlicService rawGarlicService = ServiceFactory.GetSerivce<IRawGarlicService>();
                // Page size 30 must match the size used in RefreshPageData, whose check of 30
                // decides whether more pages may follow.
                RawGarlicSaleOrderListRootDto tempListPage = rawGarlicService.GetSaleOrder(
                    sTime, eTime, null, buyerName, farmTypeIds, specificationIds, shipperIds, shipperNames, pageIndex,
                    30);
                // The list is replaced only when the response has a page. Otherwise the rows
                // already shown stay, and the outcome is reported only through FromBaseDto below.
                if (tempListPage.ListPage != null)
                {
                    List<RawGarlicSaleOrderDto> saleOrderListInfoDtoList = tempListPage.ListPage.Data;
                    Dispatcher.Invoke(() =>
                    {
                        // A fresh search clears all rows, including pages appended by scrolling,
                        // before the first page is added.
                        viewModel.SaleRawGarlicInfoList.Clear();
                        //Specification过滤条件是全部选择
                        bool isAllSelectSpec = CLBoxSpecList.SelectedItems.Count == 0 || CLBoxSpecList.SelectedItems.Count == viewModel.SpecificationVMList.Count;
                        if (saleOrderListInfoDtoList.Count > 0)
                        {
                            //若果规格是全部显示合计项
                            if (isAllSelectSpec)
                            {
                                foreach (RawGarlicSaleOrderDto orderDto in saleOrderListInfoDtoList)
                                {
                                    SaleRawGarlicInfoVM groupRawGarlicVm = new SaleRawGarlicInfoVM();
                                    groupRawGarlicVm.OrderId = orderDto.Id;
                                    // -100 in OrderItemId marks a summary row for a whole order.
                                    // BtnOrderDelete_Click checks it to decide that only the whole
                                    // order can be deleted.
                                    groupRawGarlicVm.OrderItemId = -100;
                                    groupRawGarlicVm.SpecificationId = -100;
                                    groupRawGarlicVm.SpecificationName = "全部";
                                    groupRawGarlicVm.BuyerName = orderDto.BuyerName;
                                    groupRawGarlicVm.FarmTypeId = orderDto.FarmTypeId;
                                    groupRawGarlicVm.FarmTypeName = orderDto.FarmTypeName;
                                    groupRawGarlicVm.TakeTime = orderDto.OrderTime;
                                    groupRawGarlicVm.OrderNumber = orderDto.OrderNumber;
                                    // Tonnage of a summary row is the sum of its items' TonNumber.
                                    // Volume and money come from the order totals.
                                    groupRawGarlicVm.TonNumber =
                                        orderDto.RawGarlicSaleOrderItemList.Sum(dto => dto.TonNumber);
                                    groupRawGarlicVm.ShipperName = orderDto.ShipperName;
                                    // Unit price for a summary row is derived as total price over
                                    // total volume, rounded to 4 decimals. For example 1000 over
                                    // 300 gives 3.3333. A zero volume gives 0 and avoids dividing
                                    // by zero.
                                    if (orderDto.TotalVolume == 0)
                                    {
                                        groupRawGarlicVm.UnitPrice = 0;
                                    }
                                    else
                                    {
                                        groupRawGarlicVm.UnitPrice = Math.Round((orderDto.TotalPrice / orderDto.TotalVolume), 4);
                                    }
                                    groupRawGarlicVm.Volume = orderDto.TotalVolume;
                                    groupRawGarlicVm.Money = orderDto.TotalPrice;
                                    viewModel.SaleRawGarlicInfoList.Add(groupRawGarlicVm);
                                }
                            }
                            else
                            {
                                // Item mode copies order-level fields (buyer, farm type, time,
                                // shipper) onto each item row. Price, volume and tonnage come from
                                // the item itself, with Volume taken from NetVolume.
                                foreach (RawGarlicSaleOrderDto orderDto in saleOrderListInfoDtoList)
                                {
                                    List<RawGarlicSaleOrderItemDto> orderItemDtoList = orderDto.RawGarlicSaleOrderItemList;
                                    foreach (RawGarlicSaleOrderItemDto orderItemDto in orderItemDtoList)
                                    {
                                        SaleRawGarlicInfoVM saleRawGarlicInfoVm = new SaleRawGarlicInfoVM();
                                        saleRawGarlicInfoVm.OrderId = orderDto.Id;
                                        saleRawGarlicInfoVm.OrderItemId = orderItemDto.Id;
                                        saleRawGarlicInfoVm.SpecificationId = orderItemDto.SpecificationId;
                                        saleRawGarlicInfoVm.SpecificationName = orderItemDto.SpecificationName;
                                        saleRawGarlicInfoVm.BuyerName = orderDto.BuyerName;
                                        saleRawGarlicInfoVm.FarmTypeId = orderDto.FarmTypeId;
                                        saleRawGarlicInfoVm.FarmTypeName = orderDto.FarmTypeName;
                                        saleRawGarlicInfoVm.TakeTime = orderDto.OrderTime;
                                        saleRawGarlicInfoVm.OrderNumber = orderDto.OrderNumber;
                                        saleRawGarlicInfoVm.TonNumber = orderItemDto.TonNumber;
                                        saleRawGarlicInfoVm.ShipperName = orderDto.ShipperName;
                                        saleRawGarlicInfoVm.UnitPrice = orderItemDto.UnitPrice;
                                        saleRawGarlicInfoVm.Volume = orderItemDto.NetVolume;
                                        saleRawGarlicInfoVm.Money = orderItemDto.Price;
                                        viewModel.SaleRawGarlicInfoList.Add(saleRawGarlicInfoVm);
                                    }
                                }
                            }
                        }
                        //设置列表下方合计项
                        viewModel.ResultSumVomue = tempListPage.SumVolume;
                        viewModel.ResultSumCount = tempListPage.SumOrderCount;
                        viewModel.ResultSumMomey = tempListPage.SumPrice;
                        viewModel.ResultSumTunnage = tempListPage.SumTunnage;
                        viewModel.ResultAvgPrice = tempListPage.SumAvgPrice;
                        //滚动条位置
                        if (DGSaleOrderList.Items.Count > 0)
                        {
                            // Scrolls back to the first row for the new result, and re-opens
                            // scroll loading so the next time the bottom is reached a further page
                            // is fetched.
                            canRefreshPage = true;
                            DGSaleOrderList.ScrollIntoView(DGSaleOrderList.Items[0]);
                        }
                    });
                }
                //检测数据是否加载完成
                d.FromBaseDto(tempListPage);
            };
            staffer.Start();
        }

        #region  实现IPage接口

        public void OnFragmentNavigation(Skin.Windows.Navigation.FragmentNavigationEventArgs e)
        {

        }

        public void OnNavigatedFrom(Skin.Windows.Navigation.NavigationEventArgs e)
        {

        }

        /// <summary>
        /// Every navigation to this page reloads page 1 and keeps the current filters.
        /// </summary>
        public void OnNavigatedTo(Skin.Windows.Navigation.NavigationEventArgs e)
        {
            this.RefreshData();
        }

        public void OnNavigatingFrom(Skin.Windows.Navigation.NavigatingCancelEventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// 搜索按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Reloads from page 1 with the current filters. Filters are not reset here.
            RefreshData();
        }

        /// <summary>
        /// 地块类型下拉框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxFarmTypeList_OnDropDown(object sender, RoutedEventArgs e)
        {
            // DataContext is read through Dispatcher.Invoke. The same pattern appears in the other
            // drop-down handlers.
            SaleRawGarlicVM viewModel = null;
            Dispatcher.Invoke(() =>
            {
                viewModel = this.DataContext as SaleRawGarlicVM;
            });
            ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
            //转同步
            RemoteCollection<FarmTypeDto> farmTypeDtoList = commonService.GetFarmTypes();
            // A failed or empty response leaves the current options as they are, so a list is
            // never emptied by this handler.
            if (farmTypeDtoList.Flag && farmTypeDtoList.Count > 0)
            {
                Dispatcher.Invoke((Action)(() =>
                {
                    // Merges by Id and does not rebuild the list. Options that are already present
                    // keep their objects, and with them any selection the check list box holds.
                    foreach (FarmTypeDto dto in farmTypeDtoList)
                    {
                        long id = dto.Id;
                        if (!viewModel.FarmTypeVMList.Any(s => s.Id == id))
                        {
                            FarmTypeVM farmTypeVm = new FarmTypeVM();
                            farmTypeVm.Id = dto.Id;
                            farmTypeVm.Name = dto.Name;
                            viewModel?.FarmTypeVMList.Add(farmTypeVm);
                        }
                    }
                    // Removes options the service no longer returns. Decrementing i after a
                    // removal re-checks the same index, because the next element has shifted into
                    // it.
                    for (int i = 0; i < viewModel.FarmTypeVMList.Count; i++)
                    {
                        var ftv = viewModel.FarmTypeVMList[i];
                        if (!farmTypeDtoList.Any(ftd => ftd.Id == ftv.Id))
                        {
                            viewModel.FarmTypeVMList.Remove(ftv);
                            i--;
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// 地块类型选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxFarmTypeList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            //添加搜索条件
            SaleRawGarlicVM viewModel = this.DataContext as SaleRawGarlicVM;
            // Passes the full current selection, not just the item that changed, so the view model
            // gets the complete set of farm types to turn into search tags.
            viewModel.SyncFarmType(CLBoxFarmTypeList.SelectedItems.OfType<FarmTypeVM>().ToList());
        }

        /// <summary>
        /// 规格选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxSpecList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            //添加搜索条件
            SaleRawGarlicVM viewModel = this.DataContext as SaleRawGarlicVM;
            viewModel.SyncSpecification(CLBoxSpecList.SelectedItems.OfType<SpecificationVM>().ToList());
        }

        private void CLBoxShipperList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            //添加搜索条件
            SaleRawGarlicVM viewModel = this.DataContext as SaleRawGarlicVM;
            viewModel.SyncShipper(CLBoxShipperList.SelectedItems.OfType<ShipperVM>().ToList());
        }

        /// <summary>
        /// 规格下拉框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxSpecList_OnDropDown(object sender, RoutedEventArgs e)
        {
            SaleRawGarlicVM viewModel = null;
            Dispatcher.Invoke(() =>
            {
                viewModel = this.DataContext as SaleRawGarlicVM;
            });
            ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
            //转同步
            RemoteCollection<SpecificationDto> specDtoList = commonService.GetCurrentRawGarlicSpec();
            if (specDtoList.Flag && specDtoList.Count > 0)
            {
                Dispatcher.Invoke((Action)(() =>
                {
                    foreach (var specDto in specDtoList)
                    {
                        // Specifications are matched on SpecificationId: new ones are added, and
                        // the loop below drops ones that are gone, using the same index step back
                        // after each removal.
                        if (!viewModel.SpecificationVMList.Any(specVm => specVm.SpecificationId == specDto.SpecificationId))
                        {
                            SpecificationVM specificationVm = new SpecificationVM();
                            specificationVm.SpecificationId = specDto.SpecificationId;
                            specificationVm.SpecificationName = specDto.SpecificationName;
                            viewModel?.SpecificationVMList.Add(specificationVm);
                        }
                    }
                    for (int i = 0; i < viewModel.SpecificationVMList.Count; i++)
                    {
                        var specVM = viewModel.SpecificationVMList[i];
                        if (!specDtoList.Any(o => o.SpecificationId == specVM.SpecificationId))
                        {
                            viewModel.SpecificationVMList.Remove(specVM);
                            i--;
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// 受货方下拉框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxShipperList_OnDropDown(object sender, RoutedEventArgs e)
        {
            SaleRawGarlicVM viewModel = null;
            Dispatcher.Invoke(() =>
            {
                viewModel = this.DataContext as SaleRawGarlicVM;
            });
            IRawGarlicService rawGarlicService = ServiceFactory.GetSerivce<IRawGarlicService>();
            //转同步
            RemoteCollection<ShipperDto> shipperDtoList = rawGarlicService.GetOrderShipperAll();
            if (shipperDtoList.Flag && shipperDtoList.Count > 0)
            {
                Dispatcher.Invoke((Action)(() =>
                {
                    foreach (var shipperDto in shipperDtoList)
                    {
                        // Shippers are matched on the pair of Id and name. A shipper whose name
                        // changed under the same Id is added as a new entry, and its old entry is
                        // removed by the loop below.
                        if (!viewModel.ShipperVMList.Any(o => o.Id == shipperDto.Id && o.ShipperName == shipperDto.Name))
                        {
                            ShipperVM shipperVm = new ShipperVM();
                            shipperVm.Id = shipperDto.Id;
                            shipperVm.ShipperName = shipperDto.Name;
                            viewModel?.ShipperVMList.Add(shipperVm);
                        }
                    }
                    for (int i = 0; i < viewModel.ShipperVMList.Count; i++)
                    {
                        var shipperVm = viewModel.ShipperVMList[i];
                        if (!shipperDtoList.Any(specDto => specDto.Id == shipperVm.Id && shipperVm.ShipperName == specDto.Name))
                        {
                            viewModel.ShipperVMList.Remove(shipperVm);
                            i--;
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// 快捷时间检索变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LboxShortcutDate_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //改变datepicker搜索条件
            SaleRawGarlicVM viewModel = this.DataContext as SaleRawGarlicVM;
            // With nothing selected the dates are left unchanged. Only the first selected item is
            // used.
            if (LboxShortcutDate.SelectedItems != null && LboxShortcutDate.SelectedItems.Count > 0)
            {

                ListBoxItem listBoxItem = LboxShortcutDate.SelectedItems[0] as ListBoxItem;
                int shortcuteDateCode = Convert.ToInt32(listBoxItem.Tag);
                DateTime now = DateTime.Now;
                // The item's Tag holds a numeric code. Each case writes both dates as "yyyy-MM-dd"
                // strings into the view model.
                switch (shortcuteDateCode)
                {
                    case 101:
                        //今天
                        viewModel.StartDateTime = now.ToString("yyyy-MM-dd");
                        viewModel.EndDateTime = now.ToString("yyyy-MM-dd");
                        break;
                    case 102:
                        //昨天
                        viewModel.StartDateTime = now.AddDays(-1).ToString("yyyy-MM-dd");
                        viewModel.EndDateTime = now.AddDays(-1).ToString("yyyy-MM-dd");
                        break;
                    case 103:
                        //本周
                        viewModel.StartDateTime = now.AddDays(now.DayOfWeek == 0 ? -6 : -((int)DateTime.Now.DayOfWeek - 1)).ToString("yyyy-MM-dd");
                        viewModel.EndDateTime = now.AddDays(now.DayOfWeek > 0 ? (7 - (int)now.DayOfWeek) : 0).ToString("yyyy-MM-dd");
                        break;
                    case 104:
                        //本月份
                        viewModel.StartDateTime = now.AddDays(-now.Day + 1).ToString("yyyy-MM-dd");
                        DateTime nextMonthBegin = DateTime.Now.AddMonths(1);
                        // Last day of the month: go to the same day next month, move to that
                        // month's 1st, then step back one day. If today is the 31st and next month
                        // has 28 days, AddMonths clamps to the 28th, and the result is still the
                        // 31st of this month.
                        viewModel.EndDateTime = (nextMonthBegin.AddDays(-nextMonthBegin.Day + 1).AddDays(-1)).ToString("yyyy-MM-dd");
                        break;

                    // Any unknown code falls back to today.
                    default:
                        viewModel.StartDateTime = now.ToString("yyyy-MM-dd");
                        viewModel.EndDateTime = now.ToString("yyyy-MM-dd");
                        break;
                }
            }
        }

        /// <summary>
        /// 开始时间变动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DPStartTime_OnSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps the shortcut list in step when a date is picked by hand.
            RefreshShortDate();
        }

        /// <summary>
        /// 结束时间变动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DPEndTime_OnSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshShortDate();
        }

        /// <summary>
        /// 刷新快捷时间选中项
        /// </summary>
        public void RefreshShortDate()
        {
            //改变itemlist中选中项
            SaleRawGarlicVM viewModel = this.DataContext as SaleRawGarlicVM;
            string sTime = null;
            string endTime = null;
            // Reads both dates only when both are filled. DateTime.Parse throws FormatException
            // for text it cannot read. The times added below match GetSearchTime, so the range is
            // classified as the query would see it.
            if (!string.IsNullOrWhiteSpace(viewModel.StartDateTime) && !string.IsNullOrWhiteSpace(viewModel.EndDateTime))
            {
                DateTime startTime = DateTime.Parse(viewModel.StartDateTime);
                DateTime endDateTime = DateTime.Parse(viewModel.EndDateTime);
                sTime = startTime.ToString("yyyy-MM-dd");
                endTime = endDateTime.ToString("yyyy-MM-dd");
            }
            if (!string.IsNullOrWhiteSpace(sTime)) sTime = sTime + " 00:00:00";
            if (!string.IsNullOrWhiteSpace(endTime)) endTime = endTime + " 23:59:59";
            // The returned TimeQuantum is cast to int and compared with each item's Tag. If the
            // value matches no tag, every shortcut ends up deselected.
            TimeQuantum timeQuantum = TimeCheckUtils.CheckTimeQuantum(sTime, endTime);
            int timeType = (int)timeQuantum;
            //改变itemlist中选中项
            foreach (ListBoxItem item in LboxShortcutDate.Items)
            {
                int tag = Convert.ToInt32(item.Tag);
                if (tag == timeType)
                {
                    // Selecting an item here raises LboxShortcutDate_OnSelectionChanged, which
                    // writes that shortcut's dates back into the view model.
                    item.IsSelected = true;
                }
                else
                {
                    item.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// 修改などに表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOrderModify_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // The button stays disabled while the dialog is open, so the same order cannot be
            // opened twice. Both OK and Cancel turn it back on.
            btn.IsEnabled = false;
            SaleRawGarlicInfoVM viewModel = btn.DataContext as SaleRawGarlicInfoVM;
            SaleRawGarlicOrderDialog dialog = new SaleRawGarlicOrderDialog(viewModel.OrderId);
            dialog.OkClick += o =>
            {
                btn.IsEnabled = true;
                // After a save the list reloads from page 1, so the edited order shows its new
                // values.
                RefreshData();
            };
            dialog.CancelClick += (o) => { btn.IsEnabled = true; };
            SyteriaDialogHost.Show(null, dialog);
        }


        /// <summary>
        /// 订单删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOrderDelete_Click(object sender, RoutedEventArgs e)
        {

            // The row's own view model, bound to the button, gives the order and item ids.
            SaleRawGarlicInfoVM viewModel = (sender as Button).DataContext as SaleRawGarlicInfoVM;
            //如果是汇总，就只能删除整个订单
            if (viewModel.OrderItemId == -100)
            {
                // Summary rows carry no real item id, so the only choice offered is to delete the
                // whole order.
                ConfirmBox confirmBox = new ConfirmBox("你在确定要删除吗");
                confirmBox.OkClick += (src, args) =>
                {
                    Staffer staffer = new Staffer(this);
                    staffer.OnSuccess += (control, o) =>
                    {
                        // Each delete path reloads page 1 only on success. Nothing is reloaded on
                        // failure.
                        RefreshData();
                    };
                    staffer.DoExecute += (o, d) =>
                    {
                        IRawGarlicService rawGarlicService = ServiceFactory.GetSerivce<IRawGarlicService>();
                        BaseDto removeOrderDto = rawGarlicService.RemoveSaleOrder(viewModel.OrderId);
                        d.FromBaseDto(removeOrderDto);
                    };
                    staffer.Start();
                };
                SyteriaDialogHost.Show(null, confirmBox);
            }
            else
            {
                // An item row offers two actions: OkItemClick removes just this item by
                // OrderItemId, and OkAllClick removes the whole order by OrderId.
                RawGarlicDeleteOrderDialog orderDialog = new RawGarlicDeleteOrderDialog();
                orderDialog.OkItemClick += (src, args) =>
                {
                    Staffer staffer = new Staffer(this);
                    staffer.OnSuccess += (control, o) =>
                    {
                        RefreshData();
                    };
                    staffer.DoExecute += (o, d) =>
                    {
                        IRawGarlicService rawGarlicService = ServiceFactory.GetSerivce<IRawGarlicService>();
                        BaseDto removeOrderItemDto = rawGarlicService.RemoveSaleOrderItem(viewModel.OrderItemId);
                        d.FromBaseDto(removeOrderItemDto);
                    };
                    staffer.Start();
                };
                orderDialog.OkAllClick += (src, args) =>
                {
                    Staffer staffer = new Staffer(this);
                    staffer.OnSuccess += (control, o) =>
                    {
                        RefreshData();
                    };
                    staffer.DoExecute += (o, d) =>
                    {
                        IRawGarlicService rawGarlicService = ServiceFactory.GetSerivce<IRawGarlicService>();
                        BaseDto removeOrderDto = rawGarlicService.RemoveSaleOrder(viewModel.OrderId);
                        d.FromBaseDto(removeOrderDto);
                    };
                    staffer.Start();
                };
                SyteriaDialogHost.Show(null, orderDialog);
            }
        }

        /// <summary>
        /// 便签删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnTagClose_Click(object sender, RoutedEventArgs e)
        {
            SaleRawGarlicVM viewModel = this.DataContext as SaleRawGarlicVM;
            // Tag codes are strings holding numeric ids. Each kind of tag is matched against the
            // selected items of its own check list box.
            SearchTagVM vm = (sender as Button).DataContext as SearchTagVM;
            if (vm != null)
            {
                if (vm.TagType == SearchTagType.FarmType)
                {
                    var farmTypeList = CLBoxFarmTypeList.SelectedItems.OfType<FarmTypeVM>().ToList();
                    if (viewModel.SearchTagList != null && farmTypeList != null)
                    {
                        long farmTypeId = Convert.ToInt64(vm.Code);
                        var deleteFarmType = farmTypeList.FirstOrDefault(ftv => ftv.Id == farmTypeId);
                        if (deleteFarmType != null)
                        {
                            // The tag is removed only when a selected item with the same id is
                            // found. A tag with no matching selection is left in SearchTagList.
                            CLBoxFarmTypeList.SelectedItems.Remove(deleteFarmType);
                            viewModel.SearchTagList.Remove(vm);
                        }
                    }
                }
                else if (vm.TagType == SearchTagType.Spec)
                {
                    var specList = CLBoxSpecList.SelectedItems.OfType<SpecificationVM>().ToList();
                    if (viewModel.SearchTagList != null && specList != null)
                    {
                        long specId = Convert.ToInt64(vm.Code);
                        var deleteSpec = specList.FirstOrDefault(sv => sv.SpecificationId == specId);
                        if (deleteSpec != null)
                        {
                            CLBoxSpecList.SelectedItems.Remove(deleteSpec);
                            viewModel.SearchTagList.Remove(vm);
                        }
                    }
                }
                else if (vm.TagType == SearchTagType.Shipper)
                {
                    var shipperList = CLBoxShipperList.SelectedItems.OfType<ShipperVM>().ToList();
                    if (viewModel.SearchTagList != null && shipperList != null)
                    {
                        long shipperId = Convert.ToInt64(vm.Code);
                        var deleteShipper = shipperList.FirstOrDefault(shipper => shipper.Id == shipperId);
                        if (deleteShipper != null)
                        {
                            CLBoxShipperList.SelectedItems.Remove(deleteShipper);
                            viewModel.SearchTagList.Remove(vm);
                        }
                    }
                }
            }
        }

        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            ReSet();
        }

        public void ReSet()
        {
            // The dates are not cleared here. Selecting the "today" item (tag 101) lets
            // LboxShortcutDate_OnSelectionChanged set them when this changes the selection. The
            // loop stops at the first match.
            SaleRawGarlicVM viewModel = this.DataContext as SaleRawGarlicVM;
            //快捷时间 重置到今天
            foreach (ListBoxItem item in LboxShortcutDate.Items)
            {
                int tag = Convert.ToInt32(item.Tag);
                if (tag == 101)
                {
                    item.IsSelected = true;
                    break;
                }
            }

            // Clears the buyer text, the tags and the three selections. No data is reloaded here;
            // RefreshData(true) is the path that resets and then queries.
            viewModel.BuyerName = string.Empty;
            //清除标签
            viewModel.SearchTagList.Clear();
            //出售方
            if (CLBoxShipperList.SelectedItems != null && CLBoxShipperList.SelectedItems.Count > 0) CLBoxShipperList.SelectedItems.Clear();
            //地块类型
            if (CLBoxFarmTypeList.SelectedItems != null && CLBoxFarmTypeList.SelectedItems.Count > 0) CLBoxFarmTypeList.SelectedItems.Clear();
            //规格
            if (CLBoxSpecList.SelectedItems != null && CLBoxSpecList.SelectedItems.Count > 0) CLBoxSpecList.SelectedItems.Clear();

        }

        #region 导出按钮

        /// <summary>
        /// 导出按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExportExcel_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "files(*.xls)|*.xls";
            saveFileDialog.FileName = "RawGralicSale.xls";
            // Nothing is queried unless the user confirms a file name. The date checks and filter
            // building below repeat those in RefreshData.
            bool? isSave = saveFileDialog.ShowDialog();
            if (isSave == true)
            {
                SaleRawGarlicVM viewModel = this.DataContext as SaleRawGarlicVM;
                //时间检验 要么为空 要么全有 只有一个有值时提示错误信息
                if ((string.IsNullOrWhiteSpace(viewModel.StartDateTime) && !string.IsNullOrWhiteSpace(viewModel.EndDateTime)) || (!string.IsNullOrWhiteSpace(viewModel.StartDateTime) && string.IsNullOrWhiteSpace(viewModel.EndDateTime)))
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }
                var searchTime = GetSearchTime();
                var sTime = searchTime["sTime"];
                var eTime = searchTime["eTime"];

                //开始时间不能大于结束时间

                if (!string.IsNullOrWhiteSpace(sTime) && !string.IsNullOrWhiteSpace(eTime) && DateTime.Compare(DateTime.Parse(sTime), DateTime.Parse(eTime)) > 0)
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }
                string buyerName = viewModel.BuyerName;
                string farmTypeIds = string.Empty;
                string specificationIds = string.Empty;
                string shipperIds = string.Empty;
                string shipperNames = string.Empty;
                //处理搜索条件(地块和类型)
                List<string> farmTypeList = viewModel.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.Code).ToList();
                if (farmTypeList != null && farmTypeList.Count > 0)
                {
                    farmTypeIds = string.Join(",", farmTypeList);
                }
                List<string> specificationList = viewModel.SearchTagList.Where(st => st.TagType == SearchTagType.Spec).Select(st => st.Code).ToList();
                if (specificationList != null && specificationList.Count > 0)
                {
                    specificationIds = string.Join(",", specificationList);
                }
                List<string> shipperIdList = viewModel.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).Select(st => st.Code).ToList();
                if (shipperIdList != null && shipperIdList.Count > 0)
                {
                    shipperIds = string.Join(",", shipperIdList);
                }
                var staffer = new Staffer(this);
                staffer.DoExecute += (o, d) =>
                {
                    IRawGarlicService rawGarlicService = ServiceFactory.GetSerivce<IRawGarlicService>();
                    // Requests page 1 with a page size larger than the last known total, so all
                    // matching orders come back in a single request. ResultSumCount is the order
                    // count set by the last RefreshData.
                    ListPageDto<RawGarlicSaleOrderDto> listPageDto = rawGarlicService.GetSaleOrderPage(
                       sTime, eTime, null, buyerName, farmTypeIds, specificationIds, shipperIds, shipperNames, 1,
                       viewModel.ResultSumCount + 1000);//加1000防止最后一页加载数据刷新页面
                    if (listPageDto != null && listPageDto.Flag)
                    {
                        List<RawGarlicSaleOrderDto> saleOrderListInfoDtoList = listPageDto.Data;
                        //添加数据保存
                        List<SaleRawGarlicInfoVM> saleRawGarlicInfoVmList = new List<SaleRawGarlicInfoVM>();
                        // Rows are built on the UI thread because the spec check reads
                        // CLBoxSpecList. They go into a local list, so the grid on screen is not
                        // changed.
                        Dispatcher.Invoke(() =>
                        {
                            //Spec过滤条件是全部选择
                            bool isAllSelectSpec = CLBoxSpecList.SelectedItems.Count == 0 || CLBoxSpecList.SelectedItems.Count == viewModel.SpecificationVMList.Count;
                            if (saleOrderListInfoDtoList.Count > 0)
                            {
                                //若果规格是全部显示合计项
                                if (isAllSelectSpec)
                                {
                                    foreach (RawGarlicSaleOrderDto orderDto in saleOrderListInfoDtoList)
                                    {
                                        SaleRawGarlicInfoVM groupRawGarlicVm = new SaleRawGarlicInfoVM();
                                        groupRawGarlicVm.OrderId = orderDto.Id;
                                        groupRawGarlicVm.OrderItemId = -100;
                                        groupRawGarlicVm.SpecificationId = -100;
                                        groupRawGarlicVm.SpecificationName = "全部";
                                        groupRawGarlicVm.BuyerName = orderDto.BuyerName;
                                        groupRawGarlicVm.FarmTypeId = orderDto.FarmTypeId;
                                        groupRawGarlicVm.FarmTypeName = orderDto.FarmTypeName;
                                        groupRawGarlicVm.TakeTime = orderDto.OrderTime;
                                        groupRawGarlicVm.OrderNumber = orderDto.OrderNumber;
                                        groupRawGarlicVm.TonNumber =
                                            orderDto.RawGarlicSaleOrderItemList.Sum(dto => dto.TonNumber);
                                        groupRawGarlicVm.ShipperName = orderDto.ShipperName;
                                        // AddTime is set only on export rows and fills the last
                                        // column of the sheet.
                                        groupRawGarlicVm.AddTime = orderDto.AddTime;
                                        if (orderDto.TotalVolume == 0)
                                        {
                                            groupRawGarlicVm.UnitPrice = 0;
                                        }
                                        else
                                        {
                                            groupRawGarlicVm.UnitPrice = Math.Round((orderDto.TotalPrice / orderDto.TotalVolume), 4);
                                        }
                                        groupRawGarlicVm.Volume = orderDto.TotalVolume;
                                        groupRawGarlicVm.Money = orderDto.TotalPrice;
                                        saleRawGarlicInfoVmList.Add(groupRawGarlicVm);
                                    }
                                }
                                else
                                {
                                    foreach (RawGarlicSaleOrderDto orderDto in saleOrderListInfoDtoList)
                                    {
                                        List<RawGarlicSaleOrderItemDto> orderItemDtoList = orderDto.RawGarlicSaleOrderItemList;
                                        foreach (RawGarlicSaleOrderItemDto orderItemDto in orderItemDtoList)
                                        {
                                            SaleRawGarlicInfoVM saleRawGarlicInfoVm = new SaleRawGarlicInfoVM();
                                            saleRawGarlicInfoVm.OrderId = orderDto.Id;
                                            saleRawGarlicInfoVm.OrderItemId = orderItemDto.Id;
                                            saleRawGarlicInfoVm.SpecificationId = orderItemDto.SpecificationId;
                                            saleRawGarlicInfoVm.SpecificationName = orderItemDto.SpecificationName;
                                            saleRawGarlicInfoVm.BuyerName = orderDto.BuyerName;
                                            saleRawGarlicInfoVm.FarmTypeId = orderDto.FarmTypeId;
                                            saleRawGarlicInfoVm.FarmTypeName = orderDto.FarmTypeName;
                                            saleRawGarlicInfoVm.TakeTime = orderDto.OrderTime;
                                            saleRawGarlicInfoVm.OrderNumber = orderDto.OrderNumber;
                                            saleRawGarlicInfoVm.TonNumber = orderItemDto.TonNumber;
                                            saleRawGarlicInfoVm.ShipperName = orderDto.ShipperName;
                                            saleRawGarlicInfoVm.UnitPrice = orderItemDto.UnitPrice;
                                            saleRawGarlicInfoVm.Volume = orderItemDto.NetVolume;
                                            saleRawGarlicInfoVm.Money = orderItemDto.Price;
                                            saleRawGarlicInfoVm.AddTime = orderDto.AddTime;
                                            saleRawGarlicInfoVmList.Add(saleRawGarlicInfoVm);
                                        }
                                    }
                                }
                            }
                        });
                        //数据写入到Excel表中去。
                        HSSFWorkbook book = new HSSFWorkbook();
                        HSSFSheet sheet = book.CreateSheet("出售单") as HSSFSheet;
                        var row = sheet.CreateRow(0);
                        row.CreateCell(0).SetCellValue("买货方");
                        row.CreateCell(1).SetCellValue("时间");
                        row.CreateCell(2).SetCellValue("类型");
                        row.CreateCell(3).SetCellValue("规格");
                        row.CreateCell(4).SetCellValue("单价");
                        row.CreateCell(5).SetCellValue("重量");
                        row.CreateCell(6).SetCellValue("吨数");
                        row.CreateCell(7).SetCellValue("金额");
                        row.CreateCell(8).SetCellValue("出售方");
                        row.CreateCell(9).SetCellValue("创建时间");
                        int rowIndex = 1;
                        foreach (SaleRawGarlicInfoVM saleRawGarlicInfoVm in saleRawGarlicInfoVmList)
                        {
                            var rowIn = sheet.CreateRow(rowIndex++);
                            rowIn.CreateCell(0, CellType.String).SetCellValue(saleRawGarlicInfoVm.BuyerName);
                            rowIn.CreateCell(1, CellType.String).SetCellValue(saleRawGarlicInfoVm.TakeTime);
                            rowIn.CreateCell(2, CellType.String).SetCellValue(saleRawGarlicInfoVm.FarmTypeName);
                            rowIn.CreateCell(3, CellType.String).SetCellValue(saleRawGarlicInfoVm.SpecificationName);
                            rowIn.CreateCell(4, CellType.String).SetCellValue(saleRawGarlicInfoVm.UnitPrice);
                            rowIn.CreateCell(5, CellType.String).SetCellValue(saleRawGarlicInfoVm.Volume);
                            rowIn.CreateCell(6, CellType.String).SetCellValue(saleRawGarlicInfoVm.TonNumber);
                            rowIn.CreateCell(7, CellType.String).SetCellValue(saleRawGarlicInfoVm.Money);
                            rowIn.CreateCell(8, CellType.String).SetCellValue(saleRawGarlicInfoVm.ShipperName);
                            rowIn.CreateCell(9, CellType.String).SetCellValue(saleRawGarlicInfoVm.AddTime);
                        }
                        //生成Excel文件
                        try
                        {
                            // FileMode.Create overwrites an existing file with the chosen name.
                            using (FileStream excelStream = new FileStream(saveFileDialog.FileName, FileMode.Create))
                            {
                                book.Write(excelStream);
                                excelStream.Close();
                            }
                        }
                        catch (Exception)
                        {
                            // A write failure is turned into an error code and message on the
                            // response, so FromBaseDto below reports it like a failed request.
                            listPageDto.Code = 500;
                            listPageDto.Mistake = "文件不存或文件被占用，请检测之后在试";
                        }
                        finally
                        {
                            // Closing the workbook in finally runs whether or not the write
                            // succeeded.
                            book.Close();
                        }
                    }
                    // Also runs when the query failed, so that outcome is reported as well.
                    d.FromBaseDto(listPageDto);
                };
                staffer.Start();
            }
        }
        #endregion

        /// <summary>
        /// datagrid滑动加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DGSaleOrderList_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
            // Only vertical movement counts. Loading starts when the offset reaches
            // ScrollableHeight, that is, the bottom of the grid.
            if (e.VerticalChange != 0)
            {
                double verticalOffset = e.VerticalOffset;
                double scrollMax = scrollViewer.ScrollableHeight;
                if (verticalOffset == scrollMax)
                {
                    if (canRefreshPage)
                    {
                        // Closing the gate before the request stops repeated scroll events at the
                        // bottom from starting several loads at once. It opens again only in
                        // RefreshPageData or RefreshData.
                        canRefreshPage = false;
                        RefreshPageData();
                    }
                }
            }
        }

        /// <summary>
        /// 刷新页面
        /// </summary>
        public void RefreshPageData()
        {
            SaleRawGarlicVM viewModel = this.DataContext as SaleRawGarlicVM;
            //时间检验 要么为空 要么全有 只有一个有值时提示错误信息
            if ((string.IsNullOrWhiteSpace(viewModel.StartDateTime) && !string.IsNullOrWhiteSpace(viewModel.EndDateTime)) || (!string.IsNullOrWhiteSpace(viewModel.StartDateTime) && string.IsNullOrWhiteSpace(viewModel.EndDateTime)))
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }
            var searchTime = GetSearchTime();
            var sTime = searchTime["sTime"];
            var eTime = searchTime["eTime"];

            //开始时间不能大于结束时间

            if (!string.IsNullOrWhiteSpace(sTime) && !string.IsNullOrWhiteSpace(eTime) && DateTime.Compare(DateTime.Parse(sTime), DateTime.Parse(eTime)) > 0)
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }
            string buyerName = viewModel.BuyerName;
            string farmTypeIds = string.Empty;
            string specificationIds = string.Empty;
            string shipperIds = string.Empty;
            string shipperNames = string.Empty;
            //处理搜索条件(地块和类型)
            List<string> farmTypeList = viewModel.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.Code).ToList();
            if (farmTypeList != null && farmTypeList.Count > 0)
            {
                farmTypeIds = string.Join(",", farmTypeList);
            }
            List<string> specificationList = viewModel.SearchTagList.Where(st => st.TagType == SearchTagType.Spec).Select((st => st.Code)).ToList();
            if (specificationList != null && specificationList.Count > 0)
            {
                specificationIds = string.Join(",", specificationList);
            }
            List<string> shipperIdList = viewModel.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).Select(st => st.Code).ToList();
            if (shipperIdList != null && shipperIdList.Count > 0)
            {
                shipperIds = string.Join(",", shipperIdList);
            }
            // Pre-increment, so the first scroll after a search asks for page 2. The new index is
            // stored in the view model straight away.
            int pageIndex = ++viewModel.PageIndex;
            // Snapshot of the search generation this page belongs to. It is compared again on the
            // UI thread before any row is added.
            int version = searchVersion;
            // Runs on a plain thread and not through a Staffer, so a failed request shows no
            // message. Rows are added on the UI thread through Dispatcher.Invoke.
            new Thread(() =>
            {
                IRawGarlicService rawGarlicService = ServiceFactory.GetSerivce<IRawGarlicService>();
                ListPageDto<RawGarlicSaleOrderDto> listPageDto = rawGarlicService.GetSaleOrderPage(
                    sTime, eTime, null, buyerName, farmTypeIds, specificationIds, shipperIds, shipperNames, pageIndex,
                    30);
                if (listPageDto != null)
                {
                    List<RawGarlicSaleOrderDto> saleOrderListInfoDtoList = listPageDto.Data;
                    Dispatcher.Invoke(() =>
                    {
                        // Drops the page if RefreshData has started a new search since the request
                        // was made.
                        if (version != searchVersion) return;
                        //Spec过滤条件是全部选择
                        bool isAllSelectSpec = CLBoxSpecList.SelectedItems.Count == 0 || CLBoxSpecList.SelectedItems.Count == viewModel.SpecificationVMList.Count;
                        // Rows are appended, not replaced, using the same summary or item layout
                        // as RefreshData.
                        if (saleOrderListInfoDtoList != null && saleOrderListInfoDtoList.Count > 0)
                        {
                            //若果规格是全部显示合计项
                            if (isAllSelectSpec)
                            {
                                foreach (RawGarlicSaleOrderDto orderDto in saleOrderListInfoDtoList)
                                {
                                    SaleRawGarlicInfoVM groupRawGarlicVm = new SaleRawGarlicInfoVM();
                                    groupRawGarlicVm.OrderId = orderDto.Id;
                                    groupRawGarlicVm.OrderItemId = -100;
                                    groupRawGarlicVm.SpecificationId = -100;
                                    groupRawGarlicVm.SpecificationName = "全部";
                                    groupRawGarlicVm.BuyerName = orderDto.BuyerName;
                                    groupRawGarlicVm.FarmTypeId = orderDto.FarmTypeId;
                                    groupRawGarlicVm.FarmTypeName = orderDto.FarmTypeName;
                                    groupRawGarlicVm.TakeTime = orderDto.OrderTime;
                                    groupRawGarlicVm.OrderNumber = orderDto.OrderNumber;
                                    groupRawGarlicVm.TonNumber =
                                        orderDto.RawGarlicSaleOrderItemList.Sum(dto => dto.TonNumber);
                                    groupRawGarlicVm.ShipperName = orderDto.ShipperName;
                                    if (orderDto.TotalVolume == 0)
                                    {
                                        groupRawGarlicVm.UnitPrice = 0;
                                    }
                                    else
                                    {
                                        groupRawGarlicVm.UnitPrice = Math.Round((orderDto.TotalPrice / orderDto.TotalVolume), 4);
                                    }
                                    groupRawGarlicVm.Volume = orderDto.TotalVolume;
                                    groupRawGarlicVm.Money = orderDto.TotalPrice;
                                    viewModel.SaleRawGarlicInfoList.Add(groupRawGarlicVm);
                                }
                            }
                            else
                            {
                                foreach (RawGarlicSaleOrderDto orderDto in saleOrderListInfoDtoList)
                                {
                                    List<RawGarlicSaleOrderItemDto> orderItemDtoList = orderDto.RawGarlicSaleOrderItemList;
                                    foreach (RawGarlicSaleOrderItemDto orderItemDto in orderItemDtoList)
                                    {
                                        SaleRawGarlicInfoVM saleRawGarlicInfoVm = new SaleRawGarlicInfoVM();
                                        saleRawGarlicInfoVm.OrderId = orderDto.Id;
                                        saleRawGarlicInfoVm.OrderItemId = orderItemDto.Id;
                                        saleRawGarlicInfoVm.SpecificationId = orderItemDto.SpecificationId;
                                        saleRawGarlicInfoVm.SpecificationName = orderItemDto.SpecificationName;
                                        saleRawGarlicInfoVm.BuyerName = orderDto.BuyerName;
                                        saleRawGarlicInfoVm.FarmTypeId = orderDto.FarmTypeId;
                                        saleRawGarlicInfoVm.FarmTypeName = orderDto.FarmTypeName;
                                        saleRawGarlicInfoVm.TakeTime = orderDto.OrderTime;
                                        saleRawGarlicInfoVm.OrderNumber = orderDto.OrderNumber;
                                        saleRawGarlicInfoVm.TonNumber = orderItemDto.TonNumber;
                                        saleRawGarlicInfoVm.ShipperName = orderDto.ShipperName;
                                        saleRawGarlicInfoVm.UnitPrice = orderItemDto.UnitPrice;
                                        saleRawGarlicInfoVm.Volume = orderItemDto.NetVolume;
                                        saleRawGarlicInfoVm.Money = orderItemDto.Price;
                                        viewModel.SaleRawGarlicInfoList.Add(saleRawGarlicInfoVm);
                                    }
                                }
                            }
                        }
                        // A full page of 30 means more may follow, so scroll loading is turned
                        // back on. For example, a page of 12 leaves the gate closed until the next
                        // RefreshData.
                        if (listPageDto.Flag && saleOrderListInfoDtoList != null && saleOrderListInfoDtoList.Count >= 30)
                        {
                            //当前页数据没有超过30条就表明最后一条数据，阻止加载新的数据
                            canRefreshPage = true;
                        }
                    });
                }
            }).Start();
        }

        /// <summary>
        /// Returns "sTime" and "eTime" as "yyyy-MM-dd 00:00:00" and "yyyy-MM-dd 23:59:59". Both are
        /// empty strings unless both dates in the view model are filled, and callers treat empty as
        /// no date filter.
        /// </summary>
        private Dictionary<string, string> GetSearchTime()
        {
            SaleRawGarlicVM viewModel = this.DataContext as SaleRawGarlicVM;
            string sTime = string.Empty;
            string endTime = string.Empty;
            if (!string.IsNullOrWhiteSpace(viewModel.StartDateTime) && !string.IsNullOrWhiteSpace(viewModel.EndDateTime))
            {
                DateTime startTime = DateTime.Parse(viewModel.StartDateTime);
                DateTime endDateTime = DateTime.Parse(viewModel.EndDateTime);
                // Parsing and reformatting drops any time part the view model holds, so the range
                // always spans whole days.
                sTime = startTime.ToString("yyyy-MM-dd");
                endTime = endDateTime.ToString("yyyy-MM-dd");

            }
            if (!string.IsNullOrWhiteSpace(sTime)) sTime = sTime + " 00:00:00";
            if (!string.IsNullOrWhiteSpace(endTime)) endTime = endTime + " 23:59:59";
            Dictionary<string, string> searchTime = new Dictionary<string, string>() { { "sTime", sTime }, { "eTime", endTime } };
            return searchTime;
        }
    }
}
