/*
 * Searches sale orders through INetGarlicService and shows them in DGSaleOrderList, filtered by a
 * day range, a buyer name and search tags for farm type, specification, per-piece weight and
 * shipper. Checklist dropdowns fetch their options from the server each time they open and merge
 * them into collections of the SaleNetGarlicVM held as DataContext. RefreshData replaces the grid
 * with page 1, and scrolling to the bottom makes RefreshPageData append the next page. The
 * searchVersion field lets a new search discard stale pages, and canRefreshPage gates
 * scroll-triggered loads. Row buttons edit or delete orders and then refresh, and export writes
 * one oversized page to an .xls file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Syteria.Biz;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Service;
using Syteria.Biz.Utils;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Pages.Members;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Syteria.Pages.Purchase.NetGarlic
{
    /// <summary>
    /// SaleNetGarlicPage.xaml 的交互逻辑
    /// </summary>
    public partial class SaleNetGarlicPage : UserControl, IPage
    {
        #region Constructs

        public SaleNetGarlicPage()
        {
            InitializeComponent();
        }

        #endregion

        #region CheckMemberDialog
        /// <summary>
        /// Member-product dialog used by BtnOrderModify_Click. It is created on the first check
        /// that needs it, with the MainWindow hosting this page, and then reused; its product list
        /// is cleared and refilled on each use.
        /// </summary>
        private CheckMemberDialog checkMemberDialog;

        #endregion

        #region #农产品种类-CLBoxNetGarlicList
        /// <summary>
        /// 下拉列表加载农产品类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxFarmTypeList_OnDropDown(object sender, RoutedEventArgs e)
        {

            // Keeps FarmTypeVMList in step with the server's farm types when the dropdown opens.
            // Dispatcher.Invoke runs the delegate on the dispatcher thread and blocks until it
            // finishes, so saleNetGarlicVm is set before the service call below, which runs
            // outside any Invoke.
            SaleNetGarlicVM saleNetGarlicVm = null;

            Dispatcher.Invoke(() =>
            {
                saleNetGarlicVm = DataContext as SaleNetGarlicVM;
            });


            ICommonService service = ServiceFactory.GetSerivce<ICommonService>();
            RemoteCollection<FarmTypeDto> farmTypeDtoList = service.GetFarmTypes();
            // The merge runs only on a successful, non-empty reply. A failed call or an empty list
            // leaves the current options, and any checked ones, untouched.
            if (farmTypeDtoList.Flag && farmTypeDtoList.Count > 0)
            {
                Dispatcher.Invoke(() =>
                {
                    // The first pass adds each server type whose Id is not already present.
                    // Opening the dropdown again therefore adds no duplicates, and existing
                    // FarmTypeVM objects, which the checklist may have checked, are kept rather
                    // than replaced.
                    foreach (FarmTypeDto dto in farmTypeDtoList)
                    {
                        long id = dto.Id;
                        if (!saleNetGarlicVm.FarmTypeVMList.Any(s => s.Id == id))
                        {
                            FarmTypeVM o = new FarmTypeVM();
                            o.Id = dto.Id;
                            o.Name = dto.Name;
                            saleNetGarlicVm?.FarmTypeVMList.Add(o);
                        }
                    }

                    // The second pass drops local types the server no longer returns. Remove
                    // shifts later items down one index, so --i makes the next iteration
                    // re-examine the same index. Example: local Ids 1,2,3 and server Ids 2,3,4
                    // give 1,2,3,4 after the first pass. At i = 0, Id 1 is removed and i goes to
                    // -1 and back to 0. Id 2 is then checked and kept, and the list ends as 2,3,4.
                    for (var i = 0; i < saleNetGarlicVm.FarmTypeVMList.Count; i++)
                    {
                        FarmTypeVM ftv = saleNetGarlicVm.FarmTypeVMList[i];
                        if (!farmTypeDtoList.Any(ftd => ftd.Id == ftv.Id))
                        {
                            saleNetGarlicVm.FarmTypeVMList.Remove(ftv);
                            --i;
                        }
                    }

                   
                });
            }
        }


        /// <summary>
        /// 农产品类型改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxFarmTypeList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            // Passes the checklist's full current selection, not just the change carried in e, to
            // SyncFarmType, so the view model receives the whole set on every toggle.
            SaleNetGarlicVM saleNetGarlicVm = DataContext as SaleNetGarlicVM;
            List<FarmTypeVM> farmTypeVmList = CLBoxFarmTypeList.SelectedItems.OfType<FarmTypeVM>().ToList();
            saleNetGarlicVm.SyncFarmType(farmTypeVmList);

        }

        #endregion

        #region #规格种类-CLBoxSpecList

        /// <summary>
        /// 下拉列表加载规格类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxSpecList_OnDropDown(object sender, RoutedEventArgs e)
        {
            // Same fetch-and-merge as the farm type dropdown, keyed on SpecificationId, with
            // GetCurrentNetGarlicSpec as the source. The DataContext read through
            // Dispatcher.Invoke completes before the service call.
            SaleNetGarlicVM saleNetGarlicVm = null;

            Dispatcher.Invoke(() =>
            {
                saleNetGarlicVm = DataContext as SaleNetGarlicVM;
            });



            ICommonService service = ServiceFactory.GetSerivce<ICommonService>();
            RemoteCollection<SpecificationDto> specDtoList = service.GetCurrentNetGarlicSpec();
            // An empty or failed reply leaves SpecificationVMList as it is, so the isSelectedAll
            // test in the search code keeps comparing against the last list received.
            if (specDtoList.Flag && specDtoList.Count > 0)
            {
                Dispatcher.Invoke(() =>
                {
                    foreach (SpecificationDto specDto in specDtoList)
                    {
                        // 只添加本地没有的
                        if (!saleNetGarlicVm.SpecificationVMList.Any(specVm => specVm.SpecificationId == specDto.SpecificationId))
                        {
                            SpecificationVM o = new SpecificationVM();
                            o.SpecificationId = specDto.SpecificationId;
                            o.SpecificationName = specDto.SpecificationName;
                            saleNetGarlicVm?.SpecificationVMList.Add(o);
                        }
                    }

                    // 最后再进行检测 如果已经删除 则本地一起做移除
                    for (int i = 0; i < saleNetGarlicVm.SpecificationVMList.Count; i++)
                    {
                        // The --i after Remove keeps the loop on the index that now holds the next
                        // item. Without it, the item that follows each removed one would go
                        // unchecked.
                        SpecificationVM specVM = saleNetGarlicVm.SpecificationVMList[i];
                        if (!specDtoList.Any(o => o.SpecificationId == specVM.SpecificationId))
                        {
                            saleNetGarlicVm.SpecificationVMList.Remove(specVM);
                            --i;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 规格类型改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxSpecList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            // Hands the whole checked set to SyncSpecification. Together with the per-piece weight
            // selection, this checklist's selection count also decides whether search results show
            // one row per order or one per item.
            SaleNetGarlicVM saleNetGarlicVm = DataContext as SaleNetGarlicVM;

            List<SpecificationVM> specificationVmList = CLBoxSpecList.SelectedItems.OfType<SpecificationVM>().ToList();
            saleNetGarlicVm.SyncSpecification(specificationVmList);

        }

        #endregion

        #region #物流方-CLBoxShipperList

        /// <summary>
        /// 下拉列表加载物流方
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxShipperList_OnDropDown(object sender, RoutedEventArgs e)
        {

            // Fetch-and-merge for shipper options. GetOrderShipperAll is called with null as its
            // only argument, and the list changes only when the reply succeeds and holds at least
            // one shipper.
            SaleNetGarlicVM saleNetGarlicVm = null;

            Dispatcher.Invoke(() =>
            {
                saleNetGarlicVm = DataContext as SaleNetGarlicVM;
            });


            INetGarlicService service = ServiceFactory.GetSerivce<INetGarlicService>();
            RemoteCollection<ShipperDto> shipperDtoList = service.GetOrderShipperAll(null);
            if (shipperDtoList.Flag && shipperDtoList.Count > 0)
            {
                Dispatcher.Invoke(() =>
                {
                    foreach (ShipperDto shipperDto in shipperDtoList)
                    {
                        // Identity here is Id plus name, not Id alone, so a shipper whose name
                        // changed on the server counts as a new option.
                        if (!saleNetGarlicVm.ShipperVMList.Any(o => o.Id == shipperDto.Id && o.ShipperName == shipperDto.Name))
                        {
                            ShipperVM v = new ShipperVM();
                            v.Id = shipperDto.Id;
                            v.ShipperName = shipperDto.Name;
                            saleNetGarlicVm?.ShipperVMList.Add(v);
                        }
                    }

                    // Example of the two passes on a renamed shipper: local (5, old name) and
                    // server (5, new name) first give both entries. The removal pass then drops
                    // (5, old name) because no server entry matches both fields, leaving only the
                    // new one.
                    for (int i = 0; i < saleNetGarlicVm.ShipperVMList.Count; i++)
                    {
                        ShipperVM shipperVm = saleNetGarlicVm.ShipperVMList[i];
                        if (!shipperDtoList.Any(specDto => specDto.Id == shipperVm.Id && shipperVm.ShipperName == specDto.Name))
                        {
                            saleNetGarlicVm.ShipperVMList.Remove(shipperVm);
                            --i;
                        }
                    }
                });
            }
        }


        /// <summary>
        /// 物流方改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxShipperList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            // Forwards the complete checked set of shippers to SyncShipper on every change.
            SaleNetGarlicVM saleNetGarlicVm = DataContext as SaleNetGarlicVM;
            List<ShipperVM> shipperVmList = CLBoxShipperList.SelectedItems.OfType<ShipperVM>().ToList();
            saleNetGarlicVm.SyncShipper(shipperVmList);

        }

        #endregion

        #region #搜索
        /// <summary>
        /// 搜索按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Re-runs the search from page 1 with the current filters; tags and dates are not
            // reset here.
            RefreshData();
        }




        /// <summary>
        /// Runs a fresh search and replaces the grid contents with page 1. With reset set, Reset
        /// first clears tags, checklist selections and buyer name, and re-selects the Today
        /// shortcut. Callers include the search button, OnNavigatedTo and the success paths of edit
        /// and delete, so after each of these the list starts again from the first page.
        /// </summary>
        public void RefreshData(bool reset = false)
        {

            // 是否重置数据
            if (reset)
            {
                Reset();
            }

            SaleNetGarlicVM saleNetGarlicVm = DataContext as SaleNetGarlicVM;

            // PageIndex returns to 1 so the next scroll-triggered load asks for page 2.
            // Incrementing searchVersion marks any page request that RefreshPageData started
            // earlier as stale; its dispatcher callback compares the version it captured and
            // returns without touching the list.
            saleNetGarlicVm.PageIndex = 1;
            searchVersion++;

            // Re-opens scroll paging for the new result set, since RefreshPageData may have left
            // it closed after a short last page.
            canRefreshPage = true;

            #region 参数检测

            // 时间
            if ((string.IsNullOrWhiteSpace(saleNetGarlicVm.StartDateTime) && !string.IsNullOrWhiteSpace(saleNetGarlicVm.EndDateTime)) || (!string.IsNullOrWhiteSpace(saleNetGarlicVm.StartDateTime) && string.IsNullOrWhiteSpace(saleNetGarlicVm.EndDateTime)))
            {
                // A range needs both ends or neither. Exactly one filled date is rejected before
                // any request, while two empty dates search with no time limit, because
                // GetSearchTime then returns empty strings.
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }

            // 时间检测s
            Dictionary<string, string> dicDateTime = GetSearchTime();
            // GetSearchTime widens the picked days to whole days: start D and end E become "D
            // 00:00:00" and "E 23:59:59", so orders from any time on the end day are included.
            string sTime = dicDateTime["sTime"];
            string eTime = dicDateTime["eTime"];
            if (!string.IsNullOrWhiteSpace(sTime) && !string.IsNullOrWhiteSpace(eTime))
            {
                // DateTime.Compare is positive only when start is later than end. A single-day
                // range passes, because start is 00:00:00 and end is 23:59:59 of the same day.
                if (DateTime.Compare(DateTime.Parse(sTime), DateTime.Parse(eTime)) > 0)
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }
            }

            #endregion

            #region 构造参数
            // 参数构造
            string buyerIds = string.Empty;
            // Each filter is sent as a comma-separated string of tag codes, or as an empty string
            // when no tag of that type is present.
            string farmTypeIds = string.Empty;
            string specificationIds = string.Empty;
            string singleVolumes = string.Empty;
            string shipperIds = string.Empty;
            string shipperNames = string.Empty;

            // The buyer text filter comes from the free-text BuyerName field. buyerIds is filled
            // only when Buyer tags exist in SearchTagList.
            string buyerName = saleNetGarlicVm.BuyerName;

            // 买家
            List<string> buyerList = saleNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.Buyer).Select(st => st.Code).ToList();
            if (buyerList != null && buyerList.Count > 0)
            {
                // string.Join gives, for example, "3,7" for two tags with codes 3 and 7, while a
                // single tag yields just its code with no comma.
                buyerIds = string.Join(",", buyerList);
            }

            // 农产品类型
            List<string> farmTypeList = saleNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.Code).ToList();
            if (farmTypeList != null && farmTypeList.Count > 0)
            {
                farmTypeIds = string.Join(",", farmTypeList);
            }

            // 规格
            List<string> specList = saleNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.Spec).Select(st => st.Code).ToList();
            if (specList != null && specList.Count > 0)
            {
                specificationIds = string.Join(",", specList);
            }

            // 单件重量
            List<string> singleVolumeList = saleNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume).Select(st => st.Code).ToList();
            if (singleVolumeList != null && singleVolumeList.Count > 0)
            {
                singleVolumes = string.Join(",", singleVolumeList);
            }

            // 物流方
            List<string> shipperList = saleNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper)
                .Select(st => st.Code).ToList();
            if (shipperList != null && shipperList.Count > 0)
            {
                shipperIds = string.Join(",", shipperList);
            }

            #endregion

            // The page number is copied into a local before the closure is built, so the request
            // uses the value set above.
            int pageIndex = saleNetGarlicVm.PageIndex;
            // The service work goes into the DoExecute handler of a Staffer bound to this page. UI
            // changes inside it still go through Dispatcher.Invoke, and d.FromBaseDto passes the
            // reply's status on to the Staffer.
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {


                INetGarlicService service = ServiceFactory.GetSerivce<INetGarlicService>();
                // Requests page 1 with 30 orders per page. The reply carries the page in ListPage
                // plus totals for the whole filtered set, and those totals fill the summary fields
                // below.
                NetGarlicSaleOrderListRootDto remoteDto = service.GetSaleOrder(sTime, eTime, buyerIds, buyerName, farmTypeIds, specificationIds, singleVolumes, shipperIds, shipperNames, pageIndex, 30);
                ListPageDto<NetGarlicSaleOrderDto> listPageDto = remoteDto.ListPage;
                if (listPageDto != null)
                {
                    List<NetGarlicSaleOrderDto> saleOrderListInfoDtoList = listPageDto.Data;
                    Dispatcher.Invoke(() =>
                    {
                        // The grid is cleared only once a reply with a page arrives; if ListPage
                        // is null, the previous rows and totals stay on screen.
                        saleNetGarlicVm.SaleNetGarlicInfoList.Clear();

                        // Rows are per order when the specification selection is empty or complete
                        // and the per-piece weight selection is also empty or complete; otherwise
                        // they are per item. Example: checking 2 of 5 specifications makes this
                        // false, so each order adds one row per item. With none checked in both
                        // lists it is true, and each order is one row.
                        bool isSelectedAll = (CLBoxSpecList.SelectedItems.Count == 0 || CLBoxSpecList.SelectedItems.Count == saleNetGarlicVm.SpecificationVMList.Count) && (CLBoxSingleVolumeList.SelectedItems.Count == 0 || CLBoxSingleVolumeList.SelectedItems.Count == saleNetGarlicVm.SingleVolumeVMList.Count);

                        if (saleOrderListInfoDtoList.Count > 0)
                        {
                            // 如果规格为全部或者单件重量全部
                            if (isSelectedAll)
                            {
                                foreach (NetGarlicSaleOrderDto dto in saleOrderListInfoDtoList)
                                {
                                    SaleNetGarlicInfoVM vm = new SaleNetGarlicInfoVM();
                                    vm.OrderId = dto.Id;
                                    // -100 in OrderItemId and SpecificationId marks a whole-order
                                    // row. BtnOrderDelete_Click tests OrderItemId for this value
                                    // to delete the entire order rather than a single item.
                                    vm.OrderItemId = -100;
                                    vm.SpecificationId = -100;
                                    vm.SpecificationName = "全部";
                                    vm.BuyerName = dto.BuyerName;
                                    vm.FarmTypeId = dto.FarmTypeId;
                                    vm.FarmTypeName = dto.FarmTypeName;
                                    vm.SaleTime = dto.OrderTime;
                                    vm.OrderNumber = dto.OrderNumber;
                                    vm.UnitVolume = "全部";
                                    vm.ShipperName = dto.ShipperName;
                                    // The whole-order unit price is total price over total volume,
                                    // rounded to 4 decimals; for example, 1000 over 300 gives
                                    // 3.3333. Per-item rows use the item's own UnitPrice instead.
                                    vm.UnitPrice = Math.Round(dto.TotalPrice / dto.TotalVolume, 4);
                                    vm.Volume = dto.TotalVolume;
                                    vm.ShipperName = dto.ShipperName;
                                    vm.Money = dto.TotalPrice;
                                    saleNetGarlicVm.SaleNetGarlicInfoList.Add(vm);
                                }
                            }
                            else
                            {
                                // Item mode flattens orders. An order with three items adds three
                                // rows that share OrderId, buyer, type, time and shipper, but each
                                // row carries its own item Id, specification, piece weight, unit
                                // price, volume and price.
                                foreach (NetGarlicSaleOrderDto dto in saleOrderListInfoDtoList)
                                {
                                    List<NetGarlicSaleOrderItemDto> itemDtoList = dto.NetGarlicSaleOrderItemList;
                                    foreach (NetGarlicSaleOrderItemDto itemDto in itemDtoList)
                                    {
                                        SaleNetGarlicInfoVM vm = new SaleNetGarlicInfoVM();
                                        vm.OrderId = dto.Id;
                                        vm.OrderItemId = itemDto.Id;
                                        vm.SpecificationId = itemDto.SpecificationId;
                                        vm.SpecificationName = itemDto.SpecificationName;
                                        vm.BuyerName = dto.BuyerName;
                                        vm.FarmTypeId = dto.FarmTypeId;
                                        vm.FarmTypeName = dto.FarmTypeName;
                                        vm.SaleTime = dto.OrderTime;
                                        vm.OrderNumber = dto.OrderNumber;
                                        vm.UnitVolume = Convert.ToString(itemDto.SingleVolume);
                                        vm.ShipperName = dto.ShipperName;
                                        vm.UnitPrice = itemDto.UnitPrice;
                                        vm.Volume = itemDto.Volume;
                                        vm.ShipperName = dto.ShipperName;
                                        vm.Money = itemDto.Price;
                                        saleNetGarlicVm.SaleNetGarlicInfoList.Add(vm);
                                    }
                                }

                            }
                        }

                        // Summary figures come straight from the reply and are not recomputed from
                        // the rows, so they cover all matching orders, not only the 30 shown.
                        saleNetGarlicVm.ResultSumVomue = remoteDto.SumVolume;
                        saleNetGarlicVm.ResultSumCount = remoteDto.SumOrderCount;
                        saleNetGarlicVm.ResultSumMomey = remoteDto.SumPrice;
                        saleNetGarlicVm.ResultSumTunnage = remoteDto.SumTunnage;
                        saleNetGarlicVm.ResultAvgPrice = remoteDto.SumAvgPrice;

                        // Jumps the view back to the first row so a new search starts at the top.
                        // canRefreshPage is set again here once rows exist.
                        if (DGSaleOrderList.Items.Count > 0)
                        {
                            canRefreshPage = true;
                            DGSaleOrderList.ScrollIntoView(DGSaleOrderList.Items[0]);
                        }
                    });

                }

                // Runs after the UI update whether or not ListPage was present, reporting the
                // reply's flag and message to the Staffer.
                d.FromBaseDto(remoteDto);
            };

            staffer.Start();


        }
        #endregion

        #region #轻标签关闭
        /// <summary>
        /// 轻标签按钮删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnTagClose_Click(object sender, RoutedEventArgs e)
        {
            // Removes one search tag when its close button is clicked, by unchecking the matching
            // item in the related checklist and then deleting the tag. The tag comes from the
            // button's DataContext; a button without a SearchTagVM does nothing.
            SaleNetGarlicVM saleNetGarlicVm = DataContext as SaleNetGarlicVM;

            Button btn = sender as Button;
            SearchTagVM vm = btn.DataContext as SearchTagVM;
            // 农产品类型
            if (vm != null)
            {
                if (vm.TagType == SearchTagType.FarmType)
                {
                    List<FarmTypeVM> farmTypeVmList = CLBoxFarmTypeList.SelectedItems.OfType<FarmTypeVM>().ToList();

                    if (saleNetGarlicVm.SearchTagList != null && farmTypeVmList != null)
                    {
                        // Tag codes hold the item's numeric Id as text, parsed with
                        // Convert.ToInt64 to compare with FarmTypeVM.Id.
                        long id = Convert.ToInt64(vm.Code);
                        FarmTypeVM ftv = farmTypeVmList.FirstOrDefault(ftvm => ftvm.Id == id);
                        if (ftv != null)
                        {
                            // The tag is removed only if its item is still checked. When no
                            // checked item matches, both the selection and the tag list stay
                            // unchanged.
                            CLBoxFarmTypeList.SelectedItems.Remove(ftv);
                            saleNetGarlicVm.SearchTagList.Remove(vm);
                        }
                    }
                }
                // 规格
                else if (vm.TagType == SearchTagType.Spec)
                {
                    List<SpecificationVM> specVmList = CLBoxSpecList.SelectedItems.OfType<SpecificationVM>().ToList();

                    if (saleNetGarlicVm.SearchTagList != null && specVmList != null)
                    {
                        long specId = Convert.ToInt64(vm.Code);
                        SpecificationVM sv = specVmList.FirstOrDefault(specVm => specVm.SpecificationId == specId);
                        if (sv != null)
                        {
                            CLBoxSpecList.SelectedItems.Remove(sv);
                            saleNetGarlicVm.SearchTagList.Remove(vm);
                        }
                    }
                }
                // 物流方
                else if (vm.TagType == SearchTagType.Shipper)
                {
                    // Shipper tags are matched on Id only, unlike the dropdown merge, which also
                    // compares names.
                    List<ShipperVM> farmTypeVmList = CLBoxShipperList.SelectedItems.OfType<ShipperVM>().ToList();

                    if (saleNetGarlicVm.SearchTagList != null && farmTypeVmList != null)
                    {
                        long id = Convert.ToInt64(vm.Code);
                        ShipperVM ftv = farmTypeVmList.FirstOrDefault(shipper => shipper.Id == id);
                        if (ftv != null)
                        {
                            CLBoxShipperList.SelectedItems.Remove(ftv);
                            saleNetGarlicVm.SearchTagList.Remove(vm);
                        }
                    }
                }
                // 单件重量
                else if (vm.TagType == SearchTagType.SignleVolume)
                {
                    List<SingleVolumeVM> singleVolumeVmList = CLBoxSingleVolumeList.SelectedItems.OfType<SingleVolumeVM>().ToList();

                    if (saleNetGarlicVm.SearchTagList != null && singleVolumeVmList != null)
                    {
                        long id = Convert.ToInt64(vm.Code);
                        SingleVolumeVM ftv = singleVolumeVmList.FirstOrDefault(sv => sv.Id == id);
                        if (ftv != null)
                        {
                            CLBoxSingleVolumeList.SelectedItems.Remove(ftv);
                            saleNetGarlicVm.SearchTagList.Remove(vm);
                        }
                    }
                }
                // 买家
                else if (vm.TagType == SearchTagType.Buyer)
                {
                }
            }

        }

        #endregion

        #region #买家列表

        /// <summary>
        /// 下拉列表加载买家
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxBuyerList_OnDropDown(object sender, RoutedEventArgs e)
        {

            // Fetch-and-merge for buyer options, keyed on Id alone. As with the farm type,
            // specification and shipper dropdowns, an empty or failed reply leaves BuyerVMList
            // unchanged.
            SaleNetGarlicVM saleNetGarlicVm = null;

            Dispatcher.Invoke(() =>
            {
                saleNetGarlicVm = DataContext as SaleNetGarlicVM;
            });

            INetGarlicService service = ServiceFactory.GetSerivce<INetGarlicService>();
            RemoteCollection<BuyerSimpleDto> buyerDtoList = service.GetBuyerAll();
            if (buyerDtoList.Flag && buyerDtoList.Count > 0)
            {
                Dispatcher.Invoke(() =>
                {
                    foreach (BuyerSimpleDto buyerDto in buyerDtoList)
                    {
                        if (!saleNetGarlicVm.BuyerVMList.Any(o => o.Id == buyerDto.Id))
                        {
                            BuyerVM v = new BuyerVM();
                            v.Id = buyerDto.Id;
                            v.Name = buyerDto.Name;
                            saleNetGarlicVm?.BuyerVMList.Add(v);
                        }
                    }

                    // Removal pass with --i, so the item moved into the vacated index is still
                    // checked.
                    for (int i = 0; i < saleNetGarlicVm.BuyerVMList.Count; i++)
                    {
                        BuyerVM buyerVm = saleNetGarlicVm.BuyerVMList[i];
                        if (!buyerDtoList.Any(t => t.Id == buyerVm.Id))
                        {
                            saleNetGarlicVm.BuyerVMList.Remove(buyerVm);
                            --i;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 买家改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxBuyerList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            SaleNetGarlicVM saleNetGarlicVm = DataContext as SaleNetGarlicVM;
        }

        #endregion

        #region #修改订单

        // 修改买货单弹窗
        bool openTicketed = false;

        /// <summary>
        /// Opens the order editor for the clicked row, but only after a member check made on a new
        /// thread. openTicketed blocks further clicks while the check runs. It is set back to false
        /// as soon as Check returns, before any dialog is shown.
        /// </summary>
        private void BtnOrderModify_Click(object sender, RoutedEventArgs e)
        {
            if (openTicketed == false)
            {
                openTicketed = true;

                // 会员验证
                Thread openThread = new Thread(() =>
                {
                    // The membership call runs on openThread rather than the UI thread, so
                    // everything after it that touches controls goes through Dispatcher.Invoke.
                    IMemberCenterService service = ServiceFactory.GetSerivce<IMemberCenterService>();
                    var ret = service.Check();

                    openTicketed = false;

                    // When the check itself fails (Flag false), the click has no visible effect
                    // beyond releasing the openTicketed guard.
                    if (ret.Flag)
                    {
                        Dispatcher.Invoke(() =>
                        {
                            var opened = ret.Opened;
                            // When Opened equals 1, the member-product dialog is shown and the
                            // order editor is not opened for this click.
                            if (opened == 1)
                            {
                                // The dialog is built once, with the MainWindow hosting this page,
                                // and kept in checkMemberDialog for later clicks.
                                if (checkMemberDialog == null)
                                {
                                    var mainWindow = Window.GetWindow(this) as MainWindow;

                                    checkMemberDialog = new CheckMemberDialog(mainWindow);
                                }

                                var vm = checkMemberDialog.DataContext as CheckMemberVM;
                                // Old products are cleared before refilling so repeated checks do
                                // not stack entries. When the reply has products, the first one
                                // becomes the preselected choice.
                                vm.MemberProductList.Clear();
                                List<SysMemberProductDto> memberProductList = ret.SysMemberProductList;
                                if (memberProductList != null && memberProductList.Count > 0)
                                {
                                    foreach (var item in memberProductList)
                                    {
                                        var memberProductVM = new MemberProductVM();
                                        memberProductVM.Id = item.Id;
                                        memberProductVM.MemberProductName = item.ShortName;
                                        memberProductVM.Remark = item.Remark;
                                        memberProductVM.Recommended = item.Recommended;
                                        memberProductVM.SalePrice = item.SalePrice;
                                        memberProductVM.SavePrice = item.SavePrice;
                                        vm.MemberProductList.Add(memberProductVM);
                                    }
                                    vm.SelectedMemberProductId = vm.MemberProductList.First().Id;
                                }

                                SyteriaDialogHost.Show(null, checkMemberDialog);
                                return;
                            }
                            else
                            {
                                // The edit button is disabled while its dialog is open and
                                // re-enabled by either OK or Cancel, so the same row cannot open a
                                // second editor.
                                var clickBtn = sender as Button;
                                clickBtn.IsEnabled = false;
                                var vm = clickBtn.DataContext as SaleNetGarlicInfoVM;
                                // The editor receives only the OrderId, so even a per-item row
                                // opens the whole order.
                                SaleNetGarlicOrderDialog saleNetGarlicOrderDialog = new SaleNetGarlicOrderDialog(vm.OrderId);
                                // After OK, the page reloads through RefreshData, which returns to
                                // page 1 and refreshes the totals.
                                saleNetGarlicOrderDialog.OkClick += o =>
                                {
                                    clickBtn.IsEnabled = true;
                                    
                                    RefreshData();
                                };
                                saleNetGarlicOrderDialog.CancelClick += o =>
                                {
                                    clickBtn.IsEnabled = true;
                                };

                                SyteriaDialogHost.Show(null, saleNetGarlicOrderDialog);

                            }

                        });
                    }

                });

                openThread.Start();
            }


        }

        #endregion

        #region 删除订单

        /// <summary>
        /// 点击删除按钮 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOrderDelete_Click(object sender, RoutedEventArgs e)
        {

            // Deletes either a whole order or one item, depending on the row's OrderItemId. A
            // whole-order row (-100) asks for confirmation and removes the order; an item row
            // shows a dialog offering both choices.
            SaleNetGarlicInfoVM vm = (sender as Button).DataContext as SaleNetGarlicInfoVM;
            if (vm.OrderItemId == -100)
            {
                ConfirmBox confirmBox = new ConfirmBox("你在确定要删除吗");
                confirmBox.OkClick += (src, args) =>
                {
                    // On success the list reloads from page 1. The removal itself happens in
                    // DoExecute, through RemoveSaleOrder with the row's OrderId.
                    Staffer subStaffer = new Staffer(this);
                    subStaffer.OnSuccess += (control, o) =>
                    {
                        RefreshData();
                    };

                    subStaffer.DoExecute += (o, d) =>
                    {
                        INetGarlicService service = ServiceFactory.GetSerivce<INetGarlicService>();
                        BaseDto baseDto = service.RemoveSaleOrder(vm.OrderId);
                        d.FromBaseDto(baseDto);
                    };
                    subStaffer.Start();
                };

                SyteriaDialogHost.Show(null, confirmBox);
            }
            else
            {

                // Item rows get NetGarlicDeleteOrderDialog, whose two events map to two service
                // calls: OkItemClick removes just this OrderItemId, and OkAllClick removes the
                // whole OrderId.
                NetGarlicDeleteOrderDialog netGarlicDeleteOrderDialog = new NetGarlicDeleteOrderDialog();
                netGarlicDeleteOrderDialog.OkItemClick += (src, args) =>
                {
                    Staffer subStaffer = new Staffer(this);
                    subStaffer.OnSuccess += (control, o) =>
                    {
                        RefreshData();
                    };


                    subStaffer.DoExecute += (o, d) =>
                    {
                        INetGarlicService service = ServiceFactory.GetSerivce<INetGarlicService>();
                        BaseDto baseDto = service.RemoveSaleOrderItem(vm.OrderItemId);
                        d.FromBaseDto(baseDto);
                    };
                    subStaffer.Start();


                };

                // Same whole-order removal as the confirm branch above, reached from an item row.
                netGarlicDeleteOrderDialog.OkAllClick += (src, args) =>
                {
                    Staffer subStaffer = new Staffer(this);
                    subStaffer.OnSuccess += (control, o) =>
                    {
                        RefreshData();

                    };


                    subStaffer.DoExecute += (o, d) =>
                    {
                        INetGarlicService service = ServiceFactory.GetSerivce<INetGarlicService>();
                        BaseDto baseDto = service.RemoveSaleOrder(vm.OrderId);
                        d.FromBaseDto(baseDto);
                    };
                    subStaffer.Start();

                };

                SyteriaDialogHost.Show(null, netGarlicDeleteOrderDialog);
            }
        }

        #endregion

        #region #单件重量-CLBoxSingleVolumeList

        /// <summary>
        /// 下拉列表加载单件重量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxSingleVolumeList_OnDropDown(object sender, RoutedEventArgs e)
        {
            // Loads the per-piece weight options found within the chosen date range. Unlike the
            // other dropdowns, the merge runs on any successful reply, so an empty list for the
            // range clears every option.
            SaleNetGarlicVM saleNetGarlicVm = null;
            string sTime = string.Empty;
            string eTime = string.Empty;


            // The date range is read and widened to whole days inside Dispatcher.Invoke. sTime and
            // eTime stay empty when either date is blank, which requests an open range.
            Dispatcher.Invoke(() =>
            {
                saleNetGarlicVm = DataContext as SaleNetGarlicVM;
                // 时间段
                if (!string.IsNullOrWhiteSpace(saleNetGarlicVm.StartDateTime) &&
                    !string.IsNullOrWhiteSpace(saleNetGarlicVm.EndDateTime))
                {
                    DateTime sTimeDateTime = DateTime.Parse(saleNetGarlicVm.StartDateTime);
                    DateTime eTimeDateTime = DateTime.Parse(saleNetGarlicVm.EndDateTime);
                    if (DateTime.Compare(sTimeDateTime, eTimeDateTime) > 0)
                    {
                        SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                        return;
                    }

                    // Formatting as yyyy-MM-dd drops any time part before the day bounds are
                    // appended below.
                    eTime = eTimeDateTime.ToString("yyyy-MM-dd");
                    sTime = sTimeDateTime.ToString("yyyy-MM-dd");
                }

                if (!string.IsNullOrWhiteSpace(sTime))
                    sTime += " 00:00:00";

                if (!string.IsNullOrWhiteSpace(eTime))
                    eTime += " 23:59:59";
            });





            INetGarlicService service = ServiceFactory.GetSerivce<INetGarlicService>();
            // The server returns raw weights as doubles, and each one becomes both the Id and the
            // label of an option.
            RemoteCollection<double> singleVolumeList = service.GetSaleSingleVolume(sTime, eTime);
            if (singleVolumeList.Flag)
            {
                Dispatcher.Invoke(() =>
                {
                    foreach (var singleVolume in singleVolumeList)
                    {


                        // 只添加本地没有的
                        if (
                            !saleNetGarlicVm.SingleVolumeVMList.Any(
                                sv => sv.Id == singleVolume))
                        {
                            // Options are matched on the exact double value. A weight already
                            // listed keeps its existing SingleVolumeVM, so a checked option stays
                            // checked.
                            SingleVolumeVM singleVolumeVM = new SingleVolumeVM();
                            singleVolumeVM.Id = singleVolume;
                            // The label is the number in the current culture's format followed by
                            // the unit text; for example, 2.5 gives "2.5斤".
                            singleVolumeVM.VolumeName = Convert.ToString(singleVolume) + "斤";
                            saleNetGarlicVm?.SingleVolumeVMList.Add(singleVolumeVM);
                        }
                    }

                    // 最后再进行检测 如果已经删除 则本地一起做移除
                    for (int i = 0; i < saleNetGarlicVm.SingleVolumeVMList.Count; i++)
                    {
                        // Drops options whose weight no longer appears in the reply, with --i
                        // re-checking the index after each removal.
                        SingleVolumeVM singleVolumeVm = saleNetGarlicVm.SingleVolumeVMList[i];
                        if (!singleVolumeList.Any(v => v == singleVolumeVm.Id))
                        {
                            saleNetGarlicVm.SingleVolumeVMList.Remove(singleVolumeVm);
                            --i;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 单件重量改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxSingleVolumeList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            SaleNetGarlicVM saleNetGarlicVm = DataContext as SaleNetGarlicVM;

            List<SingleVolumeVM> singleVolumeVmList = CLBoxSingleVolumeList.SelectedItems.OfType<SingleVolumeVM>().ToList();
            // Sends the full checked set to SyncSingleVolume. Like the specification selection, it
            // helps decide whether results are grouped per order.
            saleNetGarlicVm.SyncSingleVolume(singleVolumeVmList);


        }

        #endregion



        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // Each time the page is navigated to, it searches again from page 1 with whatever
            // filters are still set.
            RefreshData();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        #region #Reset-重置
        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            // Only clears filters; the grid is not reloaded until the next search.
            Reset();
        }

        /// <summary>
        /// 重置数据
        /// </summary>
        public void Reset()
        {
            // Restores the default filter state. The item whose Tag equals TimeQuantum.Today is
            // the one that LboxShortcutDate_OnSelectionChanged maps to today's start and end. The
            // loop stops at the first match.
            SaleNetGarlicVM saleNetGarlicVm = DataContext as SaleNetGarlicVM;
            foreach (ListBoxItem item in LboxShortcutDate.Items)
            {
                // Item tags hold integer TimeQuantum values, converted with Convert.ToInt32 for
                // comparison.
                int i = Convert.ToInt32(item.Tag);
                if (i == (int)TimeQuantum.Today)
                {
                    item.IsSelected = true;
                    break;
                }
            }

            // Tags are cleared before the checklist selections, and each checklist is cleared only
            // when it has checked items.
            saleNetGarlicVm.SearchTagList.Clear();

            // 清空已选择的物流方
            if (CLBoxShipperList.SelectedItems != null && CLBoxShipperList.SelectedItems.Count > 0)
                CLBoxShipperList.SelectedItems.Clear();
            //清空已选农产品类型
            if (CLBoxFarmTypeList.SelectedItems != null && CLBoxFarmTypeList.SelectedItems.Count > 0)
                CLBoxFarmTypeList.SelectedItems.Clear();

            // 清空规格
            if (CLBoxSpecList.SelectedItems != null && CLBoxSpecList.SelectedItems.Count > 0)
                CLBoxSpecList.SelectedItems.Clear();

            // 清空单件重量
            if (CLBoxSingleVolumeList.SelectedItems != null && CLBoxSingleVolumeList.SelectedItems.Count > 0)
                CLBoxSingleVolumeList.SelectedItems.Clear();

            // 清空买家
            saleNetGarlicVm.BuyerName = String.Empty;
        }
        #endregion

        #region #导出Excle

        /// <summary>
        /// 导出Excle
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExportExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the results of the current filters to an .xls file chosen by the user.
            // Nothing is validated or requested until a path is confirmed, and cancelling the
            // dialog ends the method.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "files(*.xls)|*.xls";
            saveFileDialog.FileName = "NetGralicSale.xls";

            if (saveFileDialog.ShowDialog() == true)
            {
                #region 参数检测
                // 查询条件


                SaleNetGarlicVM saleNetGarlicVm = DataContext as SaleNetGarlicVM;

                // 时间
                if ((string.IsNullOrWhiteSpace(saleNetGarlicVm.StartDateTime) && !string.IsNullOrWhiteSpace(saleNetGarlicVm.EndDateTime)) || (!string.IsNullOrWhiteSpace(saleNetGarlicVm.StartDateTime) && string.IsNullOrWhiteSpace(saleNetGarlicVm.EndDateTime)))
                {
                    // Same date checks as RefreshData. A bad range aborts the export after the
                    // file name was chosen, without writing a file.
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }

                // 时间检测s
                Dictionary<string, string> dicDateTime = GetSearchTime();
                string sTime = dicDateTime["sTime"];
                string eTime = dicDateTime["eTime"];
                if (!string.IsNullOrWhiteSpace(sTime) && !string.IsNullOrWhiteSpace(eTime))
                {
                    if (DateTime.Compare(DateTime.Parse(sTime), DateTime.Parse(eTime)) > 0)
                    {
                        SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                        return;
                    }
                }

                #endregion

                #region 构造参数
                // 参数构造
                string buyerIds = string.Empty;
                string farmTypeIds = string.Empty;
                string specificationIds = string.Empty;
                string singleVolumes = string.Empty;
                string shipperIds = string.Empty;
                string shipperNames = string.Empty;

                string buyerName = saleNetGarlicVm.BuyerName;

                // 买家
                List<string> buyerList = saleNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.Buyer).Select(st => st.Code).ToList();
                if (buyerList != null && buyerList.Count > 0)
                {
                    buyerIds = string.Join(",", buyerList);
                }

                // 农产品类型
                List<string> farmTypeList = saleNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.Code).ToList();
                if (farmTypeList != null && farmTypeList.Count > 0)
                {
                    farmTypeIds = string.Join(",", farmTypeList);
                }

                // 规格
                List<string> specList = saleNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.Spec).Select(st => st.Code).ToList();
                if (specList != null && specList.Count > 0)
                {
                    specificationIds = string.Join(",", specList);
                }

                // 单件重量
                List<string> singleVolumeList = saleNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume).Select(st => st.Code).ToList();
                if (singleVolumeList != null && singleVolumeList.Count > 0)
                {
                    singleVolumes = string.Join(",", singleVolumeList);
                }

                // 物流方
                List<string> shipperList = saleNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper)
                    .Select(st => st.Code).ToList();
                if (shipperList != null && shipperList.Count > 0)
                {
                    shipperIds = string.Join(",", shipperList);
                }

                #endregion


                // The request, row building and file writing all happen in DoExecute, and the
                // result status reaches the Staffer through d.FromBaseDto.
                Staffer staffer = new Staffer(this);
                staffer.DoExecute += (o, d) =>
                {
                    INetGarlicService service = ServiceFactory.GetSerivce<INetGarlicService>();
                    // Fetches everything as one page: page 1 with a size of ResultSumCount + 1000.
                    // For example, 250 orders counted by the last search give a page size of 1250.
                    // ResultSumCount comes from the last RefreshData reply, and the extra 1000
                    // leaves room above that count.
                    ListPageDto<NetGarlicSaleOrderDto> listPageDto = service.GetSaleOrderPage(sTime, eTime, buyerIds, buyerName, farmTypeIds, specificationIds, singleVolumes, shipperIds, shipperNames, 1, saleNetGarlicVm.ResultSumCount + 1000);
                    // Rows and the file are produced only for a non-null, successful reply;
                    // otherwise only the status is reported.
                    if (listPageDto != null && listPageDto.Flag)
                    {
                        List<NetGarlicSaleOrderDto> saleOrderListInfoDtoList = listPageDto.Data;
                        List<SaleNetGarlicInfoVM> saleNetGarlicInfoVmList = new List<SaleNetGarlicInfoVM>();
                        // Rows are built into a local list inside Dispatcher.Invoke because
                        // isSelectedAll reads the checklists' selections. The grid's own
                        // collection is not touched, so exporting leaves the display unchanged.
                        Dispatcher.Invoke(() =>
                        {
                            // Same per-order versus per-item rule as the grid, so the file follows
                            // the grouping given by the current checklist selections.
                            bool isSelectedAll = (CLBoxSpecList.SelectedItems.Count == 0 || CLBoxSpecList.SelectedItems.Count == saleNetGarlicVm.SpecificationVMList.Count) && (CLBoxSingleVolumeList.SelectedItems.Count == 0 || CLBoxSingleVolumeList.SelectedItems.Count == saleNetGarlicVm.SingleVolumeVMList.Count);

                            if (saleOrderListInfoDtoList.Count > 0)
                            {
                                // 如果规格为全部或者单件重量全部
                                if (isSelectedAll)
                                {
                                    foreach (NetGarlicSaleOrderDto dto in saleOrderListInfoDtoList)
                                    {
                                        SaleNetGarlicInfoVM vm = new SaleNetGarlicInfoVM();
                                        vm.OrderId = dto.Id;
                                        vm.OrderItemId = -100;
                                        vm.SpecificationId = -100;
                                        vm.SpecificationName = "全部";
                                        vm.BuyerName = dto.BuyerName;
                                        vm.FarmTypeId = dto.FarmTypeId;
                                        vm.FarmTypeName = dto.FarmTypeName;
                                        vm.SaleTime = dto.OrderTime;
                                        vm.OrderNumber = dto.OrderNumber;
                                        vm.UnitVolume = "全部";
                                        vm.ShipperName = dto.ShipperName;
                                        vm.UnitPrice = Math.Round(dto.TotalPrice / dto.TotalVolume, 4);
                                        vm.Volume = dto.TotalVolume;
                                        vm.ShipperName = dto.ShipperName;
                                        vm.Money = dto.TotalPrice;
                                        // AddTime is set on exported rows only; the grid-building
                                        // code does not copy it.
                                        vm.AddTime = dto.AddTime;
                                        saleNetGarlicInfoVmList.Add(vm);
                                    }
                                }
                                else
                                {
                                    foreach (NetGarlicSaleOrderDto dto in saleOrderListInfoDtoList)
                                    {
                                        List<NetGarlicSaleOrderItemDto> itemDtoList = dto.NetGarlicSaleOrderItemList;
                                        foreach (NetGarlicSaleOrderItemDto itemDto in itemDtoList)
                                        {
                                            SaleNetGarlicInfoVM vm = new SaleNetGarlicInfoVM();
                                            vm.OrderId = dto.Id;
                                            vm.OrderItemId = itemDto.Id;
                                            vm.SpecificationId = itemDto.SpecificationId;
                                            vm.SpecificationName = itemDto.SpecificationName;
                                            vm.BuyerName = dto.BuyerName;
                                            vm.FarmTypeId = dto.FarmTypeId;
                                            vm.FarmTypeName = dto.FarmTypeName;
                                            vm.SaleTime = dto.OrderTime;
                                            vm.OrderNumber = dto.OrderNumber;
                                            vm.UnitVolume = Convert.ToString(itemDto.SingleVolume);
                                            vm.ShipperName = dto.ShipperName;
                                            vm.UnitPrice = itemDto.UnitPrice;
                                            vm.Volume = itemDto.Volume;
                                            vm.ShipperName = dto.ShipperName;
                                            vm.Money = itemDto.Price;
                                            vm.AddTime = dto.AddTime;
                                            saleNetGarlicInfoVmList.Add(vm);
                                        }
                                    }

                                }
                            }
                        });


                        // 导出excle
                        HSSFWorkbook book = new HSSFWorkbook();
                        // HSSFWorkbook produces the binary .xls format that matches the dialog's
                        // filter. The single sheet gets a header row at index 0.
                        HSSFSheet sheet = (HSSFSheet)book.CreateSheet("出售单");
                        IRow row1 = sheet.CreateRow(0);
                        // Header columns 0 to 8 must stay in the same order as the cells written
                        // for each data row below.
                        row1.CreateCell(0).SetCellValue("买货方");

                        row1.CreateCell(1).SetCellValue("时间");

                        row1.CreateCell(2).SetCellValue("类型");

                        row1.CreateCell(3).SetCellValue("规格");

                        row1.CreateCell(4).SetCellValue("单价");

                        row1.CreateCell(5).SetCellValue("每件重量");

                        row1.CreateCell(6).SetCellValue("重量");

                        row1.CreateCell(7).SetCellValue("金额");

                        row1.CreateCell(8).SetCellValue("出售方");



                        // Data rows start at 1, right after the header, and index++ gives each
                        // view-model row its own sheet row.
                        int index = 1;
                        foreach (SaleNetGarlicInfoVM vm in saleNetGarlicInfoVmList)
                        {




                            IRow rowi = sheet.CreateRow(index++);
                            // Cells follow the header order: buyer, sale time, farm type,
                            // specification, unit price, per-piece weight, volume, money, shipper.
                            rowi.CreateCell(0, CellType.String).SetCellValue(vm.BuyerName);

                            rowi.CreateCell(1, CellType.String).SetCellValue(vm.SaleTime);

                            rowi.CreateCell(2, CellType.String).SetCellValue(vm.FarmTypeName);

                            rowi.CreateCell(3, CellType.String).SetCellValue(vm.SpecificationName);

                            rowi.CreateCell(4, CellType.String).SetCellValue(vm.UnitPrice);

                            rowi.CreateCell(5, CellType.String).SetCellValue(vm.UnitVolume);

                            rowi.CreateCell(6, CellType.String).SetCellValue(vm.Volume);

                            rowi.CreateCell(7, CellType.String).SetCellValue(vm.Money);

                            rowi.CreateCell(8, CellType.String).SetCellValue(vm.ShipperName);

                        }

                        // 写入到客户端 

                        try
                        {
                            // FileMode.Create overwrites an existing file of that name.
                            FileStream file = new FileStream(saveFileDialog.FileName, FileMode.Create);
                            book.Write(file);
                            file.Close();
                        }
                        catch (Exception)
                        {
                            // A write failure is turned into code 500 with a message on the reply
                            // object itself, so d.FromBaseDto below reports it like a server
                            // error.
                            listPageDto.Code = 500;
                            listPageDto.Mistake = "文件不存或文件被占用，请检测之后在试";
                        }
                        finally
                        {
                            // The workbook is closed in finally, whether or not the write
                            // succeeded.
                            book.Close();
                        }





                    }

                    // Also runs when the reply was null or unsuccessful; the Staffer receives it
                    // as is.
                    d.FromBaseDto(listPageDto);
                };

                staffer.Start();





            }
        }






        #endregion



        #region #获取买货时间
        /// <summary>
        /// 获取买货时间
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetSearchTime()
        {
            // Builds the search bounds as strings in a dictionary under the keys sTime and eTime.
            // When both dates are set, each is parsed, reduced to yyyy-MM-dd and extended to the
            // start or end of its day. Otherwise both values are empty strings, which callers send
            // as no time limit.
            SaleNetGarlicVM saleNetGarlicVm = DataContext as SaleNetGarlicVM;
            // 时间
            string sTime = string.Empty;
            string eTime = string.Empty;

            // 时间段
            if (!string.IsNullOrWhiteSpace(saleNetGarlicVm.StartDateTime) &&
                !string.IsNullOrWhiteSpace(saleNetGarlicVm.EndDateTime))
            {
                DateTime sTimeDateTime = DateTime.Parse(saleNetGarlicVm.StartDateTime);
                DateTime eTimeDateTime = DateTime.Parse(saleNetGarlicVm.EndDateTime);

                eTime = eTimeDateTime.ToString("yyyy-MM-dd");
                sTime = sTimeDateTime.ToString("yyyy-MM-dd");
            }

            if (!string.IsNullOrWhiteSpace(sTime))
                sTime += " 00:00:00";

            if (!string.IsNullOrWhiteSpace(eTime))
                eTime += " 23:59:59";


            // Callers index both keys directly, so both are added whether empty or not.
            var dic = new Dictionary<string, string>() { { "sTime", sTime }, { "eTime", eTime } };
            return dic;
        }
        #endregion

        #region #分页委托
        /// <summary>
        /// Gate for scroll-triggered loading. It is cleared before a page request and set again by
        /// RefreshData, by a search that fills the grid, or by a page reply with at least 30
        /// orders.
        /// </summary>
        bool canRefreshPage = true;
        /// <summary>
        /// Incremented by every RefreshData call. RefreshPageData captures it and discards its
        /// reply if the value changed in the meantime.
        /// </summary>
        int searchVersion;
        /// <summary>
        /// Loads the next page when a vertical scroll lands exactly at the bottom. Events with
        /// VerticalChange 0, such as horizontal-only scrolls, are ignored.
        /// </summary>
        private void DGPurchaserOrderList_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollview = e.OriginalSource as ScrollViewer;
            if (e.VerticalChange != 0)
            {
                var viewV = e.VerticalOffset;
                var maxV = scrollview.ScrollableHeight;
                // Equality with ScrollableHeight means the end of the list is in view. For
                // example, ScrollableHeight 600 with VerticalOffset 600 loads more, while 599 does
                // not.
                if (viewV == maxV)
                {
                    if (canRefreshPage)
                    {
                        // The flag is cleared before the load starts, so further scroll events at
                        // the bottom start no new request until a reply or a new search reopens
                        // it.
                        canRefreshPage = false;
                        RefreshPageData();
                    }
                }
            }
        }

        /// <summary>
        /// Appends the next page of the current search to the grid. It repeats the date checks and
        /// filter building of RefreshData, then requests the page on a new thread, leaving the
        /// totals unchanged.
        /// </summary>
        public void RefreshPageData()
        {

            #region 执行查询

            SaleNetGarlicVM saleNetGarlicVm = DataContext as SaleNetGarlicVM;

            // 时间
            if ((string.IsNullOrWhiteSpace(saleNetGarlicVm.StartDateTime) && !string.IsNullOrWhiteSpace(saleNetGarlicVm.EndDateTime)) || (!string.IsNullOrWhiteSpace(saleNetGarlicVm.StartDateTime) && string.IsNullOrWhiteSpace(saleNetGarlicVm.EndDateTime)))
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }


            // 时间检测s
            Dictionary<string, string> dicDateTime = GetSearchTime();
            string sTime = dicDateTime["sTime"];
            string eTime = dicDateTime["eTime"];
            if (!string.IsNullOrWhiteSpace(sTime) && !string.IsNullOrWhiteSpace(eTime))
            {
                if (DateTime.Compare(DateTime.Parse(sTime), DateTime.Parse(eTime)) > 0)
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }
            }


           
            

            #region 构造参数
            // 参数构造
            string buyerIds = string.Empty;
            string farmTypeIds = string.Empty;
            string specificationIds = string.Empty;
            string singleVolumes = string.Empty;
            string shipperIds = string.Empty;
            string shipperNames = string.Empty;

            string buyerName = saleNetGarlicVm.BuyerName;

            // 买家
            List<string> buyerList = saleNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.Buyer).Select(st => st.Code).ToList();
            if (buyerList != null && buyerList.Count > 0)
            {
                buyerIds = string.Join(",", buyerList);
            }

            // 农产品类型
            List<string> farmTypeList = saleNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.Code).ToList();
            if (farmTypeList != null && farmTypeList.Count > 0)
            {
                farmTypeIds = string.Join(",", farmTypeList);
            }

            // 规格
            List<string> specList = saleNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.Spec).Select(st => st.Code).ToList();
            if (specList != null && specList.Count > 0)
            {
                specificationIds = string.Join(",", specList);
            }

            // 单件重量
            List<string> singleVolumeList = saleNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume).Select(st => st.Code).ToList();
            if (singleVolumeList != null && singleVolumeList.Count > 0)
            {
                singleVolumes = string.Join(",", singleVolumeList);
            }

            // 物流方
            List<string> shipperList = saleNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper)
                .Select(st => st.Code).ToList();
            if (shipperList != null && shipperList.Count > 0)
            {
                shipperIds = string.Join(",", shipperList);
            }

            #endregion




            // PageIndex is advanced before the request (from 1 to 2 on the first scroll after a
            // search), and the new value is captured for the thread.
            int pageIndex = ++saleNetGarlicVm.PageIndex;
            // Snapshot of searchVersion, taken on the calling thread and compared again inside the
            // dispatcher callback.
            int version = searchVersion;
            Thread thread = new Thread(() =>
            {




                INetGarlicService service = ServiceFactory.GetSerivce<INetGarlicService>();
                // Uses GetSaleOrderPage with the same filters and page size of 30, whereas
                // RefreshData calls GetSaleOrder.
                ListPageDto<NetGarlicSaleOrderDto> listPageDto = service.GetSaleOrderPage(sTime, eTime, buyerIds, buyerName, farmTypeIds, specificationIds, singleVolumes, shipperIds, shipperNames, pageIndex, 30);
                if (listPageDto != null)
                {
                    List<NetGarlicSaleOrderDto> saleOrderListInfoDtoList = listPageDto.Data;
                    Dispatcher.Invoke(() =>
                    {
                        // Stale reply check: if RefreshData ran while this page was loading, the
                        // version differs and the rows are dropped. Example: version 3 requests
                        // page 2, then the user searches (version 4, page 1), and the page 2 reply
                        // is ignored.
                        if (version != searchVersion) return;

                        bool isSelectedAll = (CLBoxSpecList.SelectedItems.Count == 0 || CLBoxSpecList.SelectedItems.Count == saleNetGarlicVm.SpecificationVMList.Count) && (CLBoxSingleVolumeList.SelectedItems.Count == 0 || CLBoxSingleVolumeList.SelectedItems.Count == saleNetGarlicVm.SingleVolumeVMList.Count);

                        // A null data list adds no rows, and the check below then leaves paging
                        // closed.
                        if (saleOrderListInfoDtoList != null && saleOrderListInfoDtoList.Count > 0)
                        {

                            // 如果规格为全部或者单件重量全部
                            if (isSelectedAll)
                            {
                                // Same row building as RefreshData, but rows are added to the
                                // existing list instead of replacing it.
                                foreach (NetGarlicSaleOrderDto dto in saleOrderListInfoDtoList)
                                {
                                    SaleNetGarlicInfoVM vm = new SaleNetGarlicInfoVM();
                                    vm.OrderId = dto.Id;
                                    vm.OrderItemId = -100;
                                    vm.SpecificationId = -100;
                                    vm.SpecificationName = "全部";
                                    vm.BuyerName = dto.BuyerName;
                                    vm.FarmTypeId = dto.FarmTypeId;
                                    vm.FarmTypeName = dto.FarmTypeName;
                                    vm.SaleTime = dto.OrderTime;
                                    vm.OrderNumber = dto.OrderNumber;
                                    vm.UnitVolume = "全部";
                                    vm.ShipperName = dto.ShipperName;
                                    vm.UnitPrice = Math.Round(dto.TotalPrice / dto.TotalVolume, 4);
                                    vm.Volume = dto.TotalVolume;
                                    vm.ShipperName = dto.ShipperName;
                                    vm.Money = dto.TotalPrice;
                                    saleNetGarlicVm.SaleNetGarlicInfoList.Add(vm);
                                }
                            }
                            else
                            {
                                foreach (NetGarlicSaleOrderDto dto in saleOrderListInfoDtoList)
                                {
                                    List<NetGarlicSaleOrderItemDto> itemDtoList = dto.NetGarlicSaleOrderItemList;
                                    foreach (NetGarlicSaleOrderItemDto itemDto in itemDtoList)
                                    {
                                        SaleNetGarlicInfoVM vm = new SaleNetGarlicInfoVM();
                                        vm.OrderId = dto.Id;
                                        vm.OrderItemId = itemDto.Id;
                                        vm.SpecificationId = itemDto.SpecificationId;
                                        vm.SpecificationName = itemDto.SpecificationName;
                                        vm.BuyerName = dto.BuyerName;
                                        vm.FarmTypeId = dto.FarmTypeId;
                                        vm.FarmTypeName = dto.FarmTypeName;
                                        vm.SaleTime = dto.OrderTime;
                                        vm.OrderNumber = dto.OrderNumber;
                                        vm.UnitVolume = Convert.ToString(itemDto.SingleVolume);
                                        vm.ShipperName = dto.ShipperName;
                                        vm.UnitPrice = itemDto.UnitPrice;
                                        vm.Volume = itemDto.Volume;
                                        vm.ShipperName = dto.ShipperName;
                                        vm.Money = itemDto.Price;
                                        saleNetGarlicVm.SaleNetGarlicInfoList.Add(vm);
                                    }
                                }

                            }
                        }
                        if (listPageDto.Flag && saleOrderListInfoDtoList != null)
                        {
                            // Paging reopens only after a full page of 30. A shorter page is
                            // treated as the end of the results, so scrolling stops fetching until
                            // the next search.
                            if (saleOrderListInfoDtoList.Count >= 30)
                            {
                                canRefreshPage = true;
                            }
                        }


                    });

                }

            });

            thread.Start();

            #endregion
        }

        #endregion

        #region #DatePicker

        /// <summary>
        /// A change in either date picker re-derives which shortcut entry matches the new range.
        /// </summary>
        private void DPStartDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshShortDate();
        }


        private void DPEndDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshShortDate();
        }

        /// <summary>
        /// 刷新快捷时间
        /// </summary>
        public void RefreshShortDate()
        {
            // Selects the shortcut entry that matches the current start and end dates and
            // deselects all the others. TimeCheckUtils.CheckTimeQuantum classifies the widened
            // range, and its TimeQuantum is compared with each item's integer Tag.
            SaleNetGarlicVM saleNetGarlicVm = DataContext as SaleNetGarlicVM;

            // 获取时间
            string sTime = null;
            // Unlike GetSearchTime, missing bounds stay null here, and they reach CheckTimeQuantum
            // as null when either date is blank.
            string eTime = null;

            // 时间段
            if (!string.IsNullOrWhiteSpace(saleNetGarlicVm.StartDateTime) &&
                !string.IsNullOrWhiteSpace(saleNetGarlicVm.EndDateTime))
            {
                DateTime sTimeDateTime = DateTime.Parse(saleNetGarlicVm.StartDateTime);
                DateTime eTimeDateTime = DateTime.Parse(saleNetGarlicVm.EndDateTime);

                eTime = eTimeDateTime.ToString("yyyy-MM-dd");
                sTime = sTimeDateTime.ToString("yyyy-MM-dd");
            }

            if (!string.IsNullOrWhiteSpace(sTime))
                sTime += " 00:00:00";

            if (!string.IsNullOrWhiteSpace(eTime))
                eTime += " 23:59:59";


            // 选择项
            TimeQuantum timeQuantum = TimeCheckUtils.CheckTimeQuantum(sTime, eTime);
            int selectdTimeQuanmtum = (int)timeQuantum;




            // Every item's IsSelected is set explicitly, so a range that matches no shortcut
            // leaves nothing selected.
            foreach (ListBoxItem item in LboxShortcutDate.Items)
            {
                int i = Convert.ToInt32(item.Tag);
                if (i == selectdTimeQuanmtum)
                {
                    item.IsSelected = true;
                }
                else
                {
                    item.IsSelected = false;
                }
            }
        }


        /// <summary>
        /// Turns a shortcut choice into start and end dates, in yyyy-MM-dd form, on the view model.
        /// Only the first selected item counts.
        /// </summary>
        private void LboxShortcutDate_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SaleNetGarlicVM saleNetGarlicVm = DataContext as SaleNetGarlicVM;

            if (LboxShortcutDate.SelectedItems != null && LboxShortcutDate.SelectedItems.Count > 0)
            {
                var lbi = LboxShortcutDate.SelectedItems[0] as ListBoxItem;
                int selectdTimeQuanmtum = Convert.ToInt32(lbi.Tag);


                DateTime now = DateTime.Now;
                switch (selectdTimeQuanmtum)
                {
                    // 今天
                    case (int)TimeQuantum.Today:
                        // Today and yesterday use the same day for both ends; the format drops the
                        // time of day.
                        saleNetGarlicVm.StartDateTime = now.ToString("yyyy-MM-dd");
                        saleNetGarlicVm.EndDateTime = now.ToString("yyyy-MM-dd");
                        break;
                    // 昨天
                    case (int)TimeQuantum.Yesterday:
                        saleNetGarlicVm.StartDateTime = now.AddDays(-1.0).ToString("yyyy-MM-dd");
                        saleNetGarlicVm.EndDateTime = now.AddDays(-1.0).ToString("yyyy-MM-dd");
                        break;
                    // 本周
                    case (int)TimeQuantum.ThisWeek:

                        // Weeks run Monday to Sunday. DayOfWeek is 0 for Sunday, so Sunday steps
                        // back 6 days, and other days step back DayOfWeek - 1. Example: Wednesday
                        // (3) gives -2 to reach Monday and 7 - 3 = 4 to reach Sunday, while Sunday
                        // gives -6 and 0.
                        int addDaysFirst = ((int)now.DayOfWeek == 0) ? -6 : -(((int)DateTime.Now.DayOfWeek) - 1);
                        int addDaysEnd = ((int)now.DayOfWeek > 0) ? 7 - ((int)now.DayOfWeek) : 0;

                        saleNetGarlicVm.StartDateTime = now.AddDays(addDaysFirst).ToString("yyyy-MM-dd");
                        saleNetGarlicVm.EndDateTime = now.AddDays(addDaysEnd).ToString("yyyy-MM-dd");
                        break;
                    // 本月
                    case (int)TimeQuantum.ThisMonth:


                        // First day of the month: on day 17, AddDays(-16) lands on day 1.
                        saleNetGarlicVm.StartDateTime = now.AddDays(-now.Day + 1).ToString("yyyy-MM-dd");


                        DateTime next = DateTime.Now.AddMonths(1);
                        // Last day of this month: move one month ahead, go back to that month's
                        // 1st, then back one more day. AddMonths clamps a missing day. So on day
                        // 31 of a month followed by a 30-day month it gives day 30; going back 29
                        // days reaches the 1st, and one more day back gives day 31 of the current
                        // month.
                        saleNetGarlicVm.EndDateTime = next.AddDays(-next.Day + 1).AddDays(-1.0).ToString("yyyy-MM-dd");
                        break;
                    // Any other Tag value falls back to today for both ends.
                    default:
                        saleNetGarlicVm.StartDateTime = now.ToString("yyyy-MM-dd");
                        saleNetGarlicVm.EndDateTime = now.ToString("yyyy-MM-dd");
                        break;
                }
            }
        }


        #endregion

    }
}
