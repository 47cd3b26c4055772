/*
 * Searches raw garlic purchase orders, shows them in a grid that loads more rows as you scroll,
 * and lets the user edit, delete or export them to an .xls workbook. The filters come from the
 * PurchaseRawGarlicVM bound as DataContext: a start and end date, a farmer name, and a
 * SearchTagList of farm type, specification and shipper codes that follows the three check lists
 * through the view model's Sync methods. RefreshData checks the dates, joins the tag codes into
 * comma-separated id strings, loads page 1 and replaces the grid rows. Scrolling to the bottom
 * calls RefreshPageData, which appends the next page from a new thread. The searchVersion counter
 * and the canRefreshPage flag are shared by these two paths: an appended page from an older search
 * is dropped, and a second append cannot start until the previous one returns a full page or a new
 * search begins. Each order becomes either one summary row or one row per item, depending on
 * whether the specification filter covers every specification.
 */
using System;
using System.Windows.Controls;
using System.Threading;
using Syteria.Framework.Factory;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Pages.Common;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Syteria.Biz.Utils;

namespace Syteria.Pages.Purchase.RawGarlic
{
    /// <summary>
    /// Interaction logic for PurchaseRawGarlicPage.xaml
    /// </summary>
    public partial class PurchaseRawGarlicPage : IPage
    {
        /// <summary>
        /// 分页默认条数
        /// </summary>
        private const int size = 30;

        /// <summary>
        /// 用来判断是否可以滚动刷新数据
        /// </summary>
        private bool canRefreshPage = true;

        /// <summary>
        /// Raised by every RefreshData call. RefreshPageData copies it before sending its request
        /// and drops the appended page if the value has changed by the time the response is
        /// applied, so rows fetched for an older filter never join the list of a newer search.
        /// </summary>
        private int searchVersion;

        /// <summary>
        /// 加载数据的锁
        /// </summary>
        private readonly object loadPageDataLock = new object();

        /// <summary>
        /// 初始化采购原蒜首页
        /// </summary>
        public PurchaseRawGarlicPage()
        {
            // DataContext is not assigned in this class. Every handler casts it to
            // PurchaseRawGarlicVM and dereferences the result, so it has to hold that type before
            // any of them runs.
            InitializeComponent();
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        public void RefreshData(bool reset = false)
        {
            // With reset true, the farmer name and all tags are cleared and the Today shortcut is
            // selected before the query is built, so the query runs with no tag filters. With
            // reset false, whatever filters are set stay in place.
            if (reset)
            {
                ReSet();
            }
            PurchaseRawGarlicVM purchaseRawGarlicVM = this.DataContext as PurchaseRawGarlicVM;

            // A new search starts at page 1 and turns scroll loading back on. Raising
            // searchVersion here makes any append that RefreshPageData still has in flight discard
            // its rows.
            this.canRefreshPage = true;
            purchaseRawGarlicVM.PageIndex = 1;
            searchVersion++;
            // Rejects the case where exactly one of the two dates is filled. Both empty is
            // accepted and means no date filter: GetSearchTime then returns empty bounds, and they
            // are passed to the service as they are.
            if (string.IsNullOrWhiteSpace(purchaseRawGarlicVM.StartDateTime) && !string.IsNullOrWhiteSpace(purchaseRawGarlicVM.EndDateTime) || !string.IsNullOrWhiteSpace(purchaseRawGarlicVM.StartDateTime) && string.IsNullOrWhiteSpace(purchaseRawGarlicVM.EndDateTime))
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }
            //搜索时间
            Dictionary<string, string> searchTimeDictionary = this.GetSearchTime();
            // GetSearchTime widens the picked dates to whole days, so sTime ends in 00:00:00 and
            // eTime in 23:59:59, or both are empty.
            string sTime = searchTimeDictionary["sTime"];
            string eTime = searchTimeDictionary["eTime"];

            //时间范围判断
            if (!string.IsNullOrWhiteSpace(sTime) && !string.IsNullOrWhiteSpace(eTime))
            {
                // The comparison uses the widened bounds, so choosing the same day for start and
                // end compares 00:00:00 with 23:59:59, gives a negative result, and passes. Only a
                // start day later than the end day is refused.
                int compareResult = DateTime.Compare(DateTime.Parse(sTime), DateTime.Parse(eTime));
                if (compareResult > 0)
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }
            }

            //标签
            string farmName = purchaseRawGarlicVM.FarmerName;
            // Each id string stays empty when no tag of that kind is selected, and the service
            // then receives an empty string for that filter. shipperNames is not filled anywhere
            // in this method, so it always goes out empty.
            string farmTypeIds = string.Empty;
            string specificationIds = string.Empty;
            string shipperIds = string.Empty;
            string shipperNames = string.Empty;

            //农户类型
            List<string> farmTypeIdList = purchaseRawGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.Code).ToList();
            // Tags carry their id as the string Code. All codes of one tag type are joined with
            // commas; for example, farm type tags with codes 3 and 7 give "3,7", and a single tag
            // gives just its code with no comma.
            if (farmTypeIdList != null && farmTypeIdList.Count > 0)
            {
                farmTypeIds = string.Join(",", farmTypeIdList);
            }

            //规格集合
            List<string> specificationIdList = purchaseRawGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.Spec).Select(st => st.Code).ToList();
            // Specification codes are joined the same way. They are matched against
            // SpecificationId by BtnTagClose_Click when a tag is closed.
            if (specificationIdList != null && specificationIdList.Count > 0)
            {
                specificationIds = string.Join(",", specificationIdList);
            }
            //收购商
            List<string> shipperIdList = purchaseRawGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).Select(st => st.Code).ToList();
            // Shipper tags hold the shipper Id as Code, which BtnTagClose_Click converts back with
            // Convert.ToInt64.
            if (shipperIdList != null && shipperIdList.Count > 0)
            {
                shipperIds = string.Join(",", shipperIdList);
            }



            // PageIndex was just set to 1. It is copied into a local so the request closure sends
            // the value read now, not whatever the view model holds when the handler runs.
            int pageIndex = purchaseRawGarlicVM.PageIndex;
            // The Staffer is given this page and a DoExecute handler. The handler fetches one page
            // of orders and passes the response to d.FromBaseDto, and Start sets it going. Every
            // change to the grid and every read of a control inside the handler goes through
            // Dispatcher.Invoke.
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                IRawGarlicService rawGarlicService = ServiceFactory.GetSerivce<IRawGarlicService>();
                // The root DTO carries the requested page in ListPage, plus totals (SumVolume,
                // SumOrderCount, SumPrice, SumTunnage, SumAvgPrice) that are copied into the
                // summary fields below.
                RawGarlicPurchaseOrderListRootDto rawGarlicPurchaseOrderListRootDto = rawGarlicService.GetPurchaseOrder(sTime, eTime, farmName, farmTypeIds, specificationIds, shipperIds, shipperNames, pageIndex, size);

                // When ListPage is null, the current rows and totals are left exactly as they
                // were, and the response is still handed to FromBaseDto afterwards.
                if (rawGarlicPurchaseOrderListRootDto.ListPage != null)
                {
                    List<RawGarlicPurchaseOrderDto> rawGarlicPurchaseOrderDtoList =
                        rawGarlicPurchaseOrderListRootDto.ListPage.Data;
                    // Dispatcher.Invoke runs this block on the thread that owns the page and waits
                    // for it to finish. That thread is needed both for changing the bound
                    // collection and for reading CLBoxSpecList.
                    this.Dispatcher.Invoke(() =>
                    {
                        //先清空集合
                        purchaseRawGarlicVM.PurchaseRawGarlicInfoList.Clear();

                        //判断是全部查询还是点击某项规格查询
                        bool isAllSpec = CLBoxSpecList.SelectedItems.Count == 0 ||
                                         CLBoxSpecList.SelectedItems.Count == purchaseRawGarlicVM.SpecificationVMList.Count;
                        // isAllSpec is true when no specification is checked or every listed one
                        // is. In that case one summary row is built per order; otherwise one row
                        // is built per order item, showing that item's own specification, weight
                        // and price. For example, with 5 listed specifications, 0 or 5 checked
                        // gives order rows and 2 checked gives item rows.
                        if (rawGarlicPurchaseOrderDtoList.Count > 0)
                        {
                            if (isAllSpec)
                            {
                                foreach (RawGarlicPurchaseOrderDto rawGarlicPurchaseOrderDto in
                                    rawGarlicPurchaseOrderDtoList)
                                {
                                    PurchaseRawGarlicInfoVM purchaseRawGarlicInfoVM =
                                        new PurchaseRawGarlicInfoVM();
                                    purchaseRawGarlicInfoVM.OrderId = rawGarlicPurchaseOrderDto.Id;
                                    // OrderItemId -100 marks a summary row covering the whole
                                    // order. BtnOrderDelete_Click tests for exactly this value to
                                    // delete the whole order instead of offering a single item.
                                    // SpecificationId 100 and the name "全部" are fixed values for
                                    // such rows.
                                    purchaseRawGarlicInfoVM.OrderItemId = -100l;
                                    purchaseRawGarlicInfoVM.SpecificationId = 100l;
                                    purchaseRawGarlicInfoVM.SpecificationName = "全部";
                                    purchaseRawGarlicInfoVM.FarmerName = rawGarlicPurchaseOrderDto.FarmerName;
                                    purchaseRawGarlicInfoVM.FarmTypeId = rawGarlicPurchaseOrderDto.FarmTypeId;
                                    purchaseRawGarlicInfoVM.FarmTypeName = rawGarlicPurchaseOrderDto.FarmTypeName;
                                    purchaseRawGarlicInfoVM.PurchaseTime = rawGarlicPurchaseOrderDto.OrderTime;
                                    purchaseRawGarlicInfoVM.OrderNumber = rawGarlicPurchaseOrderDto.OrderNumber;
                                    // Tonnage of a summary row is the sum of TonNumber over all of
                                    // the order's items. Volume and money come straight from the
                                    // order's TotalVolume and TotalPrice.
                                    purchaseRawGarlicInfoVM.TonNumber = rawGarlicPurchaseOrderDto.RawGarlicPurchaseOrderItemList.Sum(dto => dto.TonNumber);
                                    purchaseRawGarlicInfoVM.ShipperName = rawGarlicPurchaseOrderDto.ShipperName;
                                    // The average unit price is total price divided by total
                                    // volume, rounded to 4 decimals; for example, 1000 / 300 gives
                                    // 3.3333. A zero volume is mapped to 0 instead of being
                                    // divided.
                                    if (rawGarlicPurchaseOrderDto.TotalVolume == 0)
                                    {
                                        purchaseRawGarlicInfoVM.UnitPrice = 0;
                                    }
                                    else
                                    {
                                        purchaseRawGarlicInfoVM.UnitPrice =
                                            Math.Round(
                                                rawGarlicPurchaseOrderDto.TotalPrice /
                                                rawGarlicPurchaseOrderDto.TotalVolume, 4);
                                    }
                                    purchaseRawGarlicInfoVM.Volume = rawGarlicPurchaseOrderDto.TotalVolume;
                                    purchaseRawGarlicInfoVM.Money = rawGarlicPurchaseOrderDto.TotalPrice;

                                    //添加到采购原始子项中
                                    purchaseRawGarlicVM.PurchaseRawGarlicInfoList.Add(purchaseRawGarlicInfoVM);
                                }
                            }
                            else
                            {
                                foreach (RawGarlicPurchaseOrderDto rawGarlicPurchaseOrderDto in
                                    rawGarlicPurchaseOrderDtoList)
                                {
                                    List<RawGarlicPurchaseOrderItemDto> rawGarlicPurchaseOrderItemDtoList =
                                        rawGarlicPurchaseOrderDto.RawGarlicPurchaseOrderItemList;
                                    // Each item becomes its own row. It takes the order's id,
                                    // farmer, type, time, number and shipper, and uses the item's
                                    // UnitPrice, NetVolume and Price as they are, with no
                                    // recalculation.
                                    foreach (RawGarlicPurchaseOrderItemDto rawGarlicPurchaseOrderItemDto in
                                        rawGarlicPurchaseOrderItemDtoList)
                                    {
                                        PurchaseRawGarlicInfoVM purchaseRawGarlicInfoVM =
                                            new PurchaseRawGarlicInfoVM();
                                        purchaseRawGarlicInfoVM.OrderId = rawGarlicPurchaseOrderDto.Id;
                                        purchaseRawGarlicInfoVM.OrderItemId = rawGarlicPurchaseOrderItemDto.Id;
                                        purchaseRawGarlicInfoVM.SpecificationId =
                                            rawGarlicPurchaseOrderItemDto.SpecificationId;
                                        purchaseRawGarlicInfoVM.SpecificationName =
                                            rawGarlicPurchaseOrderItemDto.SpecificationName;
                                        purchaseRawGarlicInfoVM.FarmerName = rawGarlicPurchaseOrderDto.FarmerName;
                                        purchaseRawGarlicInfoVM.FarmTypeId = rawGarlicPurchaseOrderDto.FarmTypeId;
                                        purchaseRawGarlicInfoVM.FarmTypeName =
                                            rawGarlicPurchaseOrderDto.FarmTypeName;
                                        purchaseRawGarlicInfoVM.PurchaseTime = rawGarlicPurchaseOrderDto.OrderTime;
                                        purchaseRawGarlicInfoVM.OrderNumber =
                                            rawGarlicPurchaseOrderDto.OrderNumber;
                                        purchaseRawGarlicInfoVM.TonNumber =
                                            rawGarlicPurchaseOrderItemDto.TonNumber;
                                        purchaseRawGarlicInfoVM.ShipperName = rawGarlicPurchaseOrderDto.ShipperName;
                                        purchaseRawGarlicInfoVM.UnitPrice =
                                            rawGarlicPurchaseOrderItemDto.UnitPrice;
                                        purchaseRawGarlicInfoVM.Volume =
                                            rawGarlicPurchaseOrderItemDto.NetVolume;
                                        purchaseRawGarlicInfoVM.Money = rawGarlicPurchaseOrderItemDto.Price;

                                        //添加到采购原始子项中
                                        purchaseRawGarlicVM.PurchaseRawGarlicInfoList.Add(purchaseRawGarlicInfoVM);
                                    }
                                }
                            }
                        }

                        //设置汇总信息
                        purchaseRawGarlicVM.ResultSumVomue = rawGarlicPurchaseOrderListRootDto.SumVolume;
                        // The totals are copied even when the page has no rows, so an empty result
                        // shows the server's totals and not those of the previous search.
                        // ResultSumCount is also what BtnExportExcel_Click uses to size its single
                        // request.
                        purchaseRawGarlicVM.ResultSumCount = rawGarlicPurchaseOrderListRootDto.SumOrderCount;
                        purchaseRawGarlicVM.ResultSumMomey = rawGarlicPurchaseOrderListRootDto.SumPrice;
                        purchaseRawGarlicVM.ResultSumTunnage = rawGarlicPurchaseOrderListRootDto.SumTunnage;
                        purchaseRawGarlicVM.ResultAvgPrice = rawGarlicPurchaseOrderListRootDto.SumAvgPrice;


                        // Bringing the first row into view puts the grid back at the top for the
                        // new result, so the previous scroll position cannot immediately trigger
                        // an append. canRefreshPage is set true again here. With no rows, the
                        // grid's scroll state is left alone.
                        if (this.DGPurchaserOrderList.Items.Count > 0)
                        {
                            this.canRefreshPage = true;
                            this.DGPurchaserOrderList.ScrollIntoView(this.DGPurchaserOrderList.Items[0]);
                        }
                    });
                }
                // The response goes to FromBaseDto whether or not ListPage was present.
                d.FromBaseDto(rawGarlicPurchaseOrderListRootDto);
            };
            staffer.Start();
        }

        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {

        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {

        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // reset defaults to false, so each call of OnNavigatedTo reloads page 1 with whatever
            // filters are still set on the view model.
            this.RefreshData();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {

        }

        /// <summary>
        /// 点击搜索按钮进行查询操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Searching keeps the filters as they are. It reruns RefreshData from page 1, which
            // also makes a pending scroll append drop its rows.
            this.RefreshData();
        }

        /// <summary>
        /// Reloads the farm type choices each time the drop-down opens. Types not yet listed are
        /// added by Id, and listed types the server no longer returns are removed, so existing
        /// FarmTypeVM objects and any check marks on them survive. Nothing changes when the call
        /// fails (Flag false) or returns no types.
        /// </summary>
        private void CLBoxFarmTypeList_OnDropDown(object sender, RoutedEventArgs e)
        {
            PurchaseRawGarlicVM purchaseRawGarlicVM = null;
            // A routed event handler runs on the UI thread, so this Invoke executes the lambda at
            // once and the view model is set before it is used. GetFarmTypes is then called
            // synchronously on that same thread.
            this.Dispatcher.Invoke(() =>
            {
                purchaseRawGarlicVM = this.DataContext as PurchaseRawGarlicVM;
            });
            ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
            RemoteCollection<FarmTypeDto> farmTypeDtoList = commonService.GetFarmTypes();
            if (farmTypeDtoList.Flag)
            {
                if (farmTypeDtoList.Count > 0)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        farmTypeDtoList.ForEach(m =>
                        {
                            long farmTyepId = m.Id;
                            if (!purchaseRawGarlicVM.FarmTypeVMList.Any(s => s.Id == farmTyepId))
                            {
                                FarmTypeVM farmTypeVm = new FarmTypeVM();
                                farmTypeVm.Id = m.Id;
                                farmTypeVm.Name = m.Name;
                                purchaseRawGarlicVM?.FarmTypeVMList.Add(farmTypeVm);
                            }
                        });
                        // The loop walks by index because it removes items while iterating, and
                        // i-- re-checks the slot the next element moved into. Example: for [A, B,
                        // C] with B missing, B is removed at i = 1, i drops to 0, the loop raises
                        // it back to 1, and C is checked there.
                        for (int i = 0; i < purchaseRawGarlicVM.FarmTypeVMList.Count; i++)
                        {
                            FarmTypeVM ftv = purchaseRawGarlicVM.FarmTypeVMList[i];
                            if (farmTypeDtoList.All(ftd => ftd.Id != ftv.Id))
                            {
                                purchaseRawGarlicVM.FarmTypeVMList.Remove(ftv);
                                i--;
                            }
                        }
                    });
                }
            }
        }

        private void CLBoxFarmTypeList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            PurchaseRawGarlicVM purchaseRawGarlicVM = this.DataContext as PurchaseRawGarlicVM;
            // The whole current selection is passed to SyncFarmType, not just the change carried
            // in e.
            purchaseRawGarlicVM.SyncFarmType(
                this.CLBoxFarmTypeList.SelectedItems.OfType<FarmTypeVM>().ToList());
        }

        private void CLBoxSpecList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            PurchaseRawGarlicVM purchaseRawGarlicVM = this.DataContext as PurchaseRawGarlicVM;
            // As with farm types, the full list of checked specifications is handed to
            // SyncSpecification on every change.
            purchaseRawGarlicVM.SyncSpecification(this.CLBoxSpecList.SelectedItems.OfType<SpecificationVM>().ToList());
        }

        private void CLBoxShipperList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            PurchaseRawGarlicVM purchaseRawGarlicVM = this.DataContext as PurchaseRawGarlicVM;
            // The full list of checked shippers is handed to SyncShipper on every change.
            purchaseRawGarlicVM.SyncShipper(this.CLBoxShipperList.SelectedItems.OfType<ShipperVM>().ToList());
        }

        /// <summary>
        /// 规格下拉框按下下拉菜单按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxSpecList_OnDropDown(object sender, RoutedEventArgs e)
        {
            // Uses the same add-then-prune refresh as the farm type drop-down, keyed on
            // SpecificationId and fed by GetCurrentRawGarlicSpec. SpecificationVMList.Count is
            // also what isAllSpec compares against, so pruning changes how many checked
            // specifications count as all of them.
            PurchaseRawGarlicVM purchaseNetGarlicVM = null;
            this.Dispatcher.Invoke(() =>
            {
                purchaseNetGarlicVM = this.DataContext as PurchaseRawGarlicVM;
            });
            ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
            RemoteCollection<SpecificationDto> specDtoList = commonService.GetCurrentRawGarlicSpec();
            if (specDtoList.Flag)
            {
                if (specDtoList.Count > 0)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        foreach (SpecificationDto specDto in specDtoList)
                        {
                            if (!purchaseNetGarlicVM.SpecificationVMList.Any(specVm => specVm.SpecificationId == specDto.SpecificationId))
                            {
                                SpecificationVM specificationVm = new SpecificationVM();
                                specificationVm.SpecificationId = specDto.SpecificationId;
                                specificationVm.SpecificationName = specDto.SpecificationName;
                                purchaseNetGarlicVM?.SpecificationVMList.Add(specificationVm);
                            }
                        }
                        // Specifications absent from the returned list are removed by index, with
                        // i-- keeping the loop on the slot that moved up, just as in the farm type
                        // loop.
                        for (int i = 0; i < purchaseNetGarlicVM.SpecificationVMList.Count; i++)
                        {
                            SpecificationVM specVM = purchaseNetGarlicVM.SpecificationVMList[i];
                            if (specDtoList.All(o => o.SpecificationId != specVM.SpecificationId))
                            {
                                purchaseNetGarlicVM.SpecificationVMList.Remove(specVM);
                                i--;
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// 收购商
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxShipperList_OnDropDown(object sender, RoutedEventArgs e)
        {
            PurchaseRawGarlicVM purchaseRawGarlicVM = null;
            this.Dispatcher.Invoke(() =>
            {
                purchaseRawGarlicVM = this.DataContext as PurchaseRawGarlicVM;
            });
            // Shippers come from the raw garlic service's GetOrderShipperAll, not from the common
            // service used by the other two drop-downs.
            IRawGarlicService rawGarlicService = ServiceFactory.GetSerivce<IRawGarlicService>();
            RemoteCollection<ShipperDto> shipperDtoList = rawGarlicService.GetOrderShipperAll();
            if (shipperDtoList.Flag)
            {
                if (shipperDtoList.Count > 0)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        foreach (ShipperDto shipperDto in shipperDtoList)
                        {
                            // A listed shipper counts as present only when both Id and Name match
                            // a returned entry. A shipper whose name changed on the server is
                            // therefore added as a new ShipperVM, and the old entry is removed by
                            // the loop below.
                            if (!purchaseRawGarlicVM.ShipperVMList.Any(o => o.Id == shipperDto.Id && o.ShipperName == shipperDto.Name))
                            {
                                ShipperVM shipperVM = new ShipperVM();
                                shipperVM.Id = shipperDto.Id;
                                shipperVM.ShipperName = shipperDto.Name;
                                purchaseRawGarlicVM?.ShipperVMList.Add(shipperVM);
                            }
                        }
                        for (int i = 0; i < purchaseRawGarlicVM.ShipperVMList.Count; i++)
                        {
                            ShipperVM shipperVm = purchaseRawGarlicVM.ShipperVMList[i];
                            // Pruning uses the same Id-and-name test, written as All(not
                            // matching). An entry survives only when some returned shipper matches
                            // it on both fields.
                            if (shipperDtoList.All(specDto => !(specDto.Id == shipperVm.Id && specDto.Name == shipperVm.ShipperName)))
                            {
                                purchaseRawGarlicVM.ShipperVMList.Remove(shipperVm);
                                i--;
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// 选中时间左侧按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LboxShortcutDate_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PurchaseRawGarlicVM purchaseRawGarlicVM = this.DataContext as PurchaseRawGarlicVM;
            // Only the first selected shortcut is used. Its Tag is converted to an int and
            // compared with TimeQuantum values. When nothing is selected, for instance after
            // RefreshShortDate finds no matching shortcut and deselects every item, the dates are
            // left untouched.
            if (LboxShortcutDate.SelectedItems != null && LboxShortcutDate.SelectedItems.Count > 0)
            {
                ListBoxItem listBoxItem = LboxShortcutDate.SelectedItems[0] as ListBoxItem;
                int tag = Convert.ToInt32(listBoxItem.Tag);

                DateTime today = DateTime.Now;
                switch (tag)
                {
                    case (int)TimeQuantum.Today:
                        // Each shortcut writes yyyy-MM-dd strings for both ends. The time of day
                        // is added later by GetSearchTime.
                        purchaseRawGarlicVM.StartDateTime = today.ToString("yyyy-MM-dd");
                        purchaseRawGarlicVM.EndDateTime = today.ToString("yyyy-MM-dd");

                        break;
                    case (int)TimeQuantum.Yesterday:
                        purchaseRawGarlicVM.StartDateTime = today.AddDays(-1).ToString("yyyy-MM-dd");
                        purchaseRawGarlicVM.EndDateTime = today.AddDays(-1).ToString("yyyy-MM-dd");
                        break;
                    case (int)TimeQuantum.ThisWeek:
                        {
                            // The week runs from Monday to Sunday. A Sunday goes back 6 days and
                            // any other day goes back DayOfWeek - 1 days; the end moves forward 7
                            // - DayOfWeek days, or 0 on a Sunday. Example: Wednesday (3) gives -2
                            // and +4, which is Monday to Sunday; Sunday gives -6 and 0.
                            int i = today.DayOfWeek == DayOfWeek.Sunday ? -6 : -((int)DateTime.Now.DayOfWeek - 1);
                            purchaseRawGarlicVM.StartDateTime = today.AddDays(i).ToString("yyyy-MM-dd");
                            purchaseRawGarlicVM.EndDateTime = today.AddDays(today.DayOfWeek == DayOfWeek.Sunday ? 0 : 7 - ((int)today.DayOfWeek)).ToString("yyyy-MM-dd");
                            break;
                        }
                    case (int)TimeQuantum.ThisMonth:
                        {
                            // The start is day 1 of this month, found by going back Day - 1 days;
                            // day 15, for example, goes back 14. For the end, AddMonths(1) clamps
                            // to the last valid day of next month: from the 31st before a 30-day
                            // month it lands on day 30. Going back Day - 1 then gives that month's
                            // 1st, and one more day back gives the last day of this month.
                            purchaseRawGarlicVM.StartDateTime = today.AddDays(-today.Day + 1).ToString("yyyy-MM-dd");
                            DateTime nextMonthFirstDay = DateTime.Now.AddMonths(1);
                            purchaseRawGarlicVM.EndDateTime = nextMonthFirstDay.AddDays(-nextMonthFirstDay.Day + 1).AddDays(-1).ToString("yyyy-MM-dd");
                            break;
                        }
                    // Any tag without a case here falls back to today for both ends, the same as
                    // Today.
                    default:
                        purchaseRawGarlicVM.StartDateTime = today.ToString("yyyy-MM-dd");
                        purchaseRawGarlicVM.EndDateTime = today.ToString("yyyy-MM-dd");
                        break;
                }
            }
        }

        /// <summary>
        /// 开始时间发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DPStartTime_OnSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Either date picker changing makes RefreshShortDate work out which shortcut, if any,
            // matches the new range.
            this.RefreshShortDate();
        }

        /// <summary>
        /// 结束时间发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DPEndTime_OnSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            this.RefreshShortDate();
        }

        /// <summary>
        /// 公共方法处理时间变换
        /// </summary>
        public void RefreshShortDate()
        {
            PurchaseRawGarlicVM purchaseRawGarlicVM = this.DataContext as PurchaseRawGarlicVM;
            string sTime = null;
            string eTime = null;
            // Builds the same whole-day bounds as GetSearchTime, except that they stay null rather
            // than empty when either date is missing. Both values then go to
            // TimeCheckUtils.CheckTimeQuantum, and its TimeQuantum result is matched against the
            // shortcut tags.
            if (!string.IsNullOrWhiteSpace(purchaseRawGarlicVM.StartDateTime) &&
                !string.IsNullOrWhiteSpace(purchaseRawGarlicVM.EndDateTime))
            {
                // DateTime.Parse uses the current culture and throws a FormatException on text it
                // cannot read.
                DateTime startDate = DateTime.Parse(purchaseRawGarlicVM.StartDateTime);
                DateTime endDate = DateTime.Parse(purchaseRawGarlicVM.EndDateTime);
                sTime = startDate.ToString("yyyy-MM-dd");
                eTime = endDate.ToString("yyyy-MM-dd");
            }
            if (!string.IsNullOrWhiteSpace(sTime))
                sTime = sTime + " 00:00:00";
            if (!string.IsNullOrWhiteSpace(eTime))
                eTime = eTime + " 23:59:59";
            TimeQuantum timeQuantum = TimeCheckUtils.CheckTimeQuantum(sTime, eTime);
            int startDateTag = (int)timeQuantum;
            // Only the item whose Tag equals the returned quantum is selected, and all others are
            // cleared; with no match, the shortcut list ends with nothing selected. Changing
            // IsSelected can raise LboxShortcutDate_OnSelectionChanged, which rewrites both dates
            // from that shortcut.
            foreach (ListBoxItem lbi in this.LboxShortcutDate.Items)
            {
                int tag = Convert.ToInt32(lbi.Tag);
                if (tag == startDateTag)
                {
                    lbi.IsSelected = true;
                }
                else
                {
                    lbi.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// 点击修改按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOrderModify_Click(object sender, RoutedEventArgs e)
        {
            Button btnModify = (sender as Button);
            // The button is disabled while the edit dialog is open, so a second click cannot open
            // another one. OkClick and CancelClick both re-enable it, but only OkClick reloads the
            // grid from page 1.
            btnModify.IsEnabled = false;
            PurchaseRawGarlicInfoVM purchaseRawGarlicInfoVM = btnModify.DataContext as PurchaseRawGarlicInfoVM;
            // The dialog is given the row's OrderId, so a summary row and an item row of the same
            // order open the same order.
            PurchaseRawGarlicOrderDialog purchaseRawGarlicOrderDialog = new PurchaseRawGarlicOrderDialog(purchaseRawGarlicInfoVM.OrderId);
            purchaseRawGarlicOrderDialog.OkClick += (o) =>
            {
                btnModify.IsEnabled = true;
                this.RefreshData();
            };
            purchaseRawGarlicOrderDialog.CancelClick += (o) =>
            {
                btnModify.IsEnabled = true;
            };
            SyteriaDialogHost.Show(null, purchaseRawGarlicOrderDialog);
        }

        /// <summary>
        /// 删除采购原始单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOrderDelete_Click(object sender, RoutedEventArgs e)
        {
            PurchaseRawGarlicInfoVM purchaseRawGarlicInfoVM = (sender as Button).DataContext as PurchaseRawGarlicInfoVM;
            // A summary row, marked by OrderItemId -100, only offers deleting the whole order
            // after a confirmation. An item row opens RawGarlicDeleteOrderDialog instead, where
            // OkItemClick deletes that one item by OrderItemId and OkAllClick deletes the whole
            // order by OrderId.
            if (purchaseRawGarlicInfoVM.OrderItemId == -100l)
            {
                ConfirmBox confirmBox = new ConfirmBox("你在确定要删除吗");
                confirmBox.OkClick += (src, args) =>
                {
                    // Each delete runs through its own Staffer, which gets the service result
                    // through FromBaseDto. OnSuccess reloads page 1, so both the rows and the
                    // totals reflect the deletion.
                    Staffer staffer = new Staffer(this);
                    staffer.OnSuccess += (control, o) =>
                    {
                        this.RefreshData();
                    };
                    staffer.DoExecute += (o, d) =>
                    {
                        IRawGarlicService rawGarlicService = ServiceFactory.GetSerivce<IRawGarlicService>();
                        BaseDto baseDto = rawGarlicService.RemovePurchaserOrder(purchaseRawGarlicInfoVM.OrderId);
                        d.FromBaseDto(baseDto);
                    };
                    staffer.Start();
                };
                SyteriaDialogHost.Show(null, confirmBox);
            }
            else
            {
                RawGarlicDeleteOrderDialog rawGarlicDeleteOrderDialog = new RawGarlicDeleteOrderDialog();
                rawGarlicDeleteOrderDialog.OkItemClick += (src, args) =>
                {
                    // Deletes only this row's item, identified by OrderItemId, and reloads the
                    // grid from page 1 on success.
                    Staffer staffer = new Staffer(this);
                    staffer.OnSuccess += (control, o) =>
                    {
                        this.RefreshData();
                    };
                    staffer.DoExecute += (o, d) =>
                    {
                        IRawGarlicService rawGarlicService = ServiceFactory.GetSerivce<IRawGarlicService>();
                        BaseDto baseDto = rawGarlicService.RemovePurchaseOrderItem(purchaseRawGarlicInfoVM.OrderItemId);
                        d.FromBaseDto(baseDto);
                    };
                    staffer.Start();
                };
                rawGarlicDeleteOrderDialog.OkAllClick += (src, args) =>
                {
                    // Removes the entire order the row belongs to, the same call the summary-row
                    // branch makes.
                    Staffer staffer = new Staffer(this);
                    staffer.OnSuccess += (control, o) =>
                    {
                        this.RefreshData();
                    };
                    staffer.DoExecute += (o, d) =>
                    {
                        IRawGarlicService rawGarlicService = ServiceFactory.GetSerivce<IRawGarlicService>();
                        BaseDto baseDto = rawGarlicService.RemovePurchaserOrder(purchaseRawGarlicInfoVM.OrderId);
                        d.FromBaseDto(baseDto);
                    };
                    staffer.Start();
                };
                SyteriaDialogHost.Show(null, rawGarlicDeleteOrderDialog);
            }
        }


        /// <summary>
        /// 点击按钮关闭标签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnTagClose_Click(object sender, RoutedEventArgs e)
        {
            PurchaseRawGarlicVM purchaseRawGarlicVM = this.DataContext as PurchaseRawGarlicVM;

            // The clicked tag is taken from the close button's DataContext. Its Code is converted
            // to a long and looked up among the checked items of the list that matches its
            // TagType.
            SearchTagVM purchaseRawGarlicSearchTagVm = (sender as Button).DataContext as SearchTagVM;
            if (purchaseRawGarlicSearchTagVm != null)
            {
                if (purchaseRawGarlicSearchTagVm.TagType == SearchTagType.FarmType)
                {
                    List<FarmTypeVM> farmTypeVmList = this.CLBoxFarmTypeList.SelectedItems.OfType<FarmTypeVM>().ToList();
                    // Convert.ToInt64 below throws a FormatException if Code is not a whole
                    // number.
                    if (purchaseRawGarlicVM.SearchTagList != null && farmTypeVmList != null)
                    {
                        long farmTypeId = Convert.ToInt64(purchaseRawGarlicSearchTagVm.Code);
                        FarmTypeVM removeFarmTypeVm = farmTypeVmList.FirstOrDefault(ftv => ftv.Id == farmTypeId);
                        // The tag is removed only while its farm type is still checked. The item
                        // is unchecked first and then the tag is dropped from SearchTagList; if no
                        // checked item matches, both stay as they are.
                        if (removeFarmTypeVm != null)
                        {
                            this.CLBoxFarmTypeList.SelectedItems.Remove(removeFarmTypeVm);
                            purchaseRawGarlicVM.SearchTagList.Remove(purchaseRawGarlicSearchTagVm);
                        }
                    }
                }
                else if (purchaseRawGarlicSearchTagVm.TagType == SearchTagType.Spec)
                {
                    // Specification tags are matched on SpecificationId, not Id.
                    List<SpecificationVM> specificationVmList = this.CLBoxSpecList.SelectedItems.OfType<SpecificationVM>().ToList();
                    if (purchaseRawGarlicVM.SearchTagList != null && specificationVmList != null)
                    {
                        long specId = Convert.ToInt64(purchaseRawGarlicSearchTagVm.Code);
                        SpecificationVM removeSpecificationVm = specificationVmList.FirstOrDefault(sv => sv.SpecificationId == specId);
                        if (removeSpecificationVm != null)
                        {
                            this.CLBoxSpecList.SelectedItems.Remove(removeSpecificationVm);
                            purchaseRawGarlicVM.SearchTagList.Remove(purchaseRawGarlicSearchTagVm);
                        }
                    }
                }
                else if (purchaseRawGarlicSearchTagVm.TagType == SearchTagType.Shipper)
                {
                    // Shipper tags are matched on Id alone here, even though the drop-down refresh
                    // matches shippers on both Id and name.
                    List<ShipperVM> shipperVM = this.CLBoxShipperList.SelectedItems.OfType<ShipperVM>().ToList();
                    if (purchaseRawGarlicVM.SearchTagList != null && shipperVM != null)
                    {
                        long shiperId = Convert.ToInt64(purchaseRawGarlicSearchTagVm.Code);
                        ShipperVM removeShipperVm = shipperVM.FirstOrDefault(shipper => shipper.Id == shiperId);
                        if (removeShipperVm != null)
                        {
                            this.CLBoxShipperList.SelectedItems.Remove(removeShipperVm);
                            purchaseRawGarlicVM.SearchTagList.Remove(purchaseRawGarlicSearchTagVm);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 点击重置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnReset_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Clears the filters without reloading. The grid keeps its rows until the next search.
            ReSet();
        }

        /// <summary>
        /// 重置搜索条件
        /// </summary>
        public void ReSet()
        {
            PurchaseRawGarlicVM purchaseRawGarlicVM = this.DataContext as PurchaseRawGarlicVM;
            // Selecting the Today shortcut raises LboxShortcutDate_OnSelectionChanged when it was
            // not already selected, and that handler sets both dates to today. The loop stops at
            // the first item tagged Today.
            foreach (ListBoxItem lbi in this.LboxShortcutDate.Items)
            {
                int tag = Convert.ToInt32(lbi.Tag);
                if (tag == (int)TimeQuantum.Today)
                {
                    lbi.IsSelected = true;
                    break;
                }
            }
            // PageIndex and the loaded rows are not touched here. Only the farmer name, the tags
            // and the three check lists are reset.
            purchaseRawGarlicVM.FarmerName = string.Empty;
            purchaseRawGarlicVM.SearchTagList.Clear();
            //清空选中项
            if (this.CLBoxShipperList.SelectedItems != null && this.CLBoxShipperList.SelectedItems.Count > 0)
                this.CLBoxShipperList.SelectedItems.Clear();
            // Each check list is cleared only when it has something selected.
            if (this.CLBoxFarmTypeList.SelectedItems != null && this.CLBoxFarmTypeList.SelectedItems.Count > 0)
                this.CLBoxFarmTypeList.SelectedItems.Clear();
            if (this.CLBoxSpecList.SelectedItems != null && this.CLBoxSpecList.SelectedItems.Count > 0)
                this.CLBoxSpecList.SelectedItems.Clear();
        }

        /// <summary>
        /// 输出到Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExportExcel_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // The file is chosen first. Date checks and the query only run after the user
            // confirms, and cancelling leaves everything untouched. FileMode.Create further down
            // overwrites an existing file with the same name.
            saveFileDialog.Filter = "files(*.xls)|*.xls";
            saveFileDialog.FileName = "RawGralicPurchaser.xls";
            bool? b = saveFileDialog.ShowDialog();
            if (b == true)
            {
                PurchaseRawGarlicVM purchaseRawGarlicVM = this.DataContext as PurchaseRawGarlicVM;
                //搜索时间
                if (string.IsNullOrWhiteSpace(purchaseRawGarlicVM.StartDateTime) && !string.IsNullOrWhiteSpace(purchaseRawGarlicVM.EndDateTime) || !string.IsNullOrWhiteSpace(purchaseRawGarlicVM.StartDateTime) && string.IsNullOrWhiteSpace(purchaseRawGarlicVM.EndDateTime))
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }
                // The date checks and tag joins repeat those in RefreshData, so an export follows
                // the same filters as the grid and refuses the same date ranges.
                Dictionary<string, string> searchTimeDictionary = this.GetSearchTime();
                string sTime = searchTimeDictionary["sTime"];
                string eTime = searchTimeDictionary["eTime"];

                //时间范围判断
                if (!string.IsNullOrWhiteSpace(sTime) && !string.IsNullOrWhiteSpace(eTime))
                {
                    int compareResult = DateTime.Compare(DateTime.Parse(sTime), DateTime.Parse(eTime));
                    if (compareResult > 0)
                    {
                        SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                        return;
                    }
                }

                // The farmer name goes to the service as typed, with no trimming.
                string farmName = purchaseRawGarlicVM.FarmerName;
                string farmTypeIds = string.Empty;
                string specificationIds = string.Empty;
                string shipperIds = string.Empty;
                string shipperNames = string.Empty;

                //农户类型
                List<string> farmTypeIdList = purchaseRawGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.Code).ToList();
                if (farmTypeIdList != null && farmTypeIdList.Count > 0)
                {
                    farmTypeIds = string.Join(",", farmTypeIdList);
                }

                //规格集合
                List<string> specificationIdList = purchaseRawGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.Spec).Select(st => st.Code).ToList();
                if (specificationIdList != null && specificationIdList.Count > 0)
                {
                    specificationIds = string.Join(",", specificationIdList);
                }
                //收购商
                List<string> shipperIdList = purchaseRawGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).Select(st => st.Code).ToList();
                if (shipperIdList != null && shipperIdList.Count > 0)
                {
                    shipperIds = string.Join(",", shipperIdList);
                }

                Staffer staffer = new Staffer(this);
                staffer.DoExecute += (o, d) =>
                {
                    IRawGarlicService rawGarlicService = ServiceFactory.GetSerivce<IRawGarlicService>();
                    // All rows are requested at once as page 1, with a page size of ResultSumCount
                    // + 1000; for example, 250 matching orders from the last search ask for up to
                    // 1250. The count comes from the last RefreshData, so up to 1000 orders added
                    // since then still fit in the single page.
                    ListPageDto<RawGarlicPurchaseOrderDto> result = rawGarlicService.GetPurchaseOrderPage(sTime, eTime, farmName, farmTypeIds, specificationIds, shipperIds, shipperNames, 1, purchaseRawGarlicVM.ResultSumCount + 1000);

                    // Rows and the workbook are built only when a result came back with Flag set.
                    // Otherwise nothing is written, and the response goes straight to FromBaseDto.
                    if (result != null && result.Flag)
                    {
                        List<RawGarlicPurchaseOrderDto> rawGarlicPurchaseOrderDtoList =
                        result.Data;
                        List<PurchaseRawGarlicInfoVM> purchaseRawGarlicInfoVMList = new List<PurchaseRawGarlicInfoVM>();
                        // The rows are built inside Dispatcher.Invoke because isAllSpec reads
                        // CLBoxSpecList, a control. They go into a local list, so the grid is not
                        // changed. The mapping is the one RefreshData uses.
                        this.Dispatcher.Invoke(() =>
                        {
                            //判断是全部查询还是点击某项规格查询
                            bool isAllSpec = CLBoxSpecList.SelectedItems.Count == 0 ||
                                             CLBoxSpecList.SelectedItems.Count == purchaseRawGarlicVM.SpecificationVMList.Count;
                            if (rawGarlicPurchaseOrderDtoList.Count > 0)
                            {
                                if (isAllSpec)
                                {
                                    foreach (RawGarlicPurchaseOrderDto rawGarlicPurchaseOrderDto in
                                        rawGarlicPurchaseOrderDtoList)
                                    {
                                        PurchaseRawGarlicInfoVM purchaseRawGarlicInfoVM =
                                            new PurchaseRawGarlicInfoVM();
                                        purchaseRawGarlicInfoVM.OrderId = rawGarlicPurchaseOrderDto.Id;
                                        purchaseRawGarlicInfoVM.OrderItemId = -100l;
                                        purchaseRawGarlicInfoVM.SpecificationId = 100l;
                                        purchaseRawGarlicInfoVM.SpecificationName = "全部";
                                        purchaseRawGarlicInfoVM.FarmerName = rawGarlicPurchaseOrderDto.FarmerName;
                                        purchaseRawGarlicInfoVM.FarmTypeId = rawGarlicPurchaseOrderDto.FarmTypeId;
                                        purchaseRawGarlicInfoVM.FarmTypeName = rawGarlicPurchaseOrderDto.FarmTypeName;
                                        purchaseRawGarlicInfoVM.PurchaseTime = rawGarlicPurchaseOrderDto.OrderTime;
                                        purchaseRawGarlicInfoVM.OrderNumber = rawGarlicPurchaseOrderDto.OrderNumber;
                                        purchaseRawGarlicInfoVM.TonNumber = rawGarlicPurchaseOrderDto.RawGarlicPurchaseOrderItemList.Sum(dto => dto.TonNumber);
                                        purchaseRawGarlicInfoVM.ShipperName = rawGarlicPurchaseOrderDto.ShipperName;
                                        if (rawGarlicPurchaseOrderDto.TotalVolume == 0)
                                        {
                                            purchaseRawGarlicInfoVM.UnitPrice = 0;
                                        }
                                        else
                                        {
                                            purchaseRawGarlicInfoVM.UnitPrice =
                                                Math.Round(
                                                    rawGarlicPurchaseOrderDto.TotalPrice /
                                                    rawGarlicPurchaseOrderDto.TotalVolume, 4);
                                        }
                                        purchaseRawGarlicInfoVM.Volume = rawGarlicPurchaseOrderDto.TotalVolume;
                                        purchaseRawGarlicInfoVM.Money = rawGarlicPurchaseOrderDto.TotalPrice;
                                        // AddTime is filled only for the export, where it feeds
                                        // the tenth column.
                                        purchaseRawGarlicInfoVM.AddTime = rawGarlicPurchaseOrderDto.AddTime;

                                        //添加到采购原始子项中
                                        purchaseRawGarlicInfoVMList.Add(purchaseRawGarlicInfoVM);
                                    }
                                }
                                else
                                {
                                    foreach (RawGarlicPurchaseOrderDto rawGarlicPurchaseOrderDto in
                                        rawGarlicPurchaseOrderDtoList)
                                    {
                                        List<RawGarlicPurchaseOrderItemDto> rawGarlicPurchaseOrderItemDtoList =
                                            rawGarlicPurchaseOrderDto.RawGarlicPurchaseOrderItemList;
                                        foreach (RawGarlicPurchaseOrderItemDto rawGarlicPurchaseOrderItemDto in
                                            rawGarlicPurchaseOrderItemDtoList)
                                        {
                                            PurchaseRawGarlicInfoVM purchaseRawGarlicInfoVM =
                                                new PurchaseRawGarlicInfoVM();
                                            purchaseRawGarlicInfoVM.OrderId = rawGarlicPurchaseOrderDto.Id;
                                            purchaseRawGarlicInfoVM.OrderItemId = rawGarlicPurchaseOrderItemDto.Id;
                                            purchaseRawGarlicInfoVM.SpecificationId =
                                                rawGarlicPurchaseOrderItemDto.SpecificationId;
                                            purchaseRawGarlicInfoVM.SpecificationName =
                                                rawGarlicPurchaseOrderItemDto.SpecificationName;
                                            purchaseRawGarlicInfoVM.FarmerName =
                                                rawGarlicPurchaseOrderDto.FarmerName;
                                            purchaseRawGarlicInfoVM.FarmTypeId =
                                                rawGarlicPurchaseOrderDto.FarmTypeId;
                                            purchaseRawGarlicInfoVM.FarmTypeName =
                                                rawGarlicPurchaseOrderDto.FarmTypeName;
                                            purchaseRawGarlicInfoVM.PurchaseTime =
                                                rawGarlicPurchaseOrderDto.OrderTime;
                                            purchaseRawGarlicInfoVM.OrderNumber =
                                                rawGarlicPurchaseOrderDto.OrderNumber;
                                            purchaseRawGarlicInfoVM.TonNumber =
                                                rawGarlicPurchaseOrderItemDto.TonNumber;
                                            purchaseRawGarlicInfoVM.ShipperName =
                                                rawGarlicPurchaseOrderDto.ShipperName;
                                            purchaseRawGarlicInfoVM.UnitPrice =
                                                rawGarlicPurchaseOrderItemDto.UnitPrice;
                                            purchaseRawGarlicInfoVM.Volume =
                                                rawGarlicPurchaseOrderItemDto.NetVolume;
                                            purchaseRawGarlicInfoVM.Money = rawGarlicPurchaseOrderItemDto.Price;
                                            purchaseRawGarlicInfoVM.AddTime = rawGarlicPurchaseOrderDto.AddTime;

                                            //添加到采购原始子项中
                                            purchaseRawGarlicInfoVMList.Add(purchaseRawGarlicInfoVM);
                                        }
                                    }
                                }
                            }
                        });

                        //创建Excel表格
                        HSSFWorkbook hssfWorkbook = new HSSFWorkbook();
                        // Row 0 holds a fixed header of ten columns, and the data rows follow in
                        // the same column order.
                        ISheet iSheet = hssfWorkbook.CreateSheet("收购单");
                        IRow headerRow = iSheet.CreateRow(0);
                        headerRow.CreateCell(0).SetCellValue("姓名");
                        headerRow.CreateCell(1).SetCellValue("时间");
                        headerRow.CreateCell(2).SetCellValue("类型");
                        headerRow.CreateCell(3).SetCellValue("规格");
                        headerRow.CreateCell(4).SetCellValue("单价");
                        headerRow.CreateCell(5).SetCellValue("重量");
                        headerRow.CreateCell(6).SetCellValue("吨数");
                        headerRow.CreateCell(7).SetCellValue("金额");
                        headerRow.CreateCell(8).SetCellValue("收购商");
                        headerRow.CreateCell(9).SetCellValue("创建时间");
                        int indexHefA = 1;
                        foreach (PurchaseRawGarlicInfoVM rawGarlicInfoVM in purchaseRawGarlicInfoVMList)
                        {
                            // indexHefA starts at 1 and is post-incremented, so the first data row
                            // sits right under the header and each later row takes the next index.
                            IRow rawGarlicInfoRow = iSheet.CreateRow(indexHefA++);
                            rawGarlicInfoRow.CreateCell(0, CellType.String).SetCellValue(rawGarlicInfoVM.FarmerName);
                            rawGarlicInfoRow.CreateCell(1, CellType.String).SetCellValue(rawGarlicInfoVM.PurchaseTime);
                            rawGarlicInfoRow.CreateCell(2, CellType.String).SetCellValue(rawGarlicInfoVM.FarmTypeName);
                            rawGarlicInfoRow.CreateCell(3, CellType.String).SetCellValue(rawGarlicInfoVM.SpecificationName);
                            rawGarlicInfoRow.CreateCell(4, CellType.String).SetCellValue(rawGarlicInfoVM.UnitPrice);
                            rawGarlicInfoRow.CreateCell(5, CellType.String).SetCellValue(rawGarlicInfoVM.Volume);
                            rawGarlicInfoRow.CreateCell(6, CellType.String).SetCellValue(rawGarlicInfoVM.TonNumber);
                            rawGarlicInfoRow.CreateCell(7, CellType.String).SetCellValue(rawGarlicInfoVM.Money);
                            rawGarlicInfoRow.CreateCell(8, CellType.String).SetCellValue(rawGarlicInfoVM.ShipperName);
                            rawGarlicInfoRow.CreateCell(9, CellType.String).SetCellValue(rawGarlicInfoVM.AddTime);
                        }
                        try
                        {
                            // FileMode.Create makes a new file or truncates an existing one before
                            // the workbook is written into it.
                            FileStream fileStream = new FileStream(saveFileDialog.FileName, System.IO.FileMode.Create);
                            hssfWorkbook.Write(fileStream);
                            fileStream.Close();
                        }
                        catch (Exception)
                        {
                            // A failed write, such as when the file is open in another program,
                            // turns the result into Code 500 with a message, so the failure
                            // reaches FromBaseDto instead of being lost. The finally block closes
                            // the workbook whether or not the write succeeded.
                            result.Code = 500;
                            result.Mistake = "文件不存或文件被占用，请检测之后在试";
                        }
                        finally
                        {
                            hssfWorkbook.Close();
                        }
                    }
                    d.FromBaseDto(result);
                };
                staffer.Start();
            }
        }

        /// <summary>
        /// 监听采购原始列表滚动条变化，用来刷新数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DGPurchaserOrderList_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
            // Only vertical movement counts. Reaching the bottom means VerticalOffset equals
            // ScrollableHeight, so content shorter than the view never scrolls and never appends.
            // canRefreshPage is cleared before RefreshPageData runs, so further scroll events at
            // the bottom do not start another request until a full page arrives or RefreshData
            // runs.
            if (e.VerticalChange != 0)
            {
                double currentScrollViewerPagIndex = e.VerticalOffset;
                double maxScrollViewerPageIndex = scrollViewer.ScrollableHeight;
                if (currentScrollViewerPagIndex == maxScrollViewerPageIndex)
                {
                    if (this.canRefreshPage)
                    {
                        this.canRefreshPage = false;
                        this.RefreshPageData();
                    }

                }
            }
        }

        /// <summary>
        /// 刷新采购原始
        /// </summary>
        public void RefreshPageData()
        {
            // Repeats RefreshData's date checks and filter building, then fetches the next page
            // and appends it to the grid instead of replacing the rows. The summary totals are not
            // updated here.
            PurchaseRawGarlicVM purchaseRawGarlicVM = this.DataContext as PurchaseRawGarlicVM;
            //搜索时间
            if (string.IsNullOrWhiteSpace(purchaseRawGarlicVM.StartDateTime) && !string.IsNullOrWhiteSpace(purchaseRawGarlicVM.EndDateTime) || !string.IsNullOrWhiteSpace(purchaseRawGarlicVM.StartDateTime) && string.IsNullOrWhiteSpace(purchaseRawGarlicVM.EndDateTime))
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }
            Dictionary<string, string> searchTimeDictionary = this.GetSearchTime();
            string sTime = searchTimeDictionary["sTime"];
            string eTime = searchTimeDictionary["eTime"];

            //时间范围判断
            if (!string.IsNullOrWhiteSpace(sTime) && !string.IsNullOrWhiteSpace(eTime))
            {
                int compareResult = DateTime.Compare(DateTime.Parse(sTime), DateTime.Parse(eTime));
                if (compareResult > 0)
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }
            }

            //标签
            string farmName = purchaseRawGarlicVM.FarmerName;
            string farmTypeIds = string.Empty;
            string specificationIds = string.Empty;
            string shipperIds = string.Empty;
            string shipperNames = string.Empty;

            //农户类型
            List<string> farmTypeIdList = purchaseRawGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.Code).ToList();
            if (farmTypeIdList != null && farmTypeIdList.Count > 0)
            {
                farmTypeIds = string.Join(",", farmTypeIdList);
            }

            //规格集合
            List<string> specificationIdList = purchaseRawGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.Spec).Select(st => st.Code).ToList();
            if (specificationIdList != null && specificationIdList.Count > 0)
            {
                specificationIds = string.Join(",", specificationIdList);
            }

            //收购商
            List<string> shipperIdList = purchaseRawGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).Select(st => st.Code).ToList();
            if (shipperIdList != null && shipperIdList.Count > 0)
            {
                shipperIds = string.Join(",", shipperIdList);
            }

            // PageIndex is raised before the request, for example from 1 to 2 on the first append.
            // It stays raised even when the response is dropped or empty.
            int pageIndex = ++purchaseRawGarlicVM.PageIndex;
            // The searchVersion at the time of this call is kept. If RefreshData runs before the
            // response is applied, it changes searchVersion, and the check inside
            // Dispatcher.Invoke then drops these rows.
            int version = searchVersion;
            // A plain Thread runs the request so the UI stays responsive. Unlike the Staffer path,
            // no FromBaseDto is called; a null response appends nothing and leaves scroll loading
            // off until the next RefreshData.
            Thread thread = new Thread(() =>
            {
                IRawGarlicService rawGarlicService = ServiceFactory.GetSerivce<IRawGarlicService>();
                ListPageDto<RawGarlicPurchaseOrderDto> listPageDto = rawGarlicService.GetPurchaseOrderPage(sTime, eTime, farmName, farmTypeIds, specificationIds, shipperIds, shipperNames, pageIndex, size);

                if (listPageDto != null)
                {
                    // Data may be null, which the check inside Dispatcher.Invoke allows for before
                    // iterating.
                    List<RawGarlicPurchaseOrderDto> rawGarlicPurchaseOrderDtoList = listPageDto.Data;

                    this.Dispatcher.Invoke(() =>
                    {
                        // The check runs on the UI thread, the same thread where RefreshData
                        // changes searchVersion, so it compares against the latest search value.
                        if (version != searchVersion) return;
                        bool isAllSpec = CLBoxSpecList.SelectedItems.Count == 0 ||
                                         CLBoxSpecList.SelectedItems.Count == purchaseRawGarlicVM.SpecificationVMList.Count;
                        // Rows are added to the existing list without clearing it. The choice
                        // between summary rows and item rows follows the current specification
                        // selection, using the same mapping as RefreshData.
                        if (rawGarlicPurchaseOrderDtoList != null && rawGarlicPurchaseOrderDtoList.Count > 0)
                        {
                            if (isAllSpec)
                            {
                                foreach (RawGarlicPurchaseOrderDto rawGarlicPurchaseOrderDto in
                                    rawGarlicPurchaseOrderDtoList)
                                {
                                    PurchaseRawGarlicInfoVM purchaseRawGarlicInfoVM =
                                        new PurchaseRawGarlicInfoVM();
                                    purchaseRawGarlicInfoVM.OrderId = rawGarlicPurchaseOrderDto.Id;
                                    purchaseRawGarlicInfoVM.OrderItemId = -100l;
                                    purchaseRawGarlicInfoVM.SpecificationId = 100l;
                                    purchaseRawGarlicInfoVM.SpecificationName = "全部";
                                    purchaseRawGarlicInfoVM.FarmerName = rawGarlicPurchaseOrderDto.FarmerName;
                                    purchaseRawGarlicInfoVM.FarmTypeId = rawGarlicPurchaseOrderDto.FarmTypeId;
                                    purchaseRawGarlicInfoVM.FarmTypeName = rawGarlicPurchaseOrderDto.FarmTypeName;
                                    purchaseRawGarlicInfoVM.PurchaseTime = rawGarlicPurchaseOrderDto.OrderTime;
                                    purchaseRawGarlicInfoVM.OrderNumber = rawGarlicPurchaseOrderDto.OrderNumber;
                                    purchaseRawGarlicInfoVM.TonNumber = rawGarlicPurchaseOrderDto.RawGarlicPurchaseOrderItemList.Sum(dto => dto.TonNumber);
                                    purchaseRawGarlicInfoVM.ShipperName = rawGarlicPurchaseOrderDto.ShipperName;
                                    if (rawGarlicPurchaseOrderDto.TotalVolume == 0)
                                    {
                                        purchaseRawGarlicInfoVM.UnitPrice = 0;
                                    }
                                    else
                                    {
                                        purchaseRawGarlicInfoVM.UnitPrice =
                                            Math.Round(
                                                rawGarlicPurchaseOrderDto.TotalPrice /
                                                rawGarlicPurchaseOrderDto.TotalVolume, 4);
                                    }
                                    purchaseRawGarlicInfoVM.Volume = rawGarlicPurchaseOrderDto.TotalVolume;
                                    purchaseRawGarlicInfoVM.Money = rawGarlicPurchaseOrderDto.TotalPrice;

                                    //添加到采购原始子项中
                                    purchaseRawGarlicVM.PurchaseRawGarlicInfoList.Add(purchaseRawGarlicInfoVM);
                                }

                            }
                            else
                            {
                                // Each item of each order becomes a separate appended row, so an
                                // order with three items adds three rows.
                                foreach (RawGarlicPurchaseOrderDto rawGarlicPurchaseOrderDto in
                                    rawGarlicPurchaseOrderDtoList)
                                {
                                    List<RawGarlicPurchaseOrderItemDto> rawGarlicPurchaseOrderItemDtoList =
                                        rawGarlicPurchaseOrderDto.RawGarlicPurchaseOrderItemList;
                                    foreach (RawGarlicPurchaseOrderItemDto rawGarlicPurchaseOrderItemDto in
                                        rawGarlicPurchaseOrderItemDtoList)
                                    {
                                        PurchaseRawGarlicInfoVM purchaseRawGarlicInfoVM =
                                            new PurchaseRawGarlicInfoVM();
                                        purchaseRawGarlicInfoVM.OrderId = rawGarlicPurchaseOrderDto.Id;
                                        purchaseRawGarlicInfoVM.OrderItemId = rawGarlicPurchaseOrderItemDto.Id;
                                        purchaseRawGarlicInfoVM.SpecificationId =
                                            rawGarlicPurchaseOrderItemDto.SpecificationId;
                                        purchaseRawGarlicInfoVM.SpecificationName =
                                            rawGarlicPurchaseOrderItemDto.SpecificationName;
                                        purchaseRawGarlicInfoVM.FarmerName =
                                            rawGarlicPurchaseOrderDto.FarmerName;
                                        purchaseRawGarlicInfoVM.FarmTypeId =
                                            rawGarlicPurchaseOrderDto.FarmTypeId;
                                        purchaseRawGarlicInfoVM.FarmTypeName =
                                            rawGarlicPurchaseOrderDto.FarmTypeName;
                                        purchaseRawGarlicInfoVM.PurchaseTime =
                                            rawGarlicPurchaseOrderDto.OrderTime;
                                        purchaseRawGarlicInfoVM.OrderNumber =
                                            rawGarlicPurchaseOrderDto.OrderNumber;
                                        purchaseRawGarlicInfoVM.TonNumber =
                                            rawGarlicPurchaseOrderItemDto.TonNumber;
                                        purchaseRawGarlicInfoVM.ShipperName =
                                            rawGarlicPurchaseOrderDto.ShipperName;
                                        purchaseRawGarlicInfoVM.UnitPrice =
                                            rawGarlicPurchaseOrderItemDto.UnitPrice;
                                        purchaseRawGarlicInfoVM.Volume =
                                            rawGarlicPurchaseOrderItemDto.NetVolume;
                                        purchaseRawGarlicInfoVM.Money = rawGarlicPurchaseOrderItemDto.Price;

                                        //添加到采购原始子项中
                                        purchaseRawGarlicVM.PurchaseRawGarlicInfoList.Add(purchaseRawGarlicInfoVM);
                                    }
                                }

                            }
                        }

                        //满一页时允许继续滚动加载
                        if (listPageDto.Flag && rawGarlicPurchaseOrderDtoList != null && rawGarlicPurchaseOrderDtoList.Count >= size)
                        {
                            // With size 30, a page of 30 orders turns loading back on. A page of
                            // 12 means the last page was reached, and canRefreshPage stays false
                            // until RefreshData runs; a failed call (Flag false) also leaves it
                            // off.
                            this.canRefreshPage = true;
                        }
                    });
                }
            });
            thread.Start();
        }

        /// <summary>
        /// 根据条件查找搜索时间
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetSearchTime()
        {
            PurchaseRawGarlicVM purchaseRawGarlicVM = this.DataContext as PurchaseRawGarlicVM;
            string sTime = string.Empty;
            string eTime = string.Empty;
            // Both dates must be non-blank, otherwise both bounds stay empty. Each date is parsed
            // and reformatted as yyyy-MM-dd, which drops any time of day, so a start value with an
            // afternoon time still begins at 00:00:00 below.
            if (!string.IsNullOrWhiteSpace(purchaseRawGarlicVM.StartDateTime) &&
                !string.IsNullOrWhiteSpace(purchaseRawGarlicVM.EndDateTime))
            {
                DateTime startDate = DateTime.Parse(purchaseRawGarlicVM.StartDateTime);
                DateTime endDate = DateTime.Parse(purchaseRawGarlicVM.EndDateTime);
                sTime = startDate.ToString("yyyy-MM-dd");
                eTime = endDate.ToString("yyyy-MM-dd");
            }
            // The start is widened to the first second of its day and the end to the last whole
            // second of its day, so a one-day range covers that full day.
            if (!string.IsNullOrWhiteSpace(sTime))
                sTime = sTime + " 00:00:00";
            if (!string.IsNullOrWhiteSpace(eTime))
                eTime = eTime + " 23:59:59";
            // Callers read the keys sTime and eTime. Empty strings mean no date filter and skip
            // the range check in the callers.
            return new Dictionary<string, string> { { "sTime", sTime }, { "eTime", eTime } };
        }
    }
}
