/*
 * Shows remaining raw-garlic stock rows, each with purchase, sale and remaining weight, amount and
 * average price per shipper, farm type and specification, filtered by an optional date range and
 * by search tags chosen in three check-list drop-downs. Refresh checks the filters, asks
 * IRawGarlicService for page 1 of 30 rows and replaces the grid rows and footer totals. Scrolling
 * to the bottom calls RefreshPageData, which fetches the next 30 rows on a new thread and appends
 * them. The two fields coordinate this: canRefreshPage allows one page load at a time and stops
 * after a short page, and searchVersion drops a late page once a newer Refresh has run. Export
 * runs the same filters without paging and writes every row to an .xls file through NPOI.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.Skin.Windows;
using Syteria.ViewModel;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Purchase.RawGarlic
{
    /// <summary>
    /// OverstockRawGarlicPage.xaml 的交互逻辑
    /// </summary>
    public partial class OverstockRawGarlicPage : UserControl, IPage
    {
        /// <summary>
        /// Gate for loading on scroll. The scroll handler clears it before calling RefreshPageData.
        /// Only Refresh or a page that comes back full with 30 rows sets it again, so a short,
        /// failed or null page stops further loading until the next Refresh.
        /// </summary>
        private bool canRefreshPage = true;
        /// <summary>
        /// Bumped by every Refresh. RefreshPageData captures it before sending its request and
        /// compares it on the UI thread when rows arrive, so a page fetched before a newer Refresh
        /// is dropped instead of appended.
        /// </summary>
        private int searchVersion;

        public OverstockRawGarlicPage()
        {
            InitializeComponent();
        }

        #region IPage 成员

        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh()
        {
            // Every handler here expects DataContext to be an OverstockRawGarlicVM; with anything
            // else the as-cast yields null and the next member access throws.
            OverstockRawGarlicVM overstockRawGarlicVM = this.DataContext as OverstockRawGarlicVM;

            //2016-07-13（防止刷新的时候当前页不是第一页造成默认第一页的数据看不到，因而需要强制每次查询都让页码为1）
            overstockRawGarlicVM.PageIndex = 1;
            // Done before validation, so even a Refresh rejected below still drops pending
            // next-page rows and re-arms scroll loading.
            searchVersion++;
            this.canRefreshPage = true;

            // A date range counts only when both ends are filled. Exactly one blank end is
            // rejected here, while both blank means no date filter and leaves sTime and eTime
            // empty.
            if (string.IsNullOrWhiteSpace(overstockRawGarlicVM.StartDateTime) && !string.IsNullOrWhiteSpace(overstockRawGarlicVM.EndDateTime) ||
                (!string.IsNullOrWhiteSpace(overstockRawGarlicVM.StartDateTime) && string.IsNullOrWhiteSpace(overstockRawGarlicVM.EndDateTime)))
            {
                // The alert is shown and nothing is queried, but PageIndex has already been reset
                // to 1 and searchVersion bumped.
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }

            string sTime = string.Empty;
            string eTime = string.Empty;

            if (!string.IsNullOrWhiteSpace(overstockRawGarlicVM.StartDateTime) && !string.IsNullOrWhiteSpace(overstockRawGarlicVM.EndDateTime))
            {
                // DateTime.Parse reads the text with the current culture and throws
                // FormatException if it cannot parse it.
                DateTime startDateTime = DateTime.Parse(overstockRawGarlicVM.StartDateTime);
                DateTime endDateTime = DateTime.Parse(overstockRawGarlicVM.EndDateTime);

                // A start later than the end is rejected. Equal dates pass and give a one-day
                // range.
                if (DateTime.Compare(startDateTime, endDateTime) > 0)
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }

                //转换时间格式
                sTime = startDateTime.ToString("yyyy-MM-dd");
                // The time of day is dropped here and added back below as 00:00:00 for the start
                // and 23:59:59 for the end, so both end days count in full. Picking the same day
                // for both ends, at any clock time, sends that day's 00:00:00 through 23:59:59.
                eTime = endDateTime.ToString("yyyy-MM-dd");
            }

            //追加详细开始时间
            if (!string.IsNullOrWhiteSpace(sTime))
               sTime += " 00:00:00";

            //追加详细结束时间
            if (!string.IsNullOrWhiteSpace(eTime))
               eTime += " 23:59:59";

            // Each filter goes to the service as a comma-separated list of tag codes, left empty
            // when no tag of that type is chosen. shipperNames is never filled and always goes out
            // empty.
            string farmTypeIds = string.Empty;
            string specificationIds = string.Empty;
            string shipperIds = string.Empty;
            string shipperNames = string.Empty;

            // Example: farm-type tags with codes 3 and 7 give farmTypeIds "3,7", in the order the
            // tags sit in SearchTagList.
            List<string> farmTypeIdList = overstockRawGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.Code).ToList();
            if (farmTypeIdList != null && farmTypeIdList.Count > 0)
            {
                farmTypeIds = string.Join(",", farmTypeIdList);
            }

            List<string> specIdList = overstockRawGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.Spec).Select(st => st.Code).ToList();
            if (specIdList != null && specIdList.Count > 0)
            {
                specificationIds = string.Join(",", specIdList);
            }

            List<string> shipperIdList = overstockRawGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).Select(st => st.Code).ToList();
            if (shipperIdList != null && shipperIdList.Count > 0)
            {
                shipperIds = string.Join(",", shipperIdList);
            }

            // Copied to a local so the handler uses the page number fixed here, which is always 1
            // in Refresh.
            int pageIndex = overstockRawGarlicVM.PageIndex;
            Staffer staffer = new Staffer(this);
            // The query runs in the Staffer's DoExecute handler, and the view-model collections
            // are changed only through Dispatcher.Invoke.
            staffer.DoExecute += new Action<object, Staffer.StafferReport>((o, d) =>
            {
                IRawGarlicService svr = ServiceFactory.GetSerivce<IRawGarlicService>();
                // Page size 30 must match the size RefreshPageData requests and its full-page
                // test, or scroll pages would overlap or skip rows.
                RawGarlicRemainRootDto rawGarlicRemainRootDto = svr.GetRemain(sTime, eTime, farmTypeIds, specificationIds, shipperIds, shipperNames, pageIndex, 30);

                // If the response has no ListPage or no Data, the current rows and totals are left
                // as they were. A present Data list, even an empty one, clears the grid.
                if (rawGarlicRemainRootDto.ListPage != null && rawGarlicRemainRootDto.ListPage.Data != null)
                {
                    List<ShipperProductDto> purchaserOrderListInfoDtoList = rawGarlicRemainRootDto.ListPage.Data;
                    // Rows are built inside Dispatcher.Invoke so the view-model collection is
                    // changed on the UI thread.
                    this.Dispatcher.Invoke(() =>
                    {
                        // Replaces rather than appends, because this is page 1 of a new search.
                        overstockRawGarlicVM.OverstockRawGarlicInfoList.Clear();
                        if (purchaserOrderListInfoDtoList.Count > 0)
                        {
                            foreach (ShipperProductDto it in purchaserOrderListInfoDtoList)
                            {
                                // Field-by-field copy from the DTO: the TotalPrice values go to
                                // the Money fields and the Remain values go to the Over fields.
                                // The same mapping appears again in the export and in
                                // RefreshPageData, so a new column must be added in all three
                                // places.
                                OverstockRawGarlicInfoVM overstockRawGarlicInfoVM = new OverstockRawGarlicInfoVM();
                                overstockRawGarlicInfoVM.Id = it.Id;
                                overstockRawGarlicInfoVM.ShipperId = it.ShipperId;
                                overstockRawGarlicInfoVM.ShipperName = it.ShipperName;
                                overstockRawGarlicInfoVM.SpecificationId = it.SpecificationId;
                                overstockRawGarlicInfoVM.SpecificationName = it.SpecificationName;
                                overstockRawGarlicInfoVM.FarmTypeId = it.FarmTypeId;
                                overstockRawGarlicInfoVM.FarmTypeName = it.FarmTypeName;
                                overstockRawGarlicInfoVM.AddTime = it.AddTime;
                                overstockRawGarlicInfoVM.LastUpdateTime = it.LastUpdateTime;

                                //采购
                                overstockRawGarlicInfoVM.PurchaseVolume = it.PurchaseVolume;
                                overstockRawGarlicInfoVM.PurchaseTunnage = it.PurchaseTunnage;
                                overstockRawGarlicInfoVM.PurchaseAvgPrice = it.PurchaseAvgPrice;
                                overstockRawGarlicInfoVM.PurchaseMoney = it.PurchaseTotalPrice;

                                //出售
                                overstockRawGarlicInfoVM.SaleTunnage = it.SaleTunnage;
                                overstockRawGarlicInfoVM.SaleVolume = it.SaleVolume;
                                overstockRawGarlicInfoVM.SaleAvgPrice = it.SaleAvgPrice;
                                overstockRawGarlicInfoVM.SaleMoney = it.SaleTotalPrice;

                                //余货
                                overstockRawGarlicInfoVM.OverTunnage = it.RemainTunnage;
                                overstockRawGarlicInfoVM.OverVolume = it.RemainVolume;
                                overstockRawGarlicInfoVM.OverAvgPrice = it.RemainAvgPrice;

                                overstockRawGarlicVM.OverstockRawGarlicInfoList.Add(overstockRawGarlicInfoVM);
                            }
                        }
                        //设置余货统计数据
                        overstockRawGarlicVM.ResultOverTunnage = rawGarlicRemainRootDto.SumRemainTunnage;
                        // Footer totals come from the root DTO's Sum fields rather than being
                        // added up from the rows on this page.
                        overstockRawGarlicVM.ResultOverVolume = rawGarlicRemainRootDto.SumRemainVolume;
                        overstockRawGarlicVM.ResultOverAvgPrice = rawGarlicRemainRootDto.SumRemainAvgPrice;

                        //加载当前页的首条数据
                        if (DGRemainOrderList.Items.Count > 0)
                        {
                            // The first row is scrolled into view so a new search starts at the
                            // top. canRefreshPage is set again here, although Refresh already set
                            // it.
                            this.canRefreshPage = true;
                            DGRemainOrderList.ScrollIntoView(DGRemainOrderList.Items[0]);
                        }
                    });
                }

                // The response goes to the Staffer's report whether or not it held data.
                d.FromBaseDto(rawGarlicRemainRootDto);
            });
            staffer.Start();
        }

        /// <summary>
        /// 片段导航
        /// </summary>
        /// <param name="e"></param>
        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
        }

        /// <summary>
        /// 从本页跳转
        /// </summary>
        /// <param name="e"></param>
        public void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        /// <summary>
        /// 跳转至本页
        /// </summary>
        /// <param name="e"></param>
        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // Each navigation to the page reloads from page 1 with whatever filters the view model
            // still holds.
            Refresh();
        }
        /// <summary>
        /// 从本页跳转前
        /// </summary>
        /// <param name="e"></param>
        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        #endregion

        #region 页面控件事件

        /// <summary>
        /// Opens the detail dialog for the clicked row, keyed by its shipper and farm type only;
        /// the row's specification is not passed.
        /// </summary>
        private void BtnScan_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is cast to the row view model it belongs to.
            OverstockRawGarlicInfoVM overstockRawGarlicInfoVM = (sender as Button).DataContext as OverstockRawGarlicInfoVM;
            long shipperId = overstockRawGarlicInfoVM.ShipperId;
            long farmTypeId = overstockRawGarlicInfoVM.FarmTypeId;
            OverstockRawGarlicDetailDialog dialog = new OverstockRawGarlicDetailDialog(shipperId, farmTypeId);
            SyteriaDialogHost.Show(null, dialog);
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Search reuses Refresh, so it restarts at page 1 and drops any pending next-page
            // load.
            Refresh();
        }

        /// <summary>
        /// Reloads the specification choices each time the drop-down opens. Server data is merged
        /// into the existing list instead of replacing it, so entries the server still returns stay
        /// the same SpecificationVM instances the check list may have selected.
        /// </summary>
        private void CLBoxSpecList_OnDropDown(object sender, RoutedEventArgs e)
        {
            OverstockRawGarlicVM overstockRawGarlicVM = null;

            // Dispatcher.Invoke is synchronous, so overstockRawGarlicVM is set before the service
            // call below.
            this.Dispatcher.Invoke(new Action(() =>
            {
                overstockRawGarlicVM = this.DataContext as OverstockRawGarlicVM;
            }));

            ICommonService svr = ServiceFactory.GetSerivce<ICommonService>();
            // The list is changed only when the call succeeds with at least one spec, so a failed
            // or empty answer leaves the previous choices in place.
            RemoteCollection<SpecificationDto> specDtoList = svr.GetCurrentRawGarlicSpec();
            if (specDtoList.Flag && specDtoList.Count > 0)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    foreach (SpecificationDto specDto in specDtoList)
                    {
                        // Adds each server spec not yet in the list, matched by SpecificationId.
                        if (!overstockRawGarlicVM.SpecificationVMList.Any(specVm => specVm.SpecificationId == specDto.SpecificationId))
                        {
                            SpecificationVM specVm = new SpecificationVM();
                            specVm.SpecificationId = specDto.SpecificationId;
                            specVm.SpecificationName = specDto.SpecificationName;
                            overstockRawGarlicVM?.SpecificationVMList.Add(specVm);
                        }
                    }

                    // Removes entries the server no longer returns. After a Remove the later items
                    // shift down one place, so i-- makes the loop check the same index again.
                    // Example: with [A,B,C] and B gone at i=1, C moves to index 1 and is checked
                    // next instead of being skipped.
                    for (int i = 0; i < overstockRawGarlicVM.SpecificationVMList.Count; i++)
                    {
                        SpecificationVM specVM = overstockRawGarlicVM.SpecificationVMList[i];
                        if (!specDtoList.Any(o => o.SpecificationId == specVM.SpecificationId))
                        {
                            overstockRawGarlicVM.SpecificationVMList.Remove(specVM);
                            i--;
                        }
                    }
                }));

            }
        }

        private void CLBoxSpecList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            OverstockRawGarlicVM overstockRawGarlicVM = this.DataContext as OverstockRawGarlicVM;
            // Passes the whole current selection, not just the item that changed, to
            // SyncSpecification.
            overstockRawGarlicVM.SyncSpecification(CLBoxSpecList.SelectedItems.OfType<SpecificationVM>().ToList());
        }

        /// <summary>
        /// Same merge as the spec drop-down, keyed by farm type Id and fed by
        /// ICommonService.GetFarmTypes.
        /// </summary>
        private void CLBoxFarmTypeList_OnDropDown(object sender, RoutedEventArgs e)
        {
            OverstockRawGarlicVM overstockRawGarlicVM = null;

            this.Dispatcher.Invoke(new Action(() =>
            {
                overstockRawGarlicVM = this.DataContext as OverstockRawGarlicVM;
            }));

            ICommonService svr = ServiceFactory.GetSerivce<ICommonService>();
            RemoteCollection<FarmTypeDto> farmTypeDtoList = svr.GetFarmTypes();
            if (farmTypeDtoList.Flag && farmTypeDtoList.Count > 0)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    foreach (FarmTypeDto it in farmTypeDtoList)
                    {
                        long id = it.Id;
                        if (!overstockRawGarlicVM.FarmTypeVMList.Any(s => s.Id == id))
                        {
                            FarmTypeVM farmTypeVM = new FarmTypeVM();
                            farmTypeVM.Id = it.Id;
                            farmTypeVM.Name = it.Name;
                            overstockRawGarlicVM?.FarmTypeVMList.Add(farmTypeVM);
                        }
                    }

                    // The same backward step after Remove as in the spec list keeps the next item
                    // from being skipped.
                    for (int i = 0; i < overstockRawGarlicVM.FarmTypeVMList.Count; i++)
                    {
                        FarmTypeVM ftv = overstockRawGarlicVM.FarmTypeVMList[i];
                        if (!farmTypeDtoList.Any(ftd => ftd.Id == ftv.Id))
                        {
                            overstockRawGarlicVM.FarmTypeVMList.Remove(ftv);
                            i--;
                        }
                    }
                }));

            }
        }

        private void CLBoxFarmTypeList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            OverstockRawGarlicVM overstockRawGarlicVM = this.DataContext as OverstockRawGarlicVM;
            // Same pattern as the spec handler: the full current farm-type selection goes to
            // SyncFarmType.
            overstockRawGarlicVM.SyncFarmType(CLBoxFarmTypeList.SelectedItems.OfType<FarmTypeVM>().ToList());
        }

        /// <summary>
        /// Shipper choices come from IRawGarlicService, called with both arguments null.
        /// </summary>
        private void CLBoxShipperList_OnDropDown(object sender, RoutedEventArgs e)
        {
            OverstockRawGarlicVM overstockRawGarlicVM = null;

            this.Dispatcher.Invoke(new Action(() =>
            {
                overstockRawGarlicVM = this.DataContext as OverstockRawGarlicVM;
            }));

            IRawGarlicService svr = ServiceFactory.GetSerivce<IRawGarlicService>();
            RemoteCollection<ShipperDto> shipperDtoList = svr.GetOrderShipperAll(null, null);
            if (shipperDtoList.Flag && shipperDtoList.Count > 0)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    foreach (ShipperDto shipperDto in shipperDtoList)
                    {
                        // Matching uses Id and name together, so a shipper renamed on the server
                        // is added as a new entry, and the loop below removes the entry with the
                        // old name.
                        if (!overstockRawGarlicVM.ShipperVMList.Any(o => o.Id == shipperDto.Id && shipperDto.Name == o.ShipperName))
                        {
                            ShipperVM shipperVm = new ShipperVM();
                            shipperVm.Id = shipperDto.Id;
                            shipperVm.ShipperName = shipperDto.Name;
                            overstockRawGarlicVM?.ShipperVMList.Add(shipperVm);
                        }
                    }

                    // Backward step after Remove, as in the other two drop-downs.
                    for (int i = 0; i < overstockRawGarlicVM.ShipperVMList.Count; i++)
                    {
                        ShipperVM shipperVm = overstockRawGarlicVM.ShipperVMList[i];
                        if (!shipperDtoList.Any(specDto => specDto.Id == shipperVm.Id && specDto.Name == shipperVm.ShipperName))
                        {
                            overstockRawGarlicVM.ShipperVMList.Remove(shipperVm);
                            i--;
                        }
                    }
                }));

            }
        }

        private void CLBoxShipperList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            OverstockRawGarlicVM overstockRawGarlicVM = this.DataContext as OverstockRawGarlicVM;
            // The full current shipper selection goes to SyncShipper.
            overstockRawGarlicVM.SyncShipper(CLBoxShipperList.SelectedItems.OfType<ShipperVM>().ToList());
        }

        /// <summary>
        /// Closing a tag works through the matching check list. The tag's Code is parsed as a long,
        /// the selected item with that id is removed from the list's selection, and only then is
        /// the tag removed. If no selected item matches, the tag stays.
        /// </summary>
        private void BtnTagClose_Click(object sender, RoutedEventArgs e)
        {
            OverstockRawGarlicVM overstockRawGarlicVM = this.DataContext as OverstockRawGarlicVM;

            SearchTagVM searchTagVm = (sender as Button).DataContext as SearchTagVM;
            if (searchTagVm != null)
            {
                if (searchTagVm.TagType == SearchTagType.FarmType)
                {
                    List<FarmTypeVM> farmTypeList = CLBoxFarmTypeList.SelectedItems.OfType<FarmTypeVM>().ToList();
                    if (overstockRawGarlicVM.SearchTagList != null && farmTypeList != null)
                    {
                        // Convert.ToInt64 throws FormatException if Code is not a whole number,
                        // and turns a null Code into 0.
                        long farmTypeId = Convert.ToInt64(searchTagVm.Code);
                        FarmTypeVM farmTypeVM = farmTypeList.FirstOrDefault(ftv => ftv.Id == farmTypeId);
                        if (farmTypeVM != null)
                        {
                            CLBoxFarmTypeList.SelectedItems.Remove(farmTypeVM);
                            overstockRawGarlicVM.SearchTagList.Remove(searchTagVm);
                        }
                    }
                }
                else if (searchTagVm.TagType == SearchTagType.Spec)
                {
                    List<SpecificationVM> specList = CLBoxSpecList.SelectedItems.OfType<SpecificationVM>().ToList();
                    if (overstockRawGarlicVM.SearchTagList != null && specList != null)
                    {
                        long specId = Convert.ToInt64(searchTagVm.Code);
                        SpecificationVM farmTypeVM = specList.FirstOrDefault(sv => sv.SpecificationId == specId);
                        if (farmTypeVM != null)
                        {
                            CLBoxSpecList.SelectedItems.Remove(farmTypeVM);
                            overstockRawGarlicVM.SearchTagList.Remove(searchTagVm);
                        }
                    }
                }
                else if (searchTagVm.TagType == SearchTagType.Shipper)
                {
                    List<ShipperVM> shipperList = CLBoxShipperList.SelectedItems.OfType<ShipperVM>().ToList();
                    if (overstockRawGarlicVM.SearchTagList != null && shipperList != null)
                    {
                        long shipperId = Convert.ToInt64(searchTagVm.Code);
                        ShipperVM shipperVM = shipperList.FirstOrDefault(shipper => shipper.Id == shipperId);
                        if (shipperVM != null)
                        {
                            CLBoxShipperList.SelectedItems.Remove(shipperVM);
                            overstockRawGarlicVM.SearchTagList.Remove(searchTagVm);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears both dates, all tags and all three check-list selections but does not reload. The
        /// grid keeps its rows until Search or navigation calls Refresh.
        /// </summary>
        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            OverstockRawGarlicVM overstockRawGarlicVM = this.DataContext as OverstockRawGarlicVM;
            overstockRawGarlicVM.StartDateTime = string.Empty;
            overstockRawGarlicVM.EndDateTime = string.Empty;
            overstockRawGarlicVM.SearchTagList.Clear();

            if (CLBoxShipperList.SelectedItems != null && CLBoxShipperList.SelectedItems.Count > 0)
                CLBoxShipperList.SelectedItems.Clear();
            if (CLBoxFarmTypeList.SelectedItems != null && CLBoxFarmTypeList.SelectedItems.Count > 0)
                CLBoxFarmTypeList.SelectedItems.Clear();
            if (CLBoxSpecList.SelectedItems != null && CLBoxSpecList.SelectedItems.Count > 0)
                CLBoxSpecList.SelectedItems.Clear();
        }

        /// <summary>
        /// Exports every row matching the current filters to an .xls file, not just the pages
        /// loaded in the grid. Nothing is queried if the save dialog is cancelled.
        /// </summary>
        private void BtnExportExcel_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "files(*.xls)|*.xls";
            sfd.FileName = "RawGralicOverstock.xls";
            // ShowDialog returns a nullable bool, and only true means a file name was confirmed.
            bool? dialogResult = sfd.ShowDialog();
            if (dialogResult == true)
            {
                OverstockRawGarlicVM overstockRawGarlicVM = this.DataContext as OverstockRawGarlicVM;

                // Same date and tag checks as Refresh. Any change to the filter rules must be made
                // here, in Refresh and in RefreshPageData.
                if (string.IsNullOrWhiteSpace(overstockRawGarlicVM.StartDateTime) && !string.IsNullOrWhiteSpace(overstockRawGarlicVM.EndDateTime) ||
                (!string.IsNullOrWhiteSpace(overstockRawGarlicVM.StartDateTime) && string.IsNullOrWhiteSpace(overstockRawGarlicVM.EndDateTime)))
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }

                string sTime = string.Empty;
                string eTime = string.Empty;

                if (!string.IsNullOrWhiteSpace(overstockRawGarlicVM.StartDateTime) && !string.IsNullOrWhiteSpace(overstockRawGarlicVM.EndDateTime))
                {
                    DateTime startDateTime = DateTime.Parse(overstockRawGarlicVM.StartDateTime);
                    DateTime endDateTime = DateTime.Parse(overstockRawGarlicVM.EndDateTime);

                    if (DateTime.Compare(startDateTime, endDateTime) > 0)
                    {
                        SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                        return;
                    }

                    //转换时间格式
                    sTime = startDateTime.ToString("yyyy-MM-dd");
                    eTime = endDateTime.ToString("yyyy-MM-dd");
                }

                //追加详细开始时间
                if (!string.IsNullOrWhiteSpace(sTime))
                    sTime += " 00:00:00";

                //追加详细结束时间
                if (!string.IsNullOrWhiteSpace(eTime))
                    eTime += " 23:59:59";

                string farmTypeIds = string.Empty;
                string specificationIds = string.Empty;
                string shipperIds = string.Empty;
                string shipperNames = string.Empty;

                List<string> farmTypeIdList = overstockRawGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.Code).ToList();
                if (farmTypeIdList != null && farmTypeIdList.Count > 0)
                {
                    farmTypeIds = string.Join(",", farmTypeIdList);
                }

                List<string> specIdList = overstockRawGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.Spec).Select(st => st.Code).ToList();
                if (specIdList != null && specIdList.Count > 0)
                {
                    specificationIds = string.Join(",", specIdList);
                }

                List<string> shipperIdList = overstockRawGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).Select(st => st.Code).ToList();
                if (shipperIdList != null && shipperIdList.Count > 0)
                {
                    shipperIds = string.Join(",", shipperIdList);
                }

                Staffer staffer = new Staffer(this);
                staffer.DoExecute += new Action<object, Staffer.StafferReport>((o, d) =>
                {
                    IRawGarlicService svr = ServiceFactory.GetSerivce<IRawGarlicService>();
                    // Page 1 with size int.MaxValue asks for all rows in one call. The displayed
                    // list and PageIndex are left untouched.
                    RemoteCollection<ShipperProductDto> purchaserOrderListInfoDtoList = svr.GetRemainPage(sTime, eTime, farmTypeIds, specificationIds, shipperIds, shipperNames, 1, int.MaxValue);
                    
                    // No file is written when the call returns null or its Flag is false. A
                    // successful empty result still writes a sheet with only the header row.
                    if (purchaserOrderListInfoDtoList != null && purchaserOrderListInfoDtoList.Flag)
                    {
                        List<OverstockRawGarlicInfoVM> overstockRawGarlicInfoVmList = new List<OverstockRawGarlicInfoVM>();
                        // Dispatcher.Invoke is synchronous, so the list is complete before the
                        // workbook is filled below.
                        this.Dispatcher.Invoke(() =>
                        {
                            if (purchaserOrderListInfoDtoList.Count > 0)
                            {
                                foreach (ShipperProductDto it in purchaserOrderListInfoDtoList)
                                {
                                    OverstockRawGarlicInfoVM overstockRawGarlicInfoVM = new OverstockRawGarlicInfoVM();
                                    overstockRawGarlicInfoVM.Id = it.Id;
                                    overstockRawGarlicInfoVM.ShipperId = it.ShipperId;
                                    overstockRawGarlicInfoVM.ShipperName = it.ShipperName;
                                    overstockRawGarlicInfoVM.SpecificationId = it.SpecificationId;
                                    overstockRawGarlicInfoVM.SpecificationName = it.SpecificationName;
                                    overstockRawGarlicInfoVM.FarmTypeId = it.FarmTypeId;
                                    overstockRawGarlicInfoVM.FarmTypeName = it.FarmTypeName;
                                    overstockRawGarlicInfoVM.AddTime = it.AddTime;
                                    overstockRawGarlicInfoVM.LastUpdateTime = it.LastUpdateTime;

                                    //采购
                                    overstockRawGarlicInfoVM.PurchaseVolume = it.PurchaseVolume;
                                    overstockRawGarlicInfoVM.PurchaseTunnage = it.PurchaseTunnage;
                                    overstockRawGarlicInfoVM.PurchaseAvgPrice = it.PurchaseAvgPrice;
                                    overstockRawGarlicInfoVM.PurchaseMoney = it.PurchaseTotalPrice;

                                    //出售
                                    overstockRawGarlicInfoVM.SaleTunnage = it.SaleTunnage;
                                    overstockRawGarlicInfoVM.SaleVolume = it.SaleVolume;
                                    overstockRawGarlicInfoVM.SaleAvgPrice = it.SaleAvgPrice;
                                    overstockRawGarlicInfoVM.SaleMoney = it.SaleTotalPrice;

                                    //余货
                                    overstockRawGarlicInfoVM.OverTunnage = it.RemainTunnage;
                                    overstockRawGarlicInfoVM.OverVolume = it.RemainVolume;
                                    overstockRawGarlicInfoVM.OverAvgPrice = it.RemainAvgPrice;

                                    overstockRawGarlicInfoVmList.Add(overstockRawGarlicInfoVM);
                                }
                            }
                        });

                        // HSSFWorkbook writes the binary .xls format, matching the dialog's filter
                        // and default name.
                        HSSFWorkbook workbook = new HSSFWorkbook();
                        HSSFSheet sheet = (HSSFSheet)workbook.CreateSheet("余货单");

                        // Row 0 holds the header with 12 columns. Data cells below must keep the
                        // same column order.
                        IRow headerRow = sheet.CreateRow(0);
                        headerRow.CreateCell(0).SetCellValue("收购商");
                        headerRow.CreateCell(1).SetCellValue("类型");
                        headerRow.CreateCell(2).SetCellValue("规格");
                        headerRow.CreateCell(3).SetCellValue("收购重量");
                        headerRow.CreateCell(4).SetCellValue("收购金额");
                        headerRow.CreateCell(5).SetCellValue("收购平均价");
                        headerRow.CreateCell(6).SetCellValue("出售重量");
                        headerRow.CreateCell(7).SetCellValue("出售金额");
                        headerRow.CreateCell(8).SetCellValue("出售平均价");
                        headerRow.CreateCell(9).SetCellValue("余货重量");
                        headerRow.CreateCell(10).SetCellValue("余货吨数");
                        headerRow.CreateCell(11).SetCellValue("余货平均价");

                        // i starts at 1 because row 0 holds the header, and i++ gives each data
                        // row the next index.
                        int i = 1;
                        foreach (OverstockRawGarlicInfoVM overstockRawGarlicInfoVM in overstockRawGarlicInfoVmList)
                        {
                            IRow dataRow = sheet.CreateRow(i++);
                            dataRow.CreateCell(0).SetCellValue(overstockRawGarlicInfoVM.ShipperName);
                            dataRow.CreateCell(1).SetCellValue(overstockRawGarlicInfoVM.FarmTypeName);
                            dataRow.CreateCell(2).SetCellValue(overstockRawGarlicInfoVM.SpecificationName);

                            //采购
                            dataRow.CreateCell(3).SetCellValue(overstockRawGarlicInfoVM.PurchaseVolume);
                            dataRow.CreateCell(4).SetCellValue(overstockRawGarlicInfoVM.PurchaseMoney);
                            dataRow.CreateCell(5).SetCellValue(overstockRawGarlicInfoVM.PurchaseAvgPrice);

                            //出售
                            dataRow.CreateCell(6).SetCellValue(overstockRawGarlicInfoVM.SaleVolume);
                            dataRow.CreateCell(7).SetCellValue(overstockRawGarlicInfoVM.SaleMoney);
                            dataRow.CreateCell(8).SetCellValue(overstockRawGarlicInfoVM.SaleAvgPrice);

                            //库存
                            dataRow.CreateCell(9).SetCellValue(overstockRawGarlicInfoVM.OverVolume);
                            // Cells 9 and 10 take OverVolume and OverTunnage in that order, under
                            // the headers set at those indexes.
                            dataRow.CreateCell(10).SetCellValue(overstockRawGarlicInfoVM.OverTunnage);
                            dataRow.CreateCell(11).SetCellValue(overstockRawGarlicInfoVM.OverAvgPrice);
                        }

                        try
                        {
                            // FileMode.Create overwrites an existing file of that name. A write
                            // error is printed to the console and rethrown inside the Staffer
                            // handler, so workbook.Close below is then not reached.
                            FileStream fs = new FileStream(sfd.FileName, FileMode.Create);
                            workbook.Write(fs);
                            fs.Close();
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                            throw;
                        }
                        workbook.Close();

                    }

                    // Every response goes to the Staffer's report, including a failed one; when
                    // the result is null, null is passed.
                    d.FromBaseDto(purchaserOrderListInfoDtoList);
                });

                staffer.Start();
            }
        }

        /// <summary>
        /// 滚动条改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DGRemainOrderList_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Runs for each scroll change routed up from the grid. Only vertical movement that
            // ends exactly at the bottom starts a load.
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;

            if (e.VerticalChange != 0D)
            {
                double verticalOffset = e.VerticalOffset;
                double scrollableHeight = scrollViewer.ScrollableHeight;

                // The bottom test is exact equality. Example: with ScrollableHeight 1200, an
                // offset of 1200 loads the next page, but 1199.5 does not.
                if (verticalOffset == scrollableHeight)
                {
                    if (this.canRefreshPage)
                    {
                        // Cleared before loading so further scroll events at the bottom cannot
                        // start a second request while this one runs.
                        this.canRefreshPage = false;
                        //加载数据
                        this.RefreshPageData();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 刷新页面数据
        /// </summary>
        public void RefreshPageData()
        {
            // Loads the next page of 30 and appends it. Unlike Refresh, it uses a plain Thread,
            // keeps the existing rows and leaves the footer totals alone.
            OverstockRawGarlicVM overstockRawGarlicVM = this.DataContext as OverstockRawGarlicVM;

            // Filters are rebuilt from the view model at each call. Editing dates or tags without
            // pressing Search therefore changes what the next scroll page is filtered by, while
            // the rows already shown stay as they are.
            if (string.IsNullOrWhiteSpace(overstockRawGarlicVM.StartDateTime) && !string.IsNullOrWhiteSpace(overstockRawGarlicVM.EndDateTime) ||
              (!string.IsNullOrWhiteSpace(overstockRawGarlicVM.StartDateTime) && string.IsNullOrWhiteSpace(overstockRawGarlicVM.EndDateTime)))
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }

            string sTime = string.Empty;
            string eTime = string.Empty;

            if (!string.IsNullOrWhiteSpace(overstockRawGarlicVM.StartDateTime) && !string.IsNullOrWhiteSpace(overstockRawGarlicVM.EndDateTime))
            {
                DateTime startDateTime = DateTime.Parse(overstockRawGarlicVM.StartDateTime);
                DateTime endDateTime = DateTime.Parse(overstockRawGarlicVM.EndDateTime);

                if (DateTime.Compare(startDateTime, endDateTime) > 0)
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }

                //转换时间格式
                sTime = startDateTime.ToString("yyyy-MM-dd");
                eTime = endDateTime.ToString("yyyy-MM-dd");
            }

            //追加详细开始时间
            if (!string.IsNullOrWhiteSpace(sTime))
                sTime += " 00:00:00";

            //追加详细结束时间
            if (!string.IsNullOrWhiteSpace(eTime))
                eTime += " 23:59:59";

            string farmTypeIds = string.Empty;
            string specificationIds = string.Empty;
            string shipperIds = string.Empty;
            string shipperNames = string.Empty;

            List<string> farmTypeIdList = overstockRawGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.Code).ToList();
            if (farmTypeIdList != null && farmTypeIdList.Count > 0)
            {
                farmTypeIds = string.Join(",", farmTypeIdList);
            }

            List<string> specIdList = overstockRawGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.Spec).Select(st => st.Code).ToList();
            if (specIdList != null && specIdList.Count > 0)
            {
                specificationIds = string.Join(",", specIdList);
            }

            List<string> shipperIdList = overstockRawGarlicVM.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).Select(st => st.Code).ToList();
            if (shipperIdList != null && shipperIdList.Count > 0)
            {
                shipperIds = string.Join(",", shipperIdList);
            }

            // PageIndex rises before the request is sent and is not lowered if the request fails.
            // Example: after Refresh it is 1, so the first scroll load asks for page 2 and the
            // next asks for page 3.
            int pageIndex = ++overstockRawGarlicVM.PageIndex;
            // Captured now and compared with searchVersion on the UI thread when the rows arrive.
            int version = searchVersion;
            Thread thread = new Thread(new ThreadStart(() =>
            {
                IRawGarlicService svr = ServiceFactory.GetSerivce<IRawGarlicService>();
                // Uses GetRemainPage, not the GetRemain call of Refresh, with the same page size
                // of 30.
                RemoteCollection<ShipperProductDto> purchaserOrderListInfoDtoList = svr.GetRemainPage(sTime, eTime, farmTypeIds, specificationIds, shipperIds, shipperNames, pageIndex, 30);
                // A null result does nothing, which leaves canRefreshPage false, so scrolling
                // loads no more rows until Refresh.
                if (purchaserOrderListInfoDtoList != null)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // Drops this page if a Refresh ran after it was requested. canRefreshPage
                        // then stays as that Refresh left it.
                        if (version != searchVersion) return;
                        if (purchaserOrderListInfoDtoList.Count > 0)
                        {
                            foreach (ShipperProductDto it in purchaserOrderListInfoDtoList)
                            {
                                OverstockRawGarlicInfoVM overstockRawGarlicInfoVM = new OverstockRawGarlicInfoVM();
                                overstockRawGarlicInfoVM.Id = it.Id;
                                overstockRawGarlicInfoVM.ShipperId = it.ShipperId;
                                overstockRawGarlicInfoVM.ShipperName = it.ShipperName;
                                overstockRawGarlicInfoVM.SpecificationId = it.SpecificationId;
                                overstockRawGarlicInfoVM.SpecificationName = it.SpecificationName;
                                overstockRawGarlicInfoVM.FarmTypeId = it.FarmTypeId;
                                overstockRawGarlicInfoVM.FarmTypeName = it.FarmTypeName;
                                overstockRawGarlicInfoVM.AddTime = it.AddTime;
                                overstockRawGarlicInfoVM.LastUpdateTime = it.LastUpdateTime;

                                //采购
                                overstockRawGarlicInfoVM.PurchaseVolume = it.PurchaseVolume;
                                overstockRawGarlicInfoVM.PurchaseTunnage = it.PurchaseTunnage;
                                overstockRawGarlicInfoVM.PurchaseAvgPrice = it.PurchaseAvgPrice;
                                overstockRawGarlicInfoVM.PurchaseMoney = it.PurchaseTotalPrice;

                                //出售
                                overstockRawGarlicInfoVM.SaleTunnage = it.SaleTunnage;
                                overstockRawGarlicInfoVM.SaleVolume = it.SaleVolume;
                                overstockRawGarlicInfoVM.SaleAvgPrice = it.SaleAvgPrice;
                                overstockRawGarlicInfoVM.SaleMoney = it.SaleTotalPrice;

                                //余货
                                overstockRawGarlicInfoVM.OverTunnage = it.RemainTunnage;
                                overstockRawGarlicInfoVM.OverVolume = it.RemainVolume;
                                overstockRawGarlicInfoVM.OverAvgPrice = it.RemainAvgPrice;

                                // Appended after the rows already shown.
                                overstockRawGarlicVM.OverstockRawGarlicInfoList.Add(overstockRawGarlicInfoVM);
                            }
                        }
                        // A full page of 30 means more rows may follow, so loading is armed again.
                        // A shorter page or a false Flag leaves it off until the next Refresh.
                        // Example: 30 rows back arms it again, while 12 rows back ends scroll
                        // loading.
                        if (purchaserOrderListInfoDtoList.Flag && purchaserOrderListInfoDtoList.Count >= 30)
                        {
                            this.canRefreshPage = true;
                        }
                    });

                }
            }));

            // The request runs on this new thread, and the view model is changed only inside the
            // Dispatcher.Invoke above.
            thread.Start();
        }
    }
}
