/*
 * Code-behind for a WPF page that lists net garlic purchase orders in a grid, with filters and
 * actions for editing, deleting and exporting them. The page's DataContext must be a
 * PurchaseNetGarlicVM, and every handler reads and writes it. RefreshData starts a new search and
 * loads page 1 of 30 orders, replacing the list. Scrolling to the bottom calls RefreshPageData,
 * which appends the next page; canRefreshPage and searchVersion keep these loads in step with the
 * latest search. The filters are a date range (set by shortcut or by date pickers, kept in sync
 * both ways), a farmer name, and tags fed by four check-list boxes whose options come from
 * services each time the box opens. Edit and delete dialogs rerun the search after success, and
 * the export fetches every matching order into an .xls file through NPOI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Navigation;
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
using NavigationEventArgs = Syteria.Skin.Windows.Navigation.NavigationEventArgs;
using NavigatingCancelEventArgs = Syteria.Skin.Windows.Navigation.NavigatingCancelEventArgs;
using FragmentNavigationEventArgs = Syteria.Skin.Windows.Navigation.FragmentNavigationEventArgs;
using Syteria.ViewModel;
using Color = System.Windows.Media.Color;
using Image = System.Windows.Controls.Image;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Thread = System.Threading.Thread;
using VerticalAlignment = System.Windows.VerticalAlignment;
using Microsoft.Win32;
using System.IO;
using NLog;

namespace Syteria.Pages.Purchase.NetGarlic
{
    /// <summary>
    /// PurchaseNetGarlicPage.xaml 的交互逻辑
    /// </summary>
    public partial class PurchaseNetGarlicPage : UserControl, IPage
    {
        /// <summary>
        /// Gate for infinite scrolling. DGPurchaserOrderList_OnScrollChanged loads the next page
        /// only while this is true, and clears it before starting. RefreshData sets it back to
        /// true. RefreshPageData also sets it back when a page comes back with 30 or more orders. A
        /// shorter page leaves it false, so reaching the bottom again does nothing until a new
        /// search runs.
        /// </summary>
        private bool canRefreshPage = true;
        /// <summary>
        /// Search counter. RefreshData increments it each time. RefreshPageData copies the value
        /// when it starts and drops its page on arrival if the counter has moved. A page requested
        /// under an older search is therefore never appended to a newer search's list.
        /// </summary>
        private int searchVersion;
        /// <summary>
        /// Serialises the background page loads in RefreshPageData. Two quick loads then run their
        /// service calls and list appends one at a time rather than at once.
        /// </summary>
        private object loadPageDataLock = new object();
        /// <summary>
        /// True while the membership check started by BtnOrderModify_Click is in flight; edit
        /// clicks during that time are ignored. It is cleared as soon as Check returns, before the
        /// result is handled on the UI thread.
        /// </summary>
        private bool openTicketed = false;
        /// <summary>
        /// Created the first time the membership dialog is needed and reused on later edit clicks.
        /// Its product list is cleared and refilled each time it is shown.
        /// </summary>
        private CheckMemberDialog checkMemberDialog;
        public PurchaseNetGarlicPage()
        {
            // Builds the controls declared in the XAML. The handlers below use named elements such
            // as DGPurchaserOrderList, LboxShortcutDate and the CLBox lists, which exist only
            // after this call.
            this.InitializeComponent();
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        /// <param name="reset"></param>
        public void RefreshData(bool reset = false)
        {
            // Runs a new search from page 1 and replaces the grid contents. With reset true, the
            // filters are first cleared by ReSet, which also selects the today shortcut and so
            // sets both dates to today. It is called on navigation to the page, by the search
            // button, and after an edit or delete succeeds.
            if (reset)
            {
                this.ReSet();
            }
            // The DataContext must already be a PurchaseNetGarlicVM. The as-cast gives null for
            // anything else, and the property access below needs a real instance.
            var purchaseNetGarlicVM=this.DataContext as PurchaseNetGarlicVM;
            // PageIndex returns to 1 and searchVersion moves on before anything else. Any page
            // load already started by RefreshPageData then sees a newer version and discards its
            // result, and the next scroll load asks for page 2.
            purchaseNetGarlicVM.PageIndex = 1;
            searchVersion++;
            canRefreshPage = true;
            // Exactly one date filled in is rejected. Both empty means no time filter, and both
            // filled means a closed range.
            if ((string.IsNullOrWhiteSpace(purchaseNetGarlicVM.StartDateTime) && !string.IsNullOrWhiteSpace(purchaseNetGarlicVM.EndDateTime))||
                (!string.IsNullOrWhiteSpace(purchaseNetGarlicVM.StartDateTime) && string.IsNullOrWhiteSpace(purchaseNetGarlicVM.EndDateTime)))
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }
            // GetSearchTime returns empty strings when either date is blank, so the order check
            // below only runs when both bounds exist.
            var timeDic = this.GetSearchTime();
            string sTime = timeDic["sTime"];
            string eTime = timeDic["eTime"];
            // A start after the end is refused. A single day passes, because the end bound carries
            // 23:59:59 and the start 00:00:00.
            if ((!string.IsNullOrWhiteSpace(sTime) && !string.IsNullOrWhiteSpace(eTime)) && DateTime.Compare(DateTime.Parse(sTime), DateTime.Parse(eTime)) > 0)
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }
            // The farmer name is sent as typed, with no trimming. shipperNames stays empty here
            // and below, so shippers are filtered by id only.
            string farmName = purchaseNetGarlicVM.FarmerName;
            string farmTypeIds = string.Empty;
            string specificationIds = string.Empty;
            string singleVolumes = string.Empty;
            string shipperIds = string.Empty;
            string shipperNames = string.Empty;
            //包重量
            var svList = purchaseNetGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume).Select(st => st.Code).ToList();
            if(svList!=null && svList.Count>0)
            {
                singleVolumes = String.Join(",", svList);
            }
            //类型
            var ftList = purchaseNetGarlicVM.SearchTagList.Where(st=>st.TagType== SearchTagType.FarmType).Select(st=>st.Code).ToList();
            if(ftList!=null && ftList.Count>0)
            {
                farmTypeIds = String.Join(",", ftList);
            }
            //规格
            var specList = purchaseNetGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.Spec).Select(st => st.Code).ToList();
            if (specList != null && specList.Count > 0)
            {
                specificationIds = String.Join(",", specList);
            }
            //供应商
            var shipperList = purchaseNetGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).Select(st => st.Code).ToList();
            if (shipperList != null && shipperList.Count > 0)
            {
                shipperIds = String.Join(",", shipperList);
            }
            // The page number is copied into a local so the request does not read the view model
            // from inside the work handler.
            int pageIndex = purchaseNetGarlicVM.PageIndex;
            // Staffer carries the request. The DoExecute handler makes the service call, sends UI
            // updates through the Dispatcher, and reports the outcome by passing the service
            // result to d.FromBaseDto.
            Staffer staffer=new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                INetGarlicService netGarlicService = ServiceFactory.GetSerivce<INetGarlicService>();
                // Requests page pageIndex with a page size of 30. ListPage carries the orders, and
                // the Sum* figures are copied into the result summary further down.
                var rootDto = netGarlicService.GetPurchaseOrder(sTime, eTime, farmName, farmTypeIds,
                    specificationIds, singleVolumes, shipperIds, shipperNames,
                    pageIndex, 30);
                var listPageDto = rootDto.ListPage;
                // When ListPage is null, the grid and the summary figures keep their previous
                // values. The outcome still reaches Staffer through FromBaseDto at the end.
                if (listPageDto!=null)
                {
                    List<NetGarlicPurchaseOrderDto> purchaserOrderListInfoDtoList = listPageDto.Data;
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // Clearing and refilling happen in the same Invoke, so the grid never
                        // shows old and new results mixed.
                        purchaseNetGarlicVM.PurchaseNetGarlicInfoList.Clear();
                        // isAllSpec is true when neither the specification box nor the
                        // package-weight box narrows the search, meaning each has nothing ticked
                        // or every option ticked. In that case each order becomes one summary row;
                        // otherwise each order item becomes a row. For example, ticking 2 of 5
                        // specifications makes it false.
                        var isAllSpec = (this.CLBoxSpecList.SelectedItems.Count == 0 ||
                                         this.CLBoxSpecList.SelectedItems.Count ==
                                         purchaseNetGarlicVM.SpecificationVMList.Count)
                                        && (this.CLBoxSingleVolumeList.SelectedItems.Count == 0 ||
                                            this.CLBoxSingleVolumeList.SelectedItems.Count ==
                                            purchaseNetGarlicVM.SingleVolumeVMList.Count);
                        // A null or empty Data list leaves the grid empty but still updates the
                        // summary figures below.
                        if (purchaserOrderListInfoDtoList!=null && purchaserOrderListInfoDtoList.Count > 0)
                        {
                            if (isAllSpec)
                            {
                                foreach (var purchaserOrderDto in purchaserOrderListInfoDtoList)
                                {
                                    var orderItemDtoList = purchaserOrderDto.NetGarlicPurchaseOrderItemList;
                                    var purchaseNetGarlicInfoVm = new PurchaseNetGarlicInfoVM();
                                    purchaseNetGarlicInfoVm.OrderId = purchaserOrderDto.Id;
                                    // -100 marks an order-level summary row. BtnOrderDelete_Click
                                    // checks OrderItemId against -100 to decide whether a row can
                                    // only delete the whole order.
                                    purchaseNetGarlicInfoVm.OrderItemId = -100;
                                    purchaseNetGarlicInfoVm.SpecificationId = -100;
                                    purchaseNetGarlicInfoVm.SpecificationName = "全部";
                                    purchaseNetGarlicInfoVm.FarmerName = purchaserOrderDto.FarmerName;
                                    purchaseNetGarlicInfoVm.FarmTypeId = purchaserOrderDto.FarmTypeId;
                                    purchaseNetGarlicInfoVm.FarmTypeName = purchaserOrderDto.FarmTypeName;
                                    purchaseNetGarlicInfoVm.PurchaseTime = purchaserOrderDto.OrderTime;
                                    purchaseNetGarlicInfoVm.OrderNumber = purchaserOrderDto.OrderNumber;
                                    purchaseNetGarlicInfoVm.UnitVolume = "全部";
                                    // Average price per unit of volume for the whole order,
                                    // rounded to 4 decimal places. For example, a TotalPrice of
                                    // 1000 over a TotalVolume of 300 gives 3.3333.
                                    purchaseNetGarlicInfoVm.UnitPrice = Math.Round(purchaserOrderDto.TotalPrice / purchaserOrderDto.TotalVolume,4);
                                    purchaseNetGarlicInfoVm.Volume = purchaserOrderDto.TotalVolume;
                                    purchaseNetGarlicInfoVm.Shipper = purchaserOrderDto.ShipperName;
                                    purchaseNetGarlicInfoVm.Money = purchaserOrderDto.TotalPrice;
                                    purchaseNetGarlicVM.PurchaseNetGarlicInfoList.Add(purchaseNetGarlicInfoVm);
                                }
                            }
                            else
                            {
                                foreach (var purchaserOrderDto in purchaserOrderListInfoDtoList)
                                {
                                    var orderItemDtoList = purchaserOrderDto.NetGarlicPurchaseOrderItemList;
                                    // One row per item. The order's farmer, type, time, number and
                                    // shipper repeat on each of its rows, while specification,
                                    // unit weight, unit price, volume and money come from the item
                                    // itself.
                                    foreach (var orderItemDto in orderItemDtoList)
                                    {
                                        var purchaseNetGarlicInfoVm = new PurchaseNetGarlicInfoVM();
                                        purchaseNetGarlicInfoVm.OrderId = purchaserOrderDto.Id;
                                        purchaseNetGarlicInfoVm.OrderItemId = orderItemDto.Id;
                                        purchaseNetGarlicInfoVm.SpecificationId = orderItemDto.SpecificationId;
                                        purchaseNetGarlicInfoVm.SpecificationName = orderItemDto.SpecificationName;
                                        purchaseNetGarlicInfoVm.FarmerName = purchaserOrderDto.FarmerName;
                                        purchaseNetGarlicInfoVm.FarmTypeId = purchaserOrderDto.FarmTypeId;
                                        purchaseNetGarlicInfoVm.FarmTypeName = purchaserOrderDto.FarmTypeName;
                                        purchaseNetGarlicInfoVm.PurchaseTime = purchaserOrderDto.OrderTime;
                                        purchaseNetGarlicInfoVm.OrderNumber = purchaserOrderDto.OrderNumber;
                                        purchaseNetGarlicInfoVm.UnitVolume = Convert.ToString(orderItemDto.SingleVolume);
                                        purchaseNetGarlicInfoVm.UnitPrice = orderItemDto.UnitPrice;
                                        purchaseNetGarlicInfoVm.Volume = orderItemDto.Volume;
                                        purchaseNetGarlicInfoVm.Shipper = purchaserOrderDto.ShipperName;
                                        purchaseNetGarlicInfoVm.Money = orderItemDto.Price;
                                        purchaseNetGarlicVM.PurchaseNetGarlicInfoList.Add(purchaseNetGarlicInfoVm);
                                    }  
                                }
                            }
                        }
                        // The summary figures come from the response, not from the rows on screen.
                        // RefreshPageData never updates them, so they do not change as further
                        // pages are scrolled in.
                        purchaseNetGarlicVM.ResultSumVomue = rootDto.SumVolume;
                        purchaseNetGarlicVM.ResultSumCount = rootDto.SumOrderCount;
                        purchaseNetGarlicVM.ResultSumMomey = rootDto.SumPrice;
                        purchaseNetGarlicVM.ResultSumTunnage = rootDto.SumTunnage;
                        purchaseNetGarlicVM.ResultAvgPrice = rootDto.SumAvgPrice;
                        // After a non-empty result, the grid jumps back to its first row and
                        // scroll loading is opened again. With an empty result, canRefreshPage
                        // keeps the true set at the start of the method.
                        if (DGPurchaserOrderList.Items.Count > 0)
                        {
                            canRefreshPage = true;
                            DGPurchaserOrderList.ScrollIntoView(DGPurchaserOrderList.Items[0]);
                        }
                    }));
                }
                // Hands the service outcome to Staffer whether or not a page came back.
                d.FromBaseDto(rootDto);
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
            // Each visit to the page reruns the search with the current filters, without resetting
            // them.
            this.RefreshData();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshData();
        }

        private void CLBoxFarmTypeList_OnDropDown(object sender, RoutedEventArgs e)
        {
            // Refreshes the farm-type options each time the box opens. Types returned by the
            // service that are not yet listed are added, and listed types the service no longer
            // returns are removed; the others stay as they are. If the call fails or returns
            // nothing, the list is left untouched.
            PurchaseNetGarlicVM purchaseNetGarlicVm = null;
            // View-model access goes through Dispatcher.Invoke, here and for the list changes
            // below. The service call between them is made directly in this handler.
            this.Dispatcher.Invoke(new Action(() =>
            {
                purchaseNetGarlicVm = this.DataContext as PurchaseNetGarlicVM;
            }));
            ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
            var farmTypeDtoList=commonService.GetFarmTypes();
            if (farmTypeDtoList.Flag && farmTypeDtoList.Count > 0)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    foreach (var farmTypeDto in farmTypeDtoList)
                    {
                        var id = farmTypeDto.Id;
                        // Matching is by Id only. A type that keeps its Id but changes its name is
                        // not added again, so it keeps the old name in the list.
                        if (!purchaseNetGarlicVm.FarmTypeVMList.Any(s => s.Id == id))
                        {
                            var farmType = new FarmTypeVM();
                            farmType.Id = farmTypeDto.Id;
                            farmType.Name = farmTypeDto.Name;
                            purchaseNetGarlicVm?.FarmTypeVMList.Add(farmType);
                        }
                    }
                    // Removing an item inside a forward index loop shifts the next item into slot
                    // i. Stepping i back tests that slot again; without this, the item after each
                    // removed one would be skipped.
                    for (int i = 0; i < purchaseNetGarlicVm.FarmTypeVMList.Count; i++)
                    {
                        var farmTypeVm = purchaseNetGarlicVm.FarmTypeVMList[i];
                        if (!farmTypeDtoList.Any(ftd => ftd.Id == farmTypeVm.Id))
                        {
                            purchaseNetGarlicVm.FarmTypeVMList.Remove(farmTypeVm);
                            i--;
                        }
                    }
                }));
            }   
        }

        private void CLBoxFarmTypeList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            var purchaseNetGarlicVm = this.DataContext as PurchaseNetGarlicVM;
            // SyncFarmType receives the complete current selection on every change, not just the
            // item that changed.
            purchaseNetGarlicVm.SyncFarmType(this.CLBoxFarmTypeList.SelectedItems.OfType<FarmTypeVM>().ToList());
        }

        private void CLBoxSpecList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            var purchaseNetGarlicVm = this.DataContext as PurchaseNetGarlicVM;
            purchaseNetGarlicVm.SyncSpecification(this.CLBoxSpecList.SelectedItems.OfType<SpecificationVM>().ToList());
        }
        private void CLBoxShipperList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            var purchaseNetGarlicVm = this.DataContext as PurchaseNetGarlicVM;
            purchaseNetGarlicVm.SyncShipper(this.CLBoxShipperList.SelectedItems.OfType<ShipperVM>().ToList());
        }

        private void CLBoxSpecList_OnDropDown(object sender, RoutedEventArgs e)
        {
            // Uses the same add-missing, remove-stale reconciliation as the farm-type box. Items
            // are keyed on SpecificationId and sourced from GetCurrentNetGarlicSpec, and the list
            // is left untouched when the call fails or returns nothing.
            PurchaseNetGarlicVM purchaseNetGarlicVm = null;
            this.Dispatcher.Invoke(new Action(() =>
            {
                purchaseNetGarlicVm = this.DataContext as PurchaseNetGarlicVM;
            }));
            ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
            var specDtoList = commonService.GetCurrentNetGarlicSpec();
            if (specDtoList.Flag && specDtoList.Count > 0)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    foreach (var specDto in specDtoList)
                    {
                        if (!purchaseNetGarlicVm.SpecificationVMList.Any(specVm => specVm.SpecificationId == specDto.SpecificationId))
                        {
                            var specificationVm=new SpecificationVM();
                            specificationVm.SpecificationId = specDto.SpecificationId;
                            specificationVm.SpecificationName = specDto.SpecificationName;
                            purchaseNetGarlicVm?.SpecificationVMList.Add(specificationVm);
                        }
                    }
                    for (int i = 0; i < purchaseNetGarlicVm.SpecificationVMList.Count; i++)
                    {
                        var specVM = purchaseNetGarlicVm.SpecificationVMList[i];
                        if (!specDtoList.Any(o => o.SpecificationId == specVM.SpecificationId))
                        {
                            purchaseNetGarlicVm.SpecificationVMList.Remove(specVM);
                            i--;
                        }
                    }
                }));
            }
        }
        private void CLBoxShipperList_OnDropDown(object sender, RoutedEventArgs e)
        {
            // Shipper options come from GetOrderShipperAll and are reconciled on both Id and name.
            // A shipper whose name changed under the same Id is added again under the new name,
            // and the old entry is removed by the second loop.
            PurchaseNetGarlicVM purchaseNetGarlicVm = null;
            this.Dispatcher.Invoke(new Action(() =>
            {
                purchaseNetGarlicVm = this.DataContext as PurchaseNetGarlicVM;
            }));
            INetGarlicService netGarlicService = ServiceFactory.GetSerivce<INetGarlicService>();
            var shipperDtoList = netGarlicService.GetOrderShipperAll();
            if (shipperDtoList.Flag && shipperDtoList.Count > 0)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    foreach (var shipperDto in shipperDtoList)
                    {
                        if (!purchaseNetGarlicVm.ShipperVMList.Any(o => o.Id == shipperDto.Id && o.ShipperName == shipperDto.Name))
                        {
                            var shipperVm=new ShipperVM();
                            shipperVm.Id = shipperDto.Id;
                            shipperVm.ShipperName = shipperDto.Name;
                            purchaseNetGarlicVm?.ShipperVMList.Add(shipperVm);
                        }
                    }
                    for (int i = 0; i < purchaseNetGarlicVm.ShipperVMList.Count; i++)
                    {
                        var shipperVm = purchaseNetGarlicVm.ShipperVMList[i];
                        if (!shipperDtoList.Any(specDto => specDto.Id == shipperVm.Id && shipperVm.ShipperName==specDto.Name))
                        {
                            purchaseNetGarlicVm.ShipperVMList.Remove(shipperVm);
                            i--;
                        }
                    }
                }));
            }
        }

        private void LboxShortcutDate_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Turns the chosen shortcut into start and end dates as yyyy-MM-dd text. The shortcut
            // is identified by its ListBoxItem Tag, read as an int and compared with TimeQuantum
            // values. An unknown tag falls back to today, and nothing happens when the selection
            // is empty.
            var purchaseNetGarlicVm = this.DataContext as PurchaseNetGarlicVM;
            if (this.LboxShortcutDate.SelectedItems != null && this.LboxShortcutDate.SelectedItems.Count > 0)
            {
                var item = this.LboxShortcutDate.SelectedItems[0] as ListBoxItem;
                // Convert.ToInt32 accepts the Tag whether it is set as a string or a number in the
                // markup. A non-numeric Tag makes it throw.
                int itemTagInt = Convert.ToInt32(item.Tag);
                DateTime now = DateTime.Now;
                switch (itemTagInt)
                {
                    case (int)TimeQuantum.Current:
                        purchaseNetGarlicVm.StartDateTime = now.ToString("yyyy-MM-dd");
                        purchaseNetGarlicVm.EndDateTime = now.ToString("yyyy-MM-dd");
                        break;
                    case (int)TimeQuantum.Yesterday:
                        purchaseNetGarlicVm.StartDateTime = now.AddDays(-1).ToString("yyyy-MM-dd");
                        purchaseNetGarlicVm.EndDateTime = now.AddDays(-1).ToString("yyyy-MM-dd");
                        break;
                    case (int)TimeQuantum.CurrentWeek:
                        // Weeks run from Monday to Sunday. DayOfWeek counts Sunday as 0, so on a
                        // Sunday the start steps back 6 days to Monday and the end stays on that
                        // Sunday. On any other day, the start steps back DayOfWeek-1 days and the
                        // end steps forward 7-DayOfWeek days. On a Wednesday (3), that is 2 days
                        // back and 4 days ahead.
                        purchaseNetGarlicVm.StartDateTime = now.AddDays(now.DayOfWeek == 0 ? -6 : -(int)(DateTime.Now.DayOfWeek - 1)).ToString("yyyy-MM-dd");
                        purchaseNetGarlicVm.EndDateTime = now.AddDays(now.DayOfWeek == 0 ? 0 : 7 - (int)now.DayOfWeek).ToString("yyyy-MM-dd");
                        break;
                    case (int)TimeQuantum.CurrentMonth:
                        // The start is the first day of this month: on the 15th, AddDays(-14)
                        // lands on the 1st. For the end, the code takes the same day next month,
                        // moves to that month's 1st, then goes back one day to reach the last day
                        // of this month. AddMonths clamps a day such as the 31st to the shorter
                        // month, which still leads to the same 1st.
                        purchaseNetGarlicVm.StartDateTime = now.AddDays(-now.Day + 1).ToString("yyyy-MM-dd");
                        var nowAddMonth = DateTime.Now.AddMonths(1);
                        purchaseNetGarlicVm.EndDateTime = nowAddMonth.AddDays(-nowAddMonth.Day + 1).AddDays(-1).ToString("yyyy-MM-dd");
                        break;
                    default:
                        purchaseNetGarlicVm.StartDateTime = now.ToString("yyyy-MM-dd");
                        purchaseNetGarlicVm.EndDateTime = now.ToString("yyyy-MM-dd");
                        break;
                }
            }
        }

        private void DPStartTime_OnSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // A manual date change re-selects the matching shortcut, or none, through
            // RefreshShortDate. The end-date picker does the same below.
            this.RefreshShortDate();
        }

        private void DPEndTime_OnSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            this.RefreshShortDate();
        }

        public void RefreshShortDate()
        {
            // The reverse of the shortcut handler. From the current dates it asks
            // TimeCheckUtils.CheckTimeQuantum which period they form, then marks only the shortcut
            // whose Tag equals that value. The bounds are built as in GetSearchTime, except that
            // they stay null when either date is blank.
            var purchaseNetGarlicVm = this.DataContext as PurchaseNetGarlicVM;
            string sTime=null;
            string eTime=null;
            if(!string.IsNullOrWhiteSpace(purchaseNetGarlicVm.StartDateTime) && !string.IsNullOrWhiteSpace(purchaseNetGarlicVm.EndDateTime))
            {
                DateTime sDate = DateTime.Parse(purchaseNetGarlicVm.StartDateTime);
                DateTime eDate = DateTime.Parse(purchaseNetGarlicVm.EndDateTime);
                sTime = sDate.ToString("yyyy-MM-dd");
                eTime = eDate.ToString("yyyy-MM-dd");
            }
            if(!string.IsNullOrWhiteSpace(sTime))
                sTime+= " 00:00:00";
            if(!string.IsNullOrWhiteSpace(eTime))
                eTime +=" 23:59:59";
            TimeQuantum timeQuantum=TimeCheckUtils.CheckTimeQuantum(sTime, eTime);
            int time =(int)timeQuantum;
            // Setting IsSelected can change the list box's selection. When it does,
            // LboxShortcutDate_OnSelectionChanged runs and writes the dates for the newly selected
            // shortcut.
            foreach (ListBoxItem item in this.LboxShortcutDate.Items)
            {
                int itemTagInt  = Convert.ToInt32(item.Tag);
                if (itemTagInt == time)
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
        /// 编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOrderModify_Click(object sender, RoutedEventArgs e)
        {
            // Edit flow: a membership check runs on a new thread. If the check succeeds and Opened
            // equals 1, the membership dialog is shown instead of the editor. Otherwise the order
            // dialog opens for the row's order. If the check reports failure, nothing is shown.
            if (!openTicketed)
            {
                openTicketed = true;
                var thread = new Thread(() =>
                {
                    IMemberCenterService iMemberCenterService = ServiceFactory.GetSerivce<IMemberCenterService>();
                    // Check blocks only the worker thread. openTicketed is cleared right after the
                    // call returns, whatever the result, so the next click can start a new check.
                    CheckMemberDto checkMemberDto = iMemberCenterService.Check();
                    openTicketed = false;
                    if (checkMemberDto.Flag)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            var opened = checkMemberDto.Opened;
                            if (opened == 1)
                            {
                                if (checkMemberDialog == null)
                                {
                                    // Built once and owned by the page's MainWindow, then reused
                                    // on later clicks.
                                    checkMemberDialog = new CheckMemberDialog(Window.GetWindow(this) as MainWindow);
                                }
                                var checkMemberVm = checkMemberDialog.DataContext as CheckMemberVM;
                                checkMemberVm.MemberProductList.Clear();

                                // The product rows are rebuilt from the response each time. The
                                // first product is preselected; a null or empty product list
                                // leaves SelectedMemberProductId as it was.
                                var memberProductDtoList = checkMemberDto.SysMemberProductList;
                                if (memberProductDtoList != null && memberProductDtoList.Count > 0)
                                {
                                    foreach (var memberProductDto in memberProductDtoList)
                                    {
                                        var memberProduct = new MemberProductVM();
                                        memberProduct.Id = memberProductDto.Id;
                                        memberProduct.MemberProductName = memberProductDto.ShortName;
                                        memberProduct.Remark = memberProductDto.Remark;
                                        memberProduct.Recommended = memberProductDto.Recommended;
                                        memberProduct.SalePrice = memberProductDto.SalePrice;
                                        memberProduct.SavePrice = memberProductDto.SavePrice;
                                        checkMemberVm.MemberProductList.Add(memberProduct);
                                    }
                                    checkMemberVm.SelectedMemberProductId = checkMemberVm.MemberProductList.First().Id;
                                }
                                SyteriaDialogHost.Show(checkMemberDialog);
                            }
                            else
                            {
                                // sender is the row's button, and its DataContext is that row's
                                // PurchaseNetGarlicInfoVM. The button stays disabled until the
                                // dialog reports OK or Cancel, so a second editor cannot be opened
                                // from the same row meanwhile.
                                var button = sender as Button;
                                button.IsEnabled = false;
                                var purchaseNetGarlicInfoVm = button.DataContext as PurchaseNetGarlicInfoVM;
                                // The editor always works on the whole order by OrderId, even when
                                // opened from an item row.
                                var purchaseNetGarlicOrderDialog = new PurchaseNetGarlicOrderDialog(purchaseNetGarlicInfoVm.OrderId);
                                purchaseNetGarlicOrderDialog.OkClick += (o) =>
                                {
                                    button.IsEnabled = true;
                                    // After a save, the search reruns from page 1 so that both the
                                    // rows and the summary figures reflect the change.
                                    this.RefreshData();
                                };
                                purchaseNetGarlicOrderDialog.CancelClick += (o) =>
                                {
                                    button.IsEnabled = true;
                                };
                                SyteriaDialogHost.Show(purchaseNetGarlicOrderDialog);
                            }
                        }));
                    }
                });
                thread.Start();
            }
                   
        }
        /// <summary>
        /// 单条数据删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOrderDelete_Click(object sender, RoutedEventArgs e)
        {
            // Summary rows carry OrderItemId -100 and can only delete the whole order, after a
            // confirmation. Item rows open a dialog that offers to remove just that item, by
            // OrderItemId, or the whole order, by OrderId.
            var purchaseNetGarlicInfoVm = (sender as Button).DataContext as PurchaseNetGarlicInfoVM;
            if (purchaseNetGarlicInfoVm.OrderItemId == -100)
            {
                ConfirmBox confirmBox=new ConfirmBox("你在确定要删除吗");
                confirmBox.OkClick += (src, args) =>
                {
                    Staffer staffer = new Staffer(this);
                    // The search reruns from page 1 only when Staffer reports success.
                    staffer.OnSuccess += (control, o) =>
                    {
                        RefreshData();
                    };
                    staffer.DoExecute += (o, d) =>
                    {
                        INetGarlicService netGarlicService =
                            ServiceFactory.GetSerivce<INetGarlicService>();
                        BaseDto baseDto = netGarlicService.RemovePurchaserOrder(
                            purchaseNetGarlicInfoVm.OrderId);
                        d.FromBaseDto(baseDto);
                    };
                    staffer.Start();
                };
                SyteriaDialogHost.Show(confirmBox);
            }
            else
            {
                NetGarlicDeleteOrderDialog netGarlicDeleteOrderDialog = new NetGarlicDeleteOrderDialog();
                // Removes only this row's item, using RemovePurchaseOrderItem with OrderItemId.
                netGarlicDeleteOrderDialog.OkItemClick += (src, args) =>
                {
                    Staffer staffer = new Staffer(this);
                    staffer.OnSuccess += (control, o) =>
                    {
                        RefreshData();
                    };
                    staffer.DoExecute += (o, d) =>
                    {
                        INetGarlicService netGarlicService =
                            ServiceFactory.GetSerivce<INetGarlicService>();
                        BaseDto baseDto = netGarlicService.RemovePurchaseOrderItem(
                            purchaseNetGarlicInfoVm.OrderItemId);
                        d.FromBaseDto(baseDto);
                    };
                    staffer.Start();
                };
                // Removes the order the item belongs to, together with all its rows, using
                // RemovePurchaserOrder with OrderId.
                netGarlicDeleteOrderDialog.OkAllClick += (src, args) =>
                {
                    Staffer staffer = new Staffer(this);
                    staffer.OnSuccess += (control, o) =>
                    {
                        RefreshData();
                    };
                    staffer.DoExecute += (o, d) =>
                    {
                        INetGarlicService netGarlicService =
                            ServiceFactory.GetSerivce<INetGarlicService>();
                        BaseDto baseDto = netGarlicService.RemovePurchaserOrder(
                            purchaseNetGarlicInfoVm.OrderId);
                        d.FromBaseDto(baseDto);
                    };
                    staffer.Start();
                };
                SyteriaDialogHost.Show(netGarlicDeleteOrderDialog);
            }
        }
        private void BtnTagClose_Click(object sender, RoutedEventArgs e)
        {
            // Removes a filter tag. The tag's Code is read as a long id and looked up among the
            // currently ticked items of the box matching its TagType. When a match is found, the
            // item is unticked and the tag removed from SearchTagList. If no ticked item matches,
            // the tag stays. A non-numeric Code makes Convert.ToInt64 throw.
            PurchaseNetGarlicVM purchaseNetGarlicVm = this.DataContext as PurchaseNetGarlicVM;
            SearchTagVM searchTagVm = (sender as Button).DataContext as SearchTagVM;
            if (searchTagVm != null)
            {
                if (searchTagVm.TagType == SearchTagType.FarmType)
                {
                    var selectedFarmTypeVm = this.CLBoxFarmTypeList.SelectedItems.OfType<FarmTypeVM>().ToList();
                    if (purchaseNetGarlicVm.SearchTagList != null && selectedFarmTypeVm != null)
                    {
                        long farmTypeId = Convert.ToInt64(searchTagVm.Code);
                        var farmTypeVm = selectedFarmTypeVm.FirstOrDefault(ftv => ftv.Id == farmTypeId);
                        if (farmTypeVm != null)
                        {
                            this.CLBoxFarmTypeList.SelectedItems.Remove(farmTypeVm);
                            purchaseNetGarlicVm.SearchTagList.Remove(searchTagVm);
                        }
                    }
                }
                else if (searchTagVm.TagType == SearchTagType.Spec)
                {
                    var selectedSpecVmList = this.CLBoxSpecList.SelectedItems.OfType<SpecificationVM>().ToList();
                    if (purchaseNetGarlicVm.SearchTagList != null && selectedSpecVmList != null)
                    {
                        long specId = Convert.ToInt64(searchTagVm.Code);
                        var specVm = selectedSpecVmList.FirstOrDefault(sv => sv.SpecificationId == specId);
                        if (specVm != null)
                        {
                            this.CLBoxSpecList.SelectedItems.Remove(specVm);
                            purchaseNetGarlicVm.SearchTagList.Remove(searchTagVm);
                        }
                    }
                }
                else if (searchTagVm.TagType == SearchTagType.Shipper)
                {
                    var selectedShipperVm = this.CLBoxShipperList.SelectedItems.OfType<ShipperVM>().ToList();
                    if (purchaseNetGarlicVm.SearchTagList != null && selectedShipperVm != null)
                    {
                        long shipperId = Convert.ToInt64(searchTagVm.Code);
                        var shipperVm = selectedShipperVm.FirstOrDefault(shipper => shipper.Id == shipperId);
                        if (shipperVm != null)
                        {
                            this.CLBoxShipperList.SelectedItems.Remove(shipperVm);
                            purchaseNetGarlicVm.SearchTagList.Remove(searchTagVm);
                        }
                    }
                }
                else if(searchTagVm.TagType == SearchTagType.SignleVolume)
                {
                    var selectedSingleVolumeVm = this.CLBoxSingleVolumeList.SelectedItems.OfType<SingleVolumeVM>().ToList();
                    if (purchaseNetGarlicVm.SearchTagList != null && selectedSingleVolumeVm != null)
                    {
                        long singleVolumeId = Convert.ToInt64(searchTagVm.Code);
                        // Package-weight tags are matched on SingleVolumeVM.Id, which holds the
                        // weight value itself, as set in CLBoxSingleVolumeList_OnDropDown.
                        var singleVolumeVm = selectedSingleVolumeVm.FirstOrDefault(sv => sv.Id == singleVolumeId);
                        if (singleVolumeVm != null)
                        {
                            this.CLBoxSingleVolumeList.SelectedItems.Remove(singleVolumeVm);
                            purchaseNetGarlicVm.SearchTagList.Remove(searchTagVm);
                        }
                    }
                }
            }
        }

        private void CLBoxSingleVolumeList_OnDropDown(object sender, RoutedEventArgs e)
        {
            // Package-weight options depend on the chosen dates. The range is sent to
            // GetPurchaseSingleVolume as day bounds, or as empty strings when either date is
            // blank. Each returned value becomes an option whose Id is the value and whose label
            // adds 斤; for example, 10 becomes "10斤".
            PurchaseNetGarlicVM purchaseNetGarlicVm = null;
            string sTime=string.Empty;
            string eTime=string.Empty;
            this.Dispatcher.Invoke(new Action(() =>
            {
                purchaseNetGarlicVm = this.DataContext as PurchaseNetGarlicVM;
                if (!string.IsNullOrWhiteSpace(purchaseNetGarlicVm.StartDateTime) && !string.IsNullOrWhiteSpace(purchaseNetGarlicVm.EndDateTime))
                {
                    DateTime startDate = DateTime.Parse(purchaseNetGarlicVm.StartDateTime);
                    DateTime endDate = DateTime.Parse(purchaseNetGarlicVm.EndDateTime);
                    if (DateTime.Compare(startDate, endDate) > 0)
                    {
                        SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                        return;
                    }
                    eTime = endDate.ToString("yyyy-MM-dd");
                    sTime = startDate.ToString("yyyy-MM-dd");
                }
                if(!string.IsNullOrWhiteSpace(sTime))
                    sTime+=" 00:00:00";
                if(!string.IsNullOrWhiteSpace(eTime))
                    eTime +=" 23:59:59";
            }));
            INetGarlicService netGarlicService = ServiceFactory.GetSerivce<INetGarlicService>();
            var singleVolumeList=netGarlicService.GetPurchaseSingleVolume(sTime,eTime);
            // Unlike the other dropdowns, only Flag is checked here. A successful empty result
            // therefore removes every option.
            if (singleVolumeList.Flag)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    foreach (var singleVolume in singleVolumeList)
                    {
                        // Values already listed are kept, so their labels are not rebuilt.
                        if (!purchaseNetGarlicVm.SingleVolumeVMList.Any(sv => sv.Id==singleVolume))
                        {
                            var singleVolumeVm = new SingleVolumeVM();
                            singleVolumeVm.Id = singleVolume;
                            singleVolumeVm.VolumeName = Convert.ToString(singleVolume)+"斤";
                            purchaseNetGarlicVm?.SingleVolumeVMList.Add(singleVolumeVm);
                        }
                    }
                    for (int i = 0; i < purchaseNetGarlicVm.SingleVolumeVMList.Count; i++)
                    {
                        var singleVolumeVm = purchaseNetGarlicVm.SingleVolumeVMList[i];
                        if (!singleVolumeList.Any(v => v == singleVolumeVm.Id))
                        {
                            purchaseNetGarlicVm.SingleVolumeVMList.Remove(singleVolumeVm);
                            i--;
                        }
                    }
                }));
            }
        }
        private void CLBoxSingleVolumeList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            var purchaseNetGarlicVm = this.DataContext as PurchaseNetGarlicVM;
            // SyncSingleVolume receives the whole current set of ticked weights.
            purchaseNetGarlicVm.SyncSingleVolume(this.CLBoxSingleVolumeList.SelectedItems.OfType<SingleVolumeVM>().ToList());
        }

        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            this.ReSet();
        }

        public void ReSet()
        {
            // Restores the default filters without running a search. It selects the today
            // shortcut, whose selection handler sets both dates to today, then clears the farmer
            // name, all tags and the ticks in all four check-list boxes. RefreshData(true) both
            // resets and searches.
            var purchaseNetGarlicVm = this.DataContext as PurchaseNetGarlicVM;
            foreach (ListBoxItem item in this.LboxShortcutDate.Items)
            {
                // Stops at the first item whose Tag equals TimeQuantum.Current.
                var itemInt = Convert.ToInt32(item.Tag);
                if (itemInt == (int)TimeQuantum.Current)
                {
                    item.IsSelected = true;
                    break;
                }
            }
            purchaseNetGarlicVm.FarmerName = String.Empty;
            purchaseNetGarlicVm.SearchTagList.Clear();
            if (this.CLBoxShipperList.SelectedItems != null && this.CLBoxShipperList.SelectedItems.Count>0)
                this.CLBoxShipperList.SelectedItems.Clear();
            if (this.CLBoxFarmTypeList.SelectedItems != null && this.CLBoxFarmTypeList.SelectedItems.Count>0)
                this.CLBoxFarmTypeList.SelectedItems.Clear();
            if (this.CLBoxSpecList.SelectedItems != null && this.CLBoxSpecList.SelectedItems.Count>0)
                this.CLBoxSpecList.SelectedItems.Clear();
            if (this.CLBoxSingleVolumeList.SelectedItems != null && this.CLBoxSingleVolumeList.SelectedItems.Count>0)
                this.CLBoxSingleVolumeList.SelectedItems.Clear();
        }

        private void BtnExpoertExcel_Click(object sender, RoutedEventArgs e)
        {
            // The export asks for the target .xls file first, then validates the dates and builds
            // the same filter strings as RefreshData. If a date alert appears, it comes after a
            // file has been chosen, and nothing is written.
            SaveFileDialog saveFileDialog=new SaveFileDialog();
            saveFileDialog.Filter = "files(*.xls)|*.xls";
            saveFileDialog.FileName = "NetGralicPurchaser.xls";
            // ShowDialog returns a nullable bool. Only an explicit true continues; cancelling or
            // closing the dialog leaves the method doing nothing.
            Nullable<bool> result =saveFileDialog.ShowDialog();
            if (result == true)
            {
                PurchaseNetGarlicVM purchaseNetGarlicVm = this.DataContext as PurchaseNetGarlicVM;
                if ((string.IsNullOrWhiteSpace(purchaseNetGarlicVm.StartDateTime) && !string.IsNullOrWhiteSpace(purchaseNetGarlicVm.EndDateTime)) ||
                    (!string.IsNullOrWhiteSpace(purchaseNetGarlicVm.StartDateTime) && string.IsNullOrWhiteSpace(purchaseNetGarlicVm.EndDateTime)))
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }
                var timeDic = this.GetSearchTime();
                string sTime = timeDic["sTime"];
                string eTime = timeDic["eTime"];
                if ((!string.IsNullOrWhiteSpace(sTime) && !string.IsNullOrWhiteSpace(eTime)) && DateTime.Compare(DateTime.Parse(sTime), DateTime.Parse(eTime)) > 0)
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }
                string farmName = purchaseNetGarlicVm.FarmerName;
                string farmTypeIds = string.Empty;
                string specificationIds = string.Empty;
                string singleVolumes = string.Empty;
                string shipperIds = string.Empty;
                string shipperNames = string.Empty;
                //包重量
                var svList = purchaseNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume).Select(st => st.Code).ToList();
                if (svList != null && svList.Count > 0)
                {
                    singleVolumes = String.Join(",", svList);
                }
                //类型
                var ftList = purchaseNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.Code).ToList();
                if (ftList != null && ftList.Count > 0)
                {
                    farmTypeIds = String.Join(",", ftList);
                }
                //规格
                var specList = purchaseNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.Spec).Select(st => st.Code).ToList();
                if (specList != null && specList.Count > 0)
                {
                    specificationIds = String.Join(",", specList);
                }
                //供应商Id
                var shipperList = purchaseNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).Select(st => st.Code).ToList();
                if (shipperList != null && shipperList.Count > 0)
                {
                    shipperIds = String.Join(",", shipperList);
                }

                Staffer staffer = new Staffer(this);
                staffer.DoExecute += (o, d) =>
                {
                    INetGarlicService netGarlicService = ServiceFactory.GetSerivce<INetGarlicService>();
                    // Fetches all matching orders as page 1, with a page size of ResultSumCount +
                    // 1000. ResultSumCount holds the SumOrderCount stored by the last RefreshData,
                    // so up to 1000 orders added since then still fit in this single page.
                    ListPageDto<NetGarlicPurchaseOrderDto> listPageDto=netGarlicService.GetPurchaseOrderPage(sTime, eTime, farmName, farmTypeIds,
                        specificationIds, singleVolumes, shipperIds, shipperNames,
                        1,purchaseNetGarlicVm.ResultSumCount+1000);
                    if (listPageDto.Flag)
                    {
                        List<NetGarlicPurchaseOrderDto> purchaserOrderListInfoDtoList = listPageDto.Data;
                        // Rows are collected into a local list rather than the grid's list, so the
                        // export leaves the display unchanged. These rows also carry AddTime,
                        // which the grid rows do not set.
                        List<PurchaseNetGarlicInfoVM> purchaseNetGarlicInfoVmList=new List<PurchaseNetGarlicInfoVM>();
                        // The box selection counts must be read on the UI thread, so the whole row
                        // build runs inside Invoke. The workbook is filled afterwards, outside it.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            var isAllSpec = (this.CLBoxSpecList.SelectedItems.Count == 0 ||
                                             this.CLBoxSpecList.SelectedItems.Count ==
                                             purchaseNetGarlicVm.SpecificationVMList.Count)
                                            && (this.CLBoxSingleVolumeList.SelectedItems.Count == 0 ||
                                                this.CLBoxSingleVolumeList.SelectedItems.Count ==
                                                purchaseNetGarlicVm.SingleVolumeVMList.Count);
                            if (purchaserOrderListInfoDtoList != null && purchaserOrderListInfoDtoList.Count > 0)
                            {
                                if (isAllSpec)
                                {
                                    foreach (var purchaserOrderDto in purchaserOrderListInfoDtoList)
                                    {
                                        var purchaseNetGarlicInfoVm = new PurchaseNetGarlicInfoVM();
                                        purchaseNetGarlicInfoVm.OrderId = purchaserOrderDto.Id;
                                        purchaseNetGarlicInfoVm.OrderItemId = -100;
                                        purchaseNetGarlicInfoVm.SpecificationId = -100;
                                        purchaseNetGarlicInfoVm.SpecificationName = "全部";
                                        purchaseNetGarlicInfoVm.FarmerName = purchaserOrderDto.FarmerName;
                                        purchaseNetGarlicInfoVm.FarmTypeId = purchaserOrderDto.FarmTypeId;
                                        purchaseNetGarlicInfoVm.FarmTypeName = purchaserOrderDto.FarmTypeName;
                                        purchaseNetGarlicInfoVm.PurchaseTime = purchaserOrderDto.OrderTime;
                                        purchaseNetGarlicInfoVm.OrderNumber = purchaserOrderDto.OrderNumber;
                                        purchaseNetGarlicInfoVm.UnitVolume = "全部";
                                        purchaseNetGarlicInfoVm.UnitPrice = Math.Round(purchaserOrderDto.TotalPrice / purchaserOrderDto.TotalVolume,4);
                                        purchaseNetGarlicInfoVm.Volume = purchaserOrderDto.TotalVolume;
                                        purchaseNetGarlicInfoVm.Shipper = purchaserOrderDto.ShipperName;
                                        purchaseNetGarlicInfoVm.Money = purchaserOrderDto.TotalPrice;
                                        purchaseNetGarlicInfoVm.AddTime = purchaserOrderDto.AddTime;
                                        purchaseNetGarlicInfoVmList.Add(purchaseNetGarlicInfoVm);
                                    }
                                }
                                else
                                {
                                    foreach (var purchaserOrderDto in purchaserOrderListInfoDtoList)
                                    {
                                        var orderItemDtoList = purchaserOrderDto.NetGarlicPurchaseOrderItemList;
                                        foreach (var orderItemDto in orderItemDtoList)
                                        {
                                            var purchaseNetGarlicInfoVm = new PurchaseNetGarlicInfoVM();
                                            purchaseNetGarlicInfoVm.OrderId = purchaserOrderDto.Id;
                                            purchaseNetGarlicInfoVm.OrderItemId = orderItemDto.Id;
                                            purchaseNetGarlicInfoVm.SpecificationId = orderItemDto.SpecificationId;
                                            purchaseNetGarlicInfoVm.SpecificationName = orderItemDto.SpecificationName;
                                            purchaseNetGarlicInfoVm.FarmerName = purchaserOrderDto.FarmerName;
                                            purchaseNetGarlicInfoVm.FarmTypeId = purchaserOrderDto.FarmTypeId;
                                            purchaseNetGarlicInfoVm.FarmTypeName = purchaserOrderDto.FarmTypeName;
                                            purchaseNetGarlicInfoVm.PurchaseTime = purchaserOrderDto.OrderTime;
                                            purchaseNetGarlicInfoVm.OrderNumber = purchaserOrderDto.OrderNumber;
                                            purchaseNetGarlicInfoVm.UnitVolume = Convert.ToString(orderItemDto.SingleVolume);
                                            purchaseNetGarlicInfoVm.UnitPrice = orderItemDto.UnitPrice;
                                            purchaseNetGarlicInfoVm.Volume = orderItemDto.Volume;
                                            purchaseNetGarlicInfoVm.Shipper = purchaserOrderDto.ShipperName;
                                            purchaseNetGarlicInfoVm.Money = orderItemDto.Price;
                                            purchaseNetGarlicInfoVm.AddTime = purchaserOrderDto.AddTime;
                                            purchaseNetGarlicInfoVmList.Add(purchaseNetGarlicInfoVm);
                                        }
                                    }
                                }
                            }
                        }));
                        //去写入excel
                         //准备写入excel
                        HSSFWorkbook hssfWorkbook = new HSSFWorkbook();
                        // NPOI's HSSF classes write the binary .xls format, matching the dialog
                        // filter. Row 0 holds the ten column headers, and data starts at row 1 in
                        // the same column order.
                        ISheet hssfSheet = hssfWorkbook.CreateSheet("收购单");
                        //预设第一行
                        IRow row = hssfSheet.CreateRow(0);
                        row.CreateCell(0).SetCellValue("姓名");
                        row.CreateCell(1).SetCellValue("时间");
                        row.CreateCell(2).SetCellValue("类型");
                        row.CreateCell(3).SetCellValue("规格");
                        row.CreateCell(4).SetCellValue("单价");
                        row.CreateCell(5).SetCellValue("每件重量");
                        row.CreateCell(6).SetCellValue("重量");
                        row.CreateCell(7).SetCellValue("金额");
                        row.CreateCell(8).SetCellValue("收购商");
                        row.CreateCell(9).SetCellValue("创建时间");
                        //预设数据
                        int rowIndex = 1;
                        // rowIndex is incremented after each use, so rows follow one another with
                        // no gaps. Summary and item rows are written in the order built above.
                        foreach (var purchaseNetGarlicInfoVm in purchaseNetGarlicInfoVmList)
                        {
                            IRow currentRow = hssfSheet.CreateRow(rowIndex++);
                            currentRow.CreateCell(0, CellType.String).SetCellValue(purchaseNetGarlicInfoVm.FarmerName); //姓名
                            currentRow.CreateCell(1, CellType.String).SetCellValue(purchaseNetGarlicInfoVm.PurchaseTime); //时间
                            currentRow.CreateCell(2, CellType.String).SetCellValue(purchaseNetGarlicInfoVm.FarmTypeName);//类型
                            currentRow.CreateCell(3, CellType.String).SetCellValue(purchaseNetGarlicInfoVm.SpecificationName);//规格！
                            currentRow.CreateCell(4, CellType.String).SetCellValue(purchaseNetGarlicInfoVm.UnitPrice);//单价
                            currentRow.CreateCell(5, CellType.String).SetCellValue(purchaseNetGarlicInfoVm.UnitVolume);//每件重量
                            currentRow.CreateCell(6, CellType.String).SetCellValue(purchaseNetGarlicInfoVm.Volume);//重量
                            currentRow.CreateCell(7, CellType.String).SetCellValue(purchaseNetGarlicInfoVm.Money);//金额
                            currentRow.CreateCell(8, CellType.String).SetCellValue(purchaseNetGarlicInfoVm.Shipper);//收购商
                            currentRow.CreateCell(9, CellType.String).SetCellValue(purchaseNetGarlicInfoVm.AddTime);//创建时间
                        }
                        FileStream fileStream = null;
                        try
                        {
                            // FileMode.Create replaces an existing file of the same name. If the
                            // file cannot be opened or written, listPageDto gets Code 500 and a
                            // message, and Staffer receives them below.
                            fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create);
                            hssfWorkbook.Write(fileStream);
                            fileStream.Close();
                        }
                        catch (Exception exception)
                        {
                            listPageDto.Code = 500;
                            listPageDto.Mistake = "文件不存或文件被占用，请检测之后在试";
                        }
                        finally
                        {
                            // The workbook is closed whether or not the write succeeded.
                            hssfWorkbook.Close();
                        }
                    }
                    // Reports either the fetch result or the write error set above. When Flag is
                    // false, no file is written.
                    d.FromBaseDto(listPageDto);
                    
                };
                staffer.Start();
            }
        }

        private void DGPurchaserOrderList_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Loads the next page when a vertical scroll ends exactly at the bottom, where
            // VerticalOffset equals ScrollableHeight. Events with no vertical movement, such as
            // horizontal scrolls, are ignored by the VerticalChange check.
            ScrollViewer scrollViewer= e.OriginalSource as ScrollViewer;
            if (e.VerticalChange != 0)
            {
                double currentVerticalPosition = e.VerticalOffset;
                double maxVerticalPosition = scrollViewer.ScrollableHeight;
                if (currentVerticalPosition == maxVerticalPosition)
                {
                    //到达底部
                    if (canRefreshPage)
                    {
                        // Cleared before the load starts, so further scroll events at the bottom
                        // do not start duplicate requests for the same page.
                        canRefreshPage = false;
                        RefreshPageData();
                    }
                }
            }
        }

        public void RefreshPageData()
        {
            // Loads the next page of the current search and appends it to the grid. The filters
            // are read again from the view model at this point. If the dates fail validation, an
            // alert is shown and canRefreshPage stays false until the next search.
            string sTime;
            string eTime;
            PurchaseNetGarlicVM purchaseNetGarlicVm = this.DataContext as PurchaseNetGarlicVM;
            if ((string.IsNullOrWhiteSpace(purchaseNetGarlicVm.StartDateTime) && !string.IsNullOrWhiteSpace(purchaseNetGarlicVm.EndDateTime)) ||
                (!string.IsNullOrWhiteSpace(purchaseNetGarlicVm.StartDateTime) && string.IsNullOrWhiteSpace(purchaseNetGarlicVm.EndDateTime)))
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }
            Dictionary<string, string> timeDic = this.GetSearchTime();
            sTime = timeDic["sTime"];
            eTime = timeDic["eTime"];
            if ((!string.IsNullOrWhiteSpace(sTime) && !string.IsNullOrWhiteSpace(eTime)) && DateTime.Compare(DateTime.Parse(sTime), DateTime.Parse(eTime)) > 0)
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }

            string farmName = purchaseNetGarlicVm.FarmerName;
            string farmTypeIds = string.Empty;
            string specificationIds = string.Empty;
            string singleVolumes = string.Empty;
            string shipperIds = string.Empty;
            string shipperNames = string.Empty;
            //包重量
            var svList = purchaseNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume).Select(st => st.Code).ToList();
            if (svList != null && svList.Count > 0)
            {
                singleVolumes = String.Join(",", svList);
            }
            //类型
            var ftList = purchaseNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.Code).ToList();
            if (ftList != null && ftList.Count > 0)
            {
                farmTypeIds = String.Join(",", ftList);
            }
            //规格
            var specList = purchaseNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.Spec).Select(st => st.Code).ToList();
            if (specList != null && specList.Count > 0)
            {
                specificationIds = String.Join(",", specList);
            }
            //供应商
            var shipperList = purchaseNetGarlicVm.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).Select(st => st.Code).ToList();
            if (shipperList != null && shipperList.Count > 0)
            {
                shipperIds = String.Join(",", shipperList);
            }
            // PageIndex advances before the request, so the first scroll after a search asks for
            // page 2. It is not moved back if the page is later discarded or the call fails.
            int pageIndex = ++purchaseNetGarlicVm.PageIndex;
            // Captured now and compared on the UI thread once the page arrives.
            int version = searchVersion;

            new Thread(new System.Threading.ThreadStart(() =>
            {
                // Each load holds the lock through both the service call and the synchronous
                // Invoke that appends its rows, so page loads never overlap.
                lock (loadPageDataLock)
                {
                    INetGarlicService netGarlicService = ServiceFactory.GetSerivce<INetGarlicService>();
                    var listPage = netGarlicService.GetPurchaseOrderPage(sTime, eTime, farmName, farmTypeIds,
                        specificationIds, singleVolumes, shipperIds, shipperNames, pageIndex,
                        30);
                    List<NetGarlicPurchaseOrderDto> purchaserOrderListInfoDtoList = listPage.Data;
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // If a search started after this load began, the page is stale and is
                        // dropped. Neither the list nor canRefreshPage is touched.
                        if (version != searchVersion) return;
                        var isAllSpec = (CLBoxSpecList.SelectedItems.Count == 0 ||
                                         CLBoxSpecList.SelectedItems.Count ==
                                         purchaseNetGarlicVm.SpecificationVMList.Count)
                                        && (CLBoxSingleVolumeList.SelectedItems.Count == 0 ||
                                            CLBoxSingleVolumeList.SelectedItems.Count ==
                                            purchaseNetGarlicVm.SingleVolumeVMList.Count);
                        // Rows are added to the existing list, not replacing it. They are built
                        // the same way as in RefreshData, so summary-row and item-row pages follow
                        // the same isAllSpec rule.
                        if (purchaserOrderListInfoDtoList != null && purchaserOrderListInfoDtoList.Count > 0)
                        {
                            if (isAllSpec)
                            {
                                foreach (var purchaserOrderDto in purchaserOrderListInfoDtoList)
                                {
                                    var orderItemDtoList = purchaserOrderDto.NetGarlicPurchaseOrderItemList;
                                    var purchaseNetGarlicInfoVm = new PurchaseNetGarlicInfoVM();
                                    purchaseNetGarlicInfoVm.OrderId = purchaserOrderDto.Id;
                                    purchaseNetGarlicInfoVm.OrderItemId = -100;
                                    purchaseNetGarlicInfoVm.SpecificationId = -100;
                                    purchaseNetGarlicInfoVm.SpecificationName = "全部";
                                    purchaseNetGarlicInfoVm.FarmerName = purchaserOrderDto.FarmerName;
                                    purchaseNetGarlicInfoVm.FarmTypeId = purchaserOrderDto.FarmTypeId;
                                    purchaseNetGarlicInfoVm.FarmTypeName = purchaserOrderDto.FarmTypeName;
                                    purchaseNetGarlicInfoVm.PurchaseTime = purchaserOrderDto.OrderTime;
                                    purchaseNetGarlicInfoVm.OrderNumber = purchaserOrderDto.OrderNumber;
                                    purchaseNetGarlicInfoVm.UnitVolume = "全部";
                                    purchaseNetGarlicInfoVm.UnitPrice = Math.Round(purchaserOrderDto.TotalPrice / purchaserOrderDto.TotalVolume,4);
                                    purchaseNetGarlicInfoVm.Volume = purchaserOrderDto.TotalVolume;
                                    purchaseNetGarlicInfoVm.Shipper = purchaserOrderDto.ShipperName;
                                    purchaseNetGarlicInfoVm.Money = purchaserOrderDto.TotalPrice;
                                    purchaseNetGarlicVm.PurchaseNetGarlicInfoList.Add(purchaseNetGarlicInfoVm);
                                }
                            }
                            else
                            {
                                foreach (var purchaserOrderDto in purchaserOrderListInfoDtoList)
                                {
                                    var orderItemDtoList = purchaserOrderDto.NetGarlicPurchaseOrderItemList;
                                    foreach (var orderItemDto in orderItemDtoList)
                                    {
                                        var purchaseNetGarlicInfoVm = new PurchaseNetGarlicInfoVM();
                                        purchaseNetGarlicInfoVm.OrderId = purchaserOrderDto.Id;
                                        purchaseNetGarlicInfoVm.OrderItemId = orderItemDto.Id;
                                        purchaseNetGarlicInfoVm.SpecificationId = orderItemDto.SpecificationId;
                                        purchaseNetGarlicInfoVm.SpecificationName = orderItemDto.SpecificationName;
                                        purchaseNetGarlicInfoVm.FarmerName = purchaserOrderDto.FarmerName;
                                        purchaseNetGarlicInfoVm.FarmTypeId = purchaserOrderDto.FarmTypeId;
                                        purchaseNetGarlicInfoVm.FarmTypeName = purchaserOrderDto.FarmTypeName;
                                        purchaseNetGarlicInfoVm.PurchaseTime = purchaserOrderDto.OrderTime;
                                        purchaseNetGarlicInfoVm.OrderNumber = purchaserOrderDto.OrderNumber;
                                        purchaseNetGarlicInfoVm.UnitVolume = Convert.ToString(orderItemDto.SingleVolume);
                                        purchaseNetGarlicInfoVm.UnitPrice = orderItemDto.UnitPrice;
                                        purchaseNetGarlicInfoVm.Volume = orderItemDto.Volume;
                                        purchaseNetGarlicInfoVm.Shipper = purchaserOrderDto.ShipperName;
                                        purchaseNetGarlicInfoVm.Money = orderItemDto.Price;
                                        purchaseNetGarlicVm.PurchaseNetGarlicInfoList.Add(purchaseNetGarlicInfoVm);
                                    }
                                }
                            }
                        }
                        // A full page of 30 orders may mean more follow, so scroll loading is
                        // re-enabled. A shorter page or a failed call leaves it off, which ends
                        // paging for this search. The count is of orders, not of grid rows.
                        if (listPage.Flag && purchaserOrderListInfoDtoList != null)
                        {
                            if(purchaserOrderListInfoDtoList.Count >= 30)
                                canRefreshPage = true;
                        }
                    }));
                }
            })).Start();
        }

        private Dictionary<string, string> GetSearchTime()
        {
            // Turns the view model's date strings into the bounds sent to the service. Both dates
            // are parsed and rewritten as yyyy-MM-dd; the start then gets 00:00:00 and the end
            // 23:59:59, so the whole end day is included. If either date is blank, both results
            // are empty strings, meaning no time filter. Callers read the keys "sTime" and
            // "eTime".
            PurchaseNetGarlicVM purchaseNetGarlicVm = this.DataContext as PurchaseNetGarlicVM;
            string sTime = string.Empty;
            string eTime = string.Empty;
            if (!string.IsNullOrWhiteSpace(purchaseNetGarlicVm.StartDateTime) && !string.IsNullOrWhiteSpace(purchaseNetGarlicVm.EndDateTime))
            {
                // DateTime.Parse uses the current culture and throws FormatException on text it
                // cannot read. This method does not catch it.
                DateTime startDate = DateTime.Parse(purchaseNetGarlicVm.StartDateTime);
                DateTime endDate = DateTime.Parse(purchaseNetGarlicVm.EndDateTime);
                sTime = startDate.ToString("yyyy-MM-dd");
                eTime = endDate.ToString("yyyy-MM-dd");
            }
            if (!string.IsNullOrWhiteSpace(sTime))
                sTime += " 00:00:00";
            if (!string.IsNullOrWhiteSpace(eTime))
                eTime += " 23:59:59";
            return new Dictionary<string, string>()
            {
                {"sTime", sTime},
                {"eTime", eTime}
            };
        }
    }
}
