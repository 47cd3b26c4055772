/*
 * Shows a filterable, scroll-paged list of remaining-stock records and can export the full
 * filtered result to an .xls file. Filters are a date range plus farm-type, specification and
 * shipper tags held in the view model's SearchTagList. RefreshData replaces the list with page 1
 * and the totals. Scrolling to the bottom calls RefreshPageData, which appends the next 30-row
 * page from a separate thread. Two fields link these paths: canRefreshPage decides whether another
 * page may be requested, and searchVersion lets a late page from an earlier search be dropped. The
 * drop-down handlers bring each option list in line with the service, and selection changes are
 * passed to the view model's Sync methods.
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
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Purchase.NetGarlic
{
    /// <summary>
    /// OverstockNetGarlicPage.xaml 的交互逻辑
    /// </summary>
    public partial class OverstockNetGarlicPage : UserControl, IPage
    {
        /// <summary>
        /// Gate for scroll paging. The scroll handler sets it to false before it asks for a page.
        /// RefreshData sets it back to true, and so does RefreshPageData when a page comes back
        /// with Flag set and at least 30 rows. A short page therefore leaves it false, and no more
        /// pages are requested until a new search.
        /// </summary>
        private Boolean canRefreshPage = true;
        /// <summary>
        /// Generation counter for searches. RefreshData increments it, and RefreshPageData captures
        /// it before starting its thread. Rows are appended only if the value is unchanged.
        /// Example: a page is requested at version 3, the user searches again (version 4), the page
        /// arrives, 3 != 4, and the rows are discarded.
        /// </summary>
        private int searchVersion;

        public OverstockNetGarlicPage()
        {
            InitializeComponent();
        }

        #region 刷新页面数据
        /// <summary>
        /// 线程锁
        /// </summary>
        private Object loadPageDataLock = new Object();


        /// <summary>
        /// 刷新余货页面数据
        /// </summary>
        private void RefreshData()
        {
            // The DataContext is expected to be an OverstockNetGarlicVM. The page index goes back
            // to 1 so the first scroll load asks for page 2.
            OverstockNetGarlicVM o = this.DataContext as OverstockNetGarlicVM;
            o.PageIndex = 1;
            // The counter is bumped before validation, so even a search rejected below makes any
            // in-flight scroll page stale.
            searchVersion++;

            // Turns scroll loading back on for the new search, including when the grid is still
            // empty.
            this.canRefreshPage = true;

            // Exactly one date filled in is an error. Both empty means no date filter, and sTime
            // and eTime stay empty.
            if ((string.IsNullOrWhiteSpace(o.StartDateTime) && !string.IsNullOrWhiteSpace(o.EndDateTime)) ||
                (!string.IsNullOrWhiteSpace(o.StartDateTime) && string.IsNullOrWhiteSpace(o.EndDateTime)))
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }

            string sTime = string.Empty;
            string eTime = string.Empty;
            if (!string.IsNullOrWhiteSpace(o.StartDateTime) && !string.IsNullOrWhiteSpace(o.EndDateTime))
            {
                // DateTime.Parse uses the current culture and throws on text it cannot read.
                // Nothing here catches that exception.
                DateTime s = DateTime.Parse(o.StartDateTime);
                DateTime e = DateTime.Parse(o.EndDateTime);

                // Only a start later than the end is rejected. Equal days are a valid one-day
                // range.
                if (DateTime.Compare(s, e) > 0)
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }

                // The time of day is dropped here and then widened to whole days below. A start
                // and end on the same day become "<day> 00:00:00" and "<day> 23:59:59", so the
                // query covers that entire day.
                sTime = s.ToString("yyyy-MM-dd");
                eTime = e.ToString("yyyy-MM-dd");
            }

            // Suffixes are added only when a date is present, so an unfiltered query sends empty
            // strings for both bounds.
            if (!string.IsNullOrWhiteSpace(sTime))
                sTime += " 00:00:00";

            if (!string.IsNullOrWhiteSpace(eTime))
                eTime += " 23:59:59";


            // shipperNames is never filled in this method and is always sent as an empty string.
            // Shippers are filtered by id through shipperIds.
            string farmTypeIds = string.Empty;
            string specificationIds = string.Empty; ;
            string shipperIds = string.Empty;
            string shipperNames = string.Empty;

            //获取形态tag的值
            List<string> farmTypeCodeList = o.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.Code).ToList();
            // Codes of the matching tags are joined with commas: tags with codes "3" and "7" give
            // "3,7". With no tags of this type the value stays empty.
            if (farmTypeCodeList != null && farmTypeCodeList.Count > 0)
            {
                farmTypeIds = string.Join(",", farmTypeCodeList);
            }

            //获取规格tag的值
            List<string> specCodeList = o.SearchTagList.Where(st => st.TagType == SearchTagType.Spec).Select(st => st.Code).ToList();
            // Same comma joining for specification tag codes.
            if (specCodeList != null && specCodeList.Count > 0)
            {
                specificationIds = string.Join(",", specCodeList);
            }

            //获取收货商tag的值
            List<string> shipperCodeList = o.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).Select(st => st.Code).ToList();
            // Same comma joining for shipper tag codes.
            if (shipperCodeList != null && shipperCodeList.Count > 0)
            {
                shipperIds = string.Join(",", shipperCodeList);
            }

            //查询接口
            int pageIndex = o.PageIndex;
            // The request runs in the Staffer's DoExecute handler. The page index captured above
            // is always 1 here, and the page size 30 matches the threshold RefreshPageData uses to
            // decide whether more pages exist.
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (object o1, Staffer.StafferReport d) =>
            {
                INetGarlicService netGarlicService = ServiceFactory.GetSerivce<INetGarlicService>();
                // GetRemain returns a root object holding both the page and the result-wide
                // totals. The scroll and export paths use GetRemainPage instead, which returns
                // only rows.
                NetGarlicRemainRootDto netGarlicRemainInfoList = netGarlicService.GetRemain(sTime, eTime, farmTypeIds, specificationIds, shipperIds, shipperNames, pageIndex, 30);

                ListPageDto<ShipperProductDto> remainListPage = netGarlicRemainInfoList.ListPage;
                // If the response has no ListPage, the existing rows and totals are left
                // unchanged, but the response is still passed to the report below.
                if (remainListPage != null)
                {
                    List<ShipperProductDto> purchaserOrderListInfoDtoList = remainListPage.Data;
                    // The bound collection is changed only through the page's Dispatcher.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // Clears before adding, so a search replaces the previous rows instead of
                        // appending to them.
                        o.OverstockNetGarlicInfoList.Clear();
                        //把数据添加到行情实体集合中
                        if (purchaserOrderListInfoDtoList != null && purchaserOrderListInfoDtoList.Count > 0)
                        {
                            foreach (ShipperProductDto purchaserOrderListInfoDto in purchaserOrderListInfoDtoList)
                            {
                                OverstockNetGarlicInfoVM overstockInfo = new OverstockNetGarlicInfoVM();
                                overstockInfo.Id = purchaserOrderListInfoDto.Id;
                                overstockInfo.ShipperId = purchaserOrderListInfoDto.ShipperId;
                                overstockInfo.ShipperName = purchaserOrderListInfoDto.ShipperName;
                                overstockInfo.SpecificationId = purchaserOrderListInfoDto.SpecificationId;
                                overstockInfo.SpecificationName = purchaserOrderListInfoDto.SpecificationName;
                                overstockInfo.FarmTypeId = purchaserOrderListInfoDto.FarmTypeId;
                                overstockInfo.FarmTypeName = purchaserOrderListInfoDto.FarmTypeName;
                                overstockInfo.AddTime = purchaserOrderListInfoDto.AddTime;
                                overstockInfo.LastUpdateTime = purchaserOrderListInfoDto.LastUpdateTime;
                                overstockInfo.PurchaseVolume = purchaserOrderListInfoDto.PurchaseVolume;
                                overstockInfo.PurchaseTunnage = purchaserOrderListInfoDto.PurchaseTunnage;
                                overstockInfo.PurchaseAvgPrice = purchaserOrderListInfoDto.PurchaseAvgPrice;
                                // The DTO's total-price fields fill the Money properties and its
                                // Remain fields fill the Over properties. The scroll and export
                                // paths use the same mapping.
                                overstockInfo.PurchaseMoney = purchaserOrderListInfoDto.PurchaseTotalPrice;
                                overstockInfo.SaleTunnage = purchaserOrderListInfoDto.SaleTunnage;
                                overstockInfo.SaleVolume = purchaserOrderListInfoDto.SaleVolume;
                                overstockInfo.SaleAvgPrice = purchaserOrderListInfoDto.SaleAvgPrice;
                                overstockInfo.SaleMoney = purchaserOrderListInfoDto.SaleTotalPrice;
                                overstockInfo.OverTunnage = purchaserOrderListInfoDto.RemainTunnage;
                                overstockInfo.OverVolume = purchaserOrderListInfoDto.RemainVolume;
                                overstockInfo.OverAvgPrice = purchaserOrderListInfoDto.RemainAvgPrice;
                                o.OverstockNetGarlicInfoList.Add(overstockInfo);
                            }
                        }
                        // Totals come from the root object, not from summing the rows, so they
                        // describe the whole filtered result rather than just the first 30 rows.
                        o.ResultOverTunnage = netGarlicRemainInfoList.SumRemainTunnage;
                        o.ResultOverVolume = netGarlicRemainInfoList.SumRemainVolume;
                        o.ResultOverAvgPrice = netGarlicRemainInfoList.SumRemainAvgPrice;

                        // Scrolls back to the top only when rows exist, so a new result set starts
                        // at its first row.
                        if (DGRemainOrderList.Items.Count > 0)
                        {
                            canRefreshPage = true;
                            DGRemainOrderList.ScrollIntoView(DGRemainOrderList.Items[0]);
                        }
                    }));
                }

                // The response goes to the Staffer report whether or not a page was present.
                d.FromBaseDto(netGarlicRemainInfoList);
            };
            staffer.Start();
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
            // Every navigation to this page reloads page 1 with the current filters.
            this.RefreshData();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        /// <summary>
        /// 详情按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnScan_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext is the row's view model.
            OverstockNetGarlicInfoVM overstockInfoVm = (sender as Button).DataContext as OverstockNetGarlicInfoVM;

            long shipId = overstockInfoVm.ShipperId;
            long farmTypeId = overstockInfoVm.FarmTypeId;

            // The detail dialog receives only the row's shipper id and farm type id, not its
            // specification.
            OverstockNetGarlicDetailDialog overstockDetailDialog = new OverstockNetGarlicDetailDialog(shipId, farmTypeId);
            SyteriaDialogHost.Show(null, overstockDetailDialog);
        }

        /// <summary>
        /// 搜索按钮时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Searching is the same as a first load: page 1 replaces the list and scroll paging
            // restarts.
            this.RefreshData();
        }

        #region "规格选择"
        /// <summary>
        /// 规格下拉时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxSpecList_OnDropDown(object sender, RoutedEventArgs e)
        {
            OverstockNetGarlicVM overstockNetGarlicVm = null;
            // The view model is read through the Dispatcher before the service call.
            this.Dispatcher.Invoke(new Action(() =>
            {
                overstockNetGarlicVm = this.DataContext as OverstockNetGarlicVM;
            }));

            //查询接口
            ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
            // The specification options are fetched again every time the drop-down opens.
            RemoteCollection<SpecificationDto> specDtoList = commonService.GetCurrentNetGarlicSpec();
            // A failed (Flag false) or empty response leaves the current options as they are, so
            // an empty reply never clears the list.
            if (specDtoList.Flag && specDtoList.Count > 0)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    foreach (SpecificationDto specDto in specDtoList)
                    {
                        // Adds only ids not yet present. Existing option objects are kept, so
                        // items already selected in the list box remain the same instances.
                        if (!overstockNetGarlicVm.SpecificationVMList.Any(specVm => specVm.SpecificationId == specDto.SpecificationId))
                        {
                            SpecificationVM specVm = new SpecificationVM();
                            specVm.SpecificationId = specDto.SpecificationId;
                            specVm.SpecificationName = specDto.SpecificationName;
                            if (overstockNetGarlicVm != null)
                                overstockNetGarlicVm.SpecificationVMList.Add(specVm);
                        }
                    }

                    //删除已未查询到的数据
                    for (int index = 0; index < overstockNetGarlicVm.SpecificationVMList.Count; index++)
                    {
                        // Options the service no longer returns are removed. After a removal the
                        // index steps back, because the next item has shifted into the current
                        // slot. With [A,B,C] and B missing, B is removed at index 1, C moves to
                        // index 1, the index drops to 0, and the loop's ++ checks C next.
                        SpecificationVM specVM = overstockNetGarlicVm.SpecificationVMList[index];

                        // Matches on SpecificationId only, so a name change alone does not replace
                        // an option.
                        if (!specDtoList.Any(o => o.SpecificationId == specVM.SpecificationId))
                        {
                            overstockNetGarlicVm.SpecificationVMList.Remove(specVM);
                            index--;
                        }
                    }
                }));
            }
        }
        /// <summary>
        /// 规格选择发生变化时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxSpecList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            OverstockNetGarlicVM overstockNetGarlicVm = this.DataContext as OverstockNetGarlicVM;
            // Passes the whole current selection, not just the change in e, so the view model gets
            // the full set each time.
            overstockNetGarlicVm.SyncSpecification(CLBoxSpecList.SelectedItems.OfType<SpecificationVM>().ToList());
        }
        #endregion

        #region "形态选择"
        /// <summary>
        /// 形态选择下拉时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxFarmTypeList_OnDropDown(object sender, RoutedEventArgs e)
        {
            OverstockNetGarlicVM overstockNetGarlicVm = null;
            this.Dispatcher.Invoke(new Action(() =>
            {
                overstockNetGarlicVm = this.DataContext as OverstockNetGarlicVM;
            }));

            ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
            // Farm types are fetched through ICommonService on every drop-down, like
            // specifications.
            RemoteCollection<FarmTypeDto> farmTypeDtoList = commonService.GetFarmTypes();
            // As with specifications, a failed or empty response changes nothing.
            if (farmTypeDtoList.Flag && farmTypeDtoList.Count > 0)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    foreach (FarmTypeDto ftd in farmTypeDtoList)
                    {
                        long farmTypeID = ftd.Id;
                        // Farm types match on Id alone. A type whose name changes keeps its old
                        // option object and old name.
                        if (!overstockNetGarlicVm.FarmTypeVMList.Any(s => s.Id == farmTypeID))
                        {
                            FarmTypeVM farmTypeVm = new FarmTypeVM();
                            farmTypeVm.Id = ftd.Id;
                            farmTypeVm.Name = ftd.Name;
                            if (overstockNetGarlicVm != null)
                                overstockNetGarlicVm.FarmTypeVMList.Add(farmTypeVm);
                        }
                    }

                    //FarmTypVm的列表删除已经不需要的数据

                    for (int index = 0; index < overstockNetGarlicVm.FarmTypeVMList.Count; index++)
                    {
                        // Same step-back removal as the specification list, here keyed on Id.
                        FarmTypeVM ftv = overstockNetGarlicVm.FarmTypeVMList[index];
                        if (!farmTypeDtoList.Any(ftd => ftd.Id == ftv.Id))
                        {
                            overstockNetGarlicVm.FarmTypeVMList.Remove(ftv);
                            index--;
                        }
                    }
                }));
            }
        }
        /// <summary>
        /// 形态选择发生变化时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxFarmTypeList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            OverstockNetGarlicVM overstockNetGarlicVm = this.DataContext as OverstockNetGarlicVM;
            // Passes the full set of selected farm types to the view model.
            overstockNetGarlicVm.SyncFarmType(CLBoxFarmTypeList.SelectedItems.OfType<FarmTypeVM>().ToList());
        }
        #endregion

        #region "收货商名称选择"
        /// <summary>
        /// 收货商下拉时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxShipperList_OnDropDown(object sender, RoutedEventArgs e)
        {
            OverstockNetGarlicVM overstockNetGarlicVm = null;
            this.Dispatcher.Invoke(new Action(() =>
            {
                overstockNetGarlicVm = this.DataContext as OverstockNetGarlicVM;
            }));

            //查询接口
            INetGarlicService netGarlicService = ServiceFactory.GetSerivce<INetGarlicService>();
            // Shipper options come from INetGarlicService, not ICommonService.
            RemoteCollection<ShipperDto> shipperDtoList = netGarlicService.GetOrderShipperAll();
            if (shipperDtoList.Flag && shipperDtoList.Count > 0)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    foreach (ShipperDto shipperDto in shipperDtoList)
                    {
                        // Shippers match on the Id plus name pair. A shipper whose name changes is
                        // added as a new option here and its old entry is removed in the loop
                        // below.
                        if (!overstockNetGarlicVm.ShipperVMList.Any(o => o.Id == shipperDto.Id && o.ShipperName == shipperDto.Name))
                        {
                            ShipperVM shipperVm = new ShipperVM();
                            shipperVm.Id = shipperDto.Id;
                            shipperVm.ShipperName = shipperDto.Name;
                            if (overstockNetGarlicVm != null)
                                overstockNetGarlicVm.ShipperVMList.Add(shipperVm);
                        }
                    }

                    //删除已未查询到的数据
                    for (int index = 0; index < overstockNetGarlicVm.ShipperVMList.Count; index++)
                    {
                        ShipperVM shipperVm = overstockNetGarlicVm.ShipperVMList[index];

                        // Removal uses the same Id and name pair as the add step, so the two steps
                        // agree on what counts as the same shipper.
                        if (!shipperDtoList.Any(shipperDto => shipperDto.Id == shipperVm.Id && shipperDto.Name == shipperVm.ShipperName))
                        {
                            overstockNetGarlicVm.ShipperVMList.Remove(shipperVm);
                            index--;
                        }
                    }
                }));
            }
        }
        /// <summary>
        /// 收货商发生变化时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CLBoxShipperList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            OverstockNetGarlicVM overstockNetGarlicVm = this.DataContext as OverstockNetGarlicVM;
            // Passes the full set of selected shippers to the view model.
            overstockNetGarlicVm.SyncShipper(CLBoxShipperList.SelectedItems.OfType<ShipperVM>().ToList());
        }
        #endregion 

        /// <summary>
        /// 删除对应的tag
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnTagClose_Click(object sender, RoutedEventArgs e)
        {
            OverstockNetGarlicVM overstockNetGarlicVm = this.DataContext as OverstockNetGarlicVM;
            // The close button's DataContext is the tag being removed.
            SearchTagVM itemSearchTagVm = (sender as Button).DataContext as SearchTagVM;

            // A button without a SearchTagVM context does nothing.
            if (itemSearchTagVm == null)
                return;

            if (itemSearchTagVm.TagType == SearchTagType.FarmType)
            {
                List<FarmTypeVM> farmTypeVmList = CLBoxFarmTypeList.SelectedItems.OfType<FarmTypeVM>().ToList();
                if (overstockNetGarlicVm.SearchTagList != null && farmTypeVmList != null)
                {
                    // The tag Code is read as a long id. Convert.ToInt64 throws on non-numeric
                    // text.
                    long farmTypeId = Convert.ToInt64(itemSearchTagVm.Code);
                    FarmTypeVM delItem = farmTypeVmList.FirstOrDefault(ftv => ftv.Id == farmTypeId);
                    // The tag and the list-box selection are removed together. If no selected item
                    // has the tag's id, the tag stays in place.
                    if (delItem != null)
                    {
                        // The list-box selection is removed first, then the tag.
                        CLBoxFarmTypeList.SelectedItems.Remove(delItem);
                        overstockNetGarlicVm.SearchTagList.Remove(itemSearchTagVm);
                    }
                }
            }
            else if (itemSearchTagVm.TagType == SearchTagType.Spec)
            {
                List<SpecificationVM> specVmList = CLBoxSpecList.SelectedItems.OfType<SpecificationVM>().ToList();
                if (overstockNetGarlicVm.SearchTagList != null && specVmList != null)
                {
                    // Same paired removal for specifications, matched on SpecificationId.
                    long specId = Convert.ToInt64(itemSearchTagVm.Code);
                    SpecificationVM delItem = specVmList.FirstOrDefault(sv => sv.SpecificationId == specId);
                    if (delItem != null)
                    {
                        CLBoxSpecList.SelectedItems.Remove(delItem);
                        overstockNetGarlicVm.SearchTagList.Remove(itemSearchTagVm);
                    }
                }
            }
            else if (itemSearchTagVm.TagType == SearchTagType.Shipper)
            {
                List<ShipperVM> shipperVmList = CLBoxShipperList.SelectedItems.OfType<ShipperVM>().ToList();
                if (overstockNetGarlicVm.SearchTagList != null && shipperVmList != null)
                {
                    // Same paired removal for shippers, matched on Id only, although the drop-down
                    // matches shippers on Id and name.
                    long shipperId = Convert.ToInt64(itemSearchTagVm.Code);
                    ShipperVM delItem = shipperVmList.FirstOrDefault(shipper => shipper.Id == shipperId);
                    if (delItem != null)
                    {
                        CLBoxShipperList.SelectedItems.Remove(delItem);
                        overstockNetGarlicVm.SearchTagList.Remove(itemSearchTagVm);
                    }
                }
            }
        }

        /// <summary>
        /// 将tag和日期，控件，输入框，重置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            // Reset clears the dates, the tags and the three selections but does not query. The
            // grid keeps its rows until the next search.
            OverstockNetGarlicVM overstockNetGarlicVm = this.DataContext as OverstockNetGarlicVM;
            overstockNetGarlicVm.StartDateTime = string.Empty;
            overstockNetGarlicVm.EndDateTime = string.Empty;
            overstockNetGarlicVm.SearchTagList.Clear();

            // Each SelectedItems collection is cleared only when it exists and has entries.
            if (CLBoxShipperList.SelectedItems != null && CLBoxShipperList.SelectedItems.Count > 0)
                CLBoxShipperList.SelectedItems.Clear();
            if (CLBoxFarmTypeList.SelectedItems != null && CLBoxFarmTypeList.SelectedItems.Count > 0)
                CLBoxFarmTypeList.SelectedItems.Clear();
            if (CLBoxSpecList.SelectedItems != null && CLBoxSpecList.SelectedItems.Count > 0)
                CLBoxSpecList.SelectedItems.Clear();
        }


        #region "导出Excel"
        private void BtnExportExcel_Click(object sender, RoutedEventArgs e)
        {
            OverstockNetGarlicVM o = this.DataContext as OverstockNetGarlicVM;

            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            // The file type is .xls, the binary Excel format that NPOI's HSSFWorkbook writes.
            saveFileDialog.Filter = "files(*.xls)|*.xls";
            saveFileDialog.FileName = "NetGralicOverstock.xls";
            // The date range is checked only after a file is chosen. An invalid range shows the
            // alert and writes nothing.
            if (saveFileDialog.ShowDialog() == true)
            {
                if ((string.IsNullOrWhiteSpace(o.StartDateTime) && !string.IsNullOrWhiteSpace(o.EndDateTime)) ||
                    (!string.IsNullOrWhiteSpace(o.StartDateTime) && string.IsNullOrWhiteSpace(o.EndDateTime)))
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }

                string sTime = string.Empty;
                string eTime = string.Empty;
                // Same date normalisation as RefreshData: whole days from 00:00:00 to 23:59:59, or
                // empty bounds.
                if (!string.IsNullOrWhiteSpace(o.StartDateTime) && !string.IsNullOrWhiteSpace(o.EndDateTime))
                {
                    DateTime s = DateTime.Parse(o.StartDateTime);
                    DateTime e1 = DateTime.Parse(o.EndDateTime);

                    if (DateTime.Compare(s, e1) > 0)
                    {
                        SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                        return;
                    }

                    sTime = s.ToString("yyyy-MM-dd");
                    eTime = e1.ToString("yyyy-MM-dd");
                }

                if (!string.IsNullOrWhiteSpace(sTime))
                    sTime += " 00:00:00";

                if (!string.IsNullOrWhiteSpace(eTime))
                    eTime += " 23:59:59";

                // Filter strings are built the same way as in RefreshData, with shipperNames left
                // empty.
                string farmTypeIds = string.Empty;
                string specificationIds = string.Empty; ;
                string shipperIds = string.Empty;
                string shipperNames = string.Empty;

                //获取形态tag的值
                List<string> farmTypeCodeList = o.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.Code).ToList();
                if (farmTypeCodeList != null && farmTypeCodeList.Count > 0)
                {
                    farmTypeIds = string.Join(",", farmTypeCodeList);
                }

                //获取规格tag的值
                List<string> specCodeList = o.SearchTagList.Where(st => st.TagType == SearchTagType.Spec).Select(st => st.Code).ToList();
                if (specCodeList != null && specCodeList.Count > 0)
                {
                    specificationIds = string.Join(",", specCodeList);
                }

                //获取收货商tag的值
                List<string> shipperCodeList = o.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).Select(st => st.Code).ToList();
                if (shipperCodeList != null && shipperCodeList.Count > 0)
                {
                    shipperIds = string.Join(",", shipperCodeList);
                }

                //查询接口
                Staffer staffer = new Staffer(this);
                // The export runs in a Staffer handler, like the first-page search.
                staffer.DoExecute += (object object1, Staffer.StafferReport d) =>
                {
                    INetGarlicService netGarlicService = ServiceFactory.GetSerivce<INetGarlicService>();
                    // Page 1 with size Int32.MaxValue asks for every matching row in a single
                    // request, unlike the 30-row pages on screen.
                    RemoteCollection<ShipperProductDto> purchaserOrderListInfoDtoList = netGarlicService.GetRemainPage(sTime, eTime, farmTypeIds, specificationIds, shipperIds, shipperNames, 1, Int32.MaxValue);
                    // A null or failed response writes no file, but it is still reported below.
                    if (purchaserOrderListInfoDtoList != null && purchaserOrderListInfoDtoList.Flag)
                    {
                        // This local list is separate from the grid's collection, so exporting
                        // does not change what is shown.
                        List<OverstockNetGarlicInfoVM> overstockNetGarlicInfoVmList = new List<OverstockNetGarlicInfoVM>();
                        // Dispatcher.Invoke is synchronous, so the list is complete before the
                        // workbook is built below.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            //把数据添加到行情实体集合中
                            if (purchaserOrderListInfoDtoList.Count > 0)
                            {
                                foreach (ShipperProductDto purchaserOrderListInfoDto in purchaserOrderListInfoDtoList)
                                {
                                    OverstockNetGarlicInfoVM overstockInfo = new OverstockNetGarlicInfoVM();
                                    overstockInfo.Id = purchaserOrderListInfoDto.Id;
                                    overstockInfo.ShipperId = purchaserOrderListInfoDto.ShipperId;
                                    overstockInfo.ShipperName = purchaserOrderListInfoDto.ShipperName;
                                    overstockInfo.SpecificationId = purchaserOrderListInfoDto.SpecificationId;
                                    overstockInfo.SpecificationName = purchaserOrderListInfoDto.SpecificationName;
                                    overstockInfo.FarmTypeId = purchaserOrderListInfoDto.FarmTypeId;
                                    overstockInfo.FarmTypeName = purchaserOrderListInfoDto.FarmTypeName;
                                    overstockInfo.AddTime = purchaserOrderListInfoDto.AddTime;
                                    overstockInfo.LastUpdateTime = purchaserOrderListInfoDto.LastUpdateTime;
                                    overstockInfo.PurchaseVolume = purchaserOrderListInfoDto.PurchaseVolume;
                                    overstockInfo.PurchaseTunnage = purchaserOrderListInfoDto.PurchaseTunnage;
                                    overstockInfo.PurchaseAvgPrice = purchaserOrderListInfoDto.PurchaseAvgPrice;
                                    overstockInfo.PurchaseMoney = purchaserOrderListInfoDto.PurchaseTotalPrice;
                                    overstockInfo.SaleTunnage = purchaserOrderListInfoDto.SaleTunnage;
                                    overstockInfo.SaleVolume = purchaserOrderListInfoDto.SaleVolume;
                                    overstockInfo.SaleAvgPrice = purchaserOrderListInfoDto.SaleAvgPrice;
                                    overstockInfo.SaleMoney = purchaserOrderListInfoDto.SaleTotalPrice;
                                    overstockInfo.OverTunnage = purchaserOrderListInfoDto.RemainTunnage;
                                    overstockInfo.OverVolume = purchaserOrderListInfoDto.RemainVolume;
                                    overstockInfo.OverAvgPrice = purchaserOrderListInfoDto.RemainAvgPrice;
                                    overstockNetGarlicInfoVmList.Add(overstockInfo);
                                }
                            }
                        }));

                        HSSFWorkbook overstockWorkbook = new HSSFWorkbook();
                        // One sheet with a header in row 0 and 12 columns, indexed 0 through 11.
                        HSSFSheet overstockSheet = (HSSFSheet)overstockWorkbook.CreateSheet("余货单");

                        IRow titleRow = overstockSheet.CreateRow(0);

                        // Header cells and content cells are paired only by column index; the
                        // variable names do not always match the text. Changing a column means
                        // changing both the header block and the row loop at the same index.
                        ICell receiptCodeTitleCell = titleRow.CreateCell(0);
                        receiptCodeTitleCell.SetCellValue("收购商");

                        ICell addTimeTitleCell = titleRow.CreateCell(1);
                        addTimeTitleCell.SetCellValue("类型");

                        ICell shipperNameTitleCell = titleRow.CreateCell(2);
                        shipperNameTitleCell.SetCellValue("规格");

                        ICell purchaseVolumeTitleCell = titleRow.CreateCell(3);
                        purchaseVolumeTitleCell.SetCellValue("收购重量");

                        ICell purchaseMoneyTitleCell = titleRow.CreateCell(4);
                        purchaseMoneyTitleCell.SetCellValue("收购金额");

                        ICell purchaseAvgPriceTitleCell = titleRow.CreateCell(5);
                        purchaseAvgPriceTitleCell.SetCellValue("收购平均价");

                        ICell saleVolumeTitleCell = titleRow.CreateCell(6);
                        saleVolumeTitleCell.SetCellValue("出售重量");

                        ICell saleMoneyTitleCell = titleRow.CreateCell(7);
                        saleMoneyTitleCell.SetCellValue("出售金额");

                        ICell saleAvePriceTitleCell = titleRow.CreateCell(8);
                        saleAvePriceTitleCell.SetCellValue("出售平均价");

                        ICell overVolumeTitleCell = titleRow.CreateCell(9);
                        overVolumeTitleCell.SetCellValue("余货重量");

                        ICell overTunnageTitleCell = titleRow.CreateCell(10);
                        overTunnageTitleCell.SetCellValue("余货吨数");

                        ICell avgPriceTitleCell = titleRow.CreateCell(11);
                        avgPriceTitleCell.SetCellValue("余货平均价");


                        // Data rows start at 1, directly under the header, and the index is
                        // incremented once per record.
                        int orderRowIndex = 1;
                        //加载内容
                        foreach (OverstockNetGarlicInfoVM overstockNetGarlicInfoVm in overstockNetGarlicInfoVmList)
                        {
                            IRow contentRow = overstockSheet.CreateRow((orderRowIndex++));
                            // Columns 0 to 2 take the shipper, farm type and specification names,
                            // matching header cells 0 to 2.
                            ICell shipperNameContentCell = contentRow.CreateCell(0, NPOI.SS.UserModel.CellType.String);
                            shipperNameContentCell.SetCellValue(overstockNetGarlicInfoVm.ShipperName);

                            ICell farmTypeNameContentCell = contentRow.CreateCell(1, NPOI.SS.UserModel.CellType.String);
                            farmTypeNameContentCell.SetCellValue(overstockNetGarlicInfoVm.FarmTypeName);

                            ICell specNameContentCell = contentRow.CreateCell(2, NPOI.SS.UserModel.CellType.String);
                            specNameContentCell.SetCellValue(overstockNetGarlicInfoVm.SpecificationName);

                            // Columns 3 to 5 take purchase volume, money and average price.
                            ICell purchaseVolumeContentCell = contentRow.CreateCell(3, NPOI.SS.UserModel.CellType.String);
                            purchaseVolumeContentCell.SetCellValue(overstockNetGarlicInfoVm.PurchaseVolume);

                            ICell purchaseMoneyContentCell = contentRow.CreateCell(4, NPOI.SS.UserModel.CellType.String);
                            purchaseMoneyContentCell.SetCellValue(overstockNetGarlicInfoVm.PurchaseMoney);

                            ICell purchaseAvePriceContentCell = contentRow.CreateCell(5, NPOI.SS.UserModel.CellType.String);
                            purchaseAvePriceContentCell.SetCellValue(overstockNetGarlicInfoVm.PurchaseAvgPrice);

                            // Columns 6 to 8 take sale volume, money and average price.
                            ICell saleVolumeContentCell = contentRow.CreateCell(6, NPOI.SS.UserModel.CellType.String);
                            saleVolumeContentCell.SetCellValue(overstockNetGarlicInfoVm.SaleVolume);

                            ICell saleMoneyContentCell = contentRow.CreateCell(7, NPOI.SS.UserModel.CellType.String);
                            saleMoneyContentCell.SetCellValue(overstockNetGarlicInfoVm.SaleMoney);

                            ICell saleAvePriceContentCell = contentRow.CreateCell(8, NPOI.SS.UserModel.CellType.String);
                            saleAvePriceContentCell.SetCellValue(overstockNetGarlicInfoVm.SaleAvgPrice);

                            // Column 9 is OverVolume and column 10 is OverTunnage, matching the
                            // order of the last three header cells.
                            ICell overVolume = contentRow.CreateCell(9, NPOI.SS.UserModel.CellType.String);
                            overVolume.SetCellValue(overstockNetGarlicInfoVm.OverVolume);


                            ICell overTunnageContentCell = contentRow.CreateCell(10, NPOI.SS.UserModel.CellType.String);
                            overTunnageContentCell.SetCellValue(overstockNetGarlicInfoVm.OverTunnage);

                            ICell overAvgPrice = contentRow.CreateCell(11, NPOI.SS.UserModel.CellType.String);
                            overAvgPrice.SetCellValue(overstockNetGarlicInfoVm.OverAvgPrice);
                        }


                        try
                        {
                            // FileMode.Create overwrites a file of the same name or creates a new
                            // one.
                            FileStream file = new FileStream(saveFileDialog.FileName, FileMode.Create);
                            overstockWorkbook.Write(file);
                            file.Close();
                        }
                        catch (Exception)
                        {
                            // A write failure is not rethrown. It is recorded on the response as
                            // code 500 with a message, which reaches the user through the report.
                            purchaserOrderListInfoDtoList.Code = 500;
                            purchaserOrderListInfoDtoList.Mistake = "文件不存或文件被占用，请检测之后在试";
                        }
                        finally
                        {
                            // The workbook is closed on both the success and the failure path.
                            overstockWorkbook.Close();
                        }
                    }

                    // Every outcome, whether success, a failed response or a write error, goes
                    // through the same report call.
                    d.FromBaseDto(purchaserOrderListInfoDtoList);
                };
                staffer.Start();
            }
        }
        #endregion

        #region 界面滚动查询功能
        /// <summary>
        /// datagrid滚动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DGRemainOrderList_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            //1. 判断是否滚动到底部
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
            // Only vertical movement is handled. Horizontal scrolling and resize-only events
            // produce a VerticalChange of 0 and are ignored.
            if (e.VerticalChange != 0)
            {
                double verticalOffset = e.VerticalOffset;
                double scrollableHeight = scrollViewer.ScrollableHeight;

                // Bottom is detected by exact equality of the offset and ScrollableHeight, that
                // is, only when the grid is scrolled fully down.
                if (verticalOffset == scrollableHeight)
                {
                    //如果不能刷新页面，则退出
                    if (this.canRefreshPage)
                    {
                        // The flag is cleared before the request, so further scroll events at the
                        // bottom cannot start a second request for the same page.
                        this.canRefreshPage = false;
                        RefreshPageData();
                    }
                }
            }
        }

        /// <summary>
        /// 接口调用
        /// </summary>
        public void RefreshPageData()
        {
            // Same validation as RefreshData. If it fails here, canRefreshPage stays false, so
            // scroll loading stays off until the next search.
            OverstockNetGarlicVM o = this.DataContext as OverstockNetGarlicVM;
            if ((string.IsNullOrWhiteSpace(o.StartDateTime) && !string.IsNullOrWhiteSpace(o.EndDateTime)) ||
                (!string.IsNullOrWhiteSpace(o.StartDateTime) && string.IsNullOrWhiteSpace(o.EndDateTime)))
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }

            string sTime = string.Empty;
            string eTime = string.Empty;
            // Same whole-day normalisation of the date range as the other two query paths.
            if (!string.IsNullOrWhiteSpace(o.StartDateTime) && !string.IsNullOrWhiteSpace(o.EndDateTime))
            {
                DateTime s = DateTime.Parse(o.StartDateTime);
                DateTime e = DateTime.Parse(o.EndDateTime);

                if (DateTime.Compare(s, e) > 0)
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }

                sTime = s.ToString("yyyy-MM-dd");
                eTime = e.ToString("yyyy-MM-dd");
            }

            if (!string.IsNullOrWhiteSpace(sTime))
                sTime += " 00:00:00";

            if (!string.IsNullOrWhiteSpace(eTime))
                eTime += " 23:59:59";

            // Filters are rebuilt from the current tags at scroll time, with shipperNames empty as
            // elsewhere.
            string farmTypeIds = string.Empty;
            string specificationIds = string.Empty; ;
            string shipperIds = string.Empty;
            string shipperNames = string.Empty;

            //获取形态tag的值
            List<string> farmTypeCodeList = o.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.Code).ToList();
            if (farmTypeCodeList != null && farmTypeCodeList.Count > 0)
            {
                farmTypeIds = string.Join(",", farmTypeCodeList);
            }

            //获取规格tag的值
            List<string> specCodeList = o.SearchTagList.Where(st => st.TagType == SearchTagType.Spec).Select(st => st.Code).ToList();
            if (specCodeList != null && specCodeList.Count > 0)
            {
                specificationIds = string.Join(",", specCodeList);
            }

            //获取收货商tag的值
            List<string> shipperCodeList = o.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).Select(st => st.Code).ToList();
            if (shipperCodeList != null && shipperCodeList.Count > 0)
            {
                shipperIds = string.Join(",", shipperCodeList);
            }
           
            //采用线程查询
            int pageIndex = ++o.PageIndex;
            // The page index was incremented before the thread starts, so the next scroll asks for
            // the page after this one: after RefreshData sets page 1, the first scroll requests 2
            // and the next requests 3. The version captured here is compared on return.
            int version = searchVersion;
            // This path uses a plain Thread instead of a Staffer, so its result is not passed to a
            // report object.
            Thread thread = new Thread(new ThreadStart(() =>
            {
                INetGarlicService netGarlicService = ServiceFactory.GetSerivce<INetGarlicService>();
                RemoteCollection<ShipperProductDto> purchaserOrderListInfoDtoList = netGarlicService.GetRemainPage(sTime, eTime, farmTypeIds, specificationIds, shipperIds, shipperNames, pageIndex, 30);
                // A null response does nothing, and canRefreshPage stays false.
                if (purchaserOrderListInfoDtoList != null)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // The check runs on the Dispatcher, the same place where the rows are
                        // appended, so a search started meanwhile always causes the rows to be
                        // dropped.
                        if (version != searchVersion) return;
                        //把数据添加到行情实体集合中
                        if (purchaserOrderListInfoDtoList.Count > 0)
                        {
                            // Rows are appended to the existing collection, not replaced, and the
                            // field mapping is the same as in RefreshData.
                            foreach (ShipperProductDto purchaserOrderListInfoDto in purchaserOrderListInfoDtoList)
                            {
                                OverstockNetGarlicInfoVM overstockInfo = new OverstockNetGarlicInfoVM();
                                overstockInfo.Id = purchaserOrderListInfoDto.Id;
                                overstockInfo.ShipperId = purchaserOrderListInfoDto.ShipperId;
                                overstockInfo.ShipperName = purchaserOrderListInfoDto.ShipperName;
                                overstockInfo.SpecificationId = purchaserOrderListInfoDto.SpecificationId;
                                overstockInfo.SpecificationName = purchaserOrderListInfoDto.SpecificationName;
                                overstockInfo.FarmTypeId = purchaserOrderListInfoDto.FarmTypeId;
                                overstockInfo.FarmTypeName = purchaserOrderListInfoDto.FarmTypeName;
                                overstockInfo.AddTime = purchaserOrderListInfoDto.AddTime;
                                overstockInfo.LastUpdateTime = purchaserOrderListInfoDto.LastUpdateTime;
                                overstockInfo.PurchaseVolume = purchaserOrderListInfoDto.PurchaseVolume;
                                overstockInfo.PurchaseTunnage = purchaserOrderListInfoDto.PurchaseTunnage;
                                overstockInfo.PurchaseAvgPrice = purchaserOrderListInfoDto.PurchaseAvgPrice;
                                overstockInfo.PurchaseMoney = purchaserOrderListInfoDto.PurchaseTotalPrice;
                                overstockInfo.SaleTunnage = purchaserOrderListInfoDto.SaleTunnage;
                                overstockInfo.SaleVolume = purchaserOrderListInfoDto.SaleVolume;
                                overstockInfo.SaleAvgPrice = purchaserOrderListInfoDto.SaleAvgPrice;
                                overstockInfo.SaleMoney = purchaserOrderListInfoDto.SaleTotalPrice;
                                overstockInfo.OverTunnage = purchaserOrderListInfoDto.RemainTunnage;
                                overstockInfo.OverVolume = purchaserOrderListInfoDto.RemainVolume;
                                overstockInfo.OverAvgPrice = purchaserOrderListInfoDto.RemainAvgPrice;
                                o.OverstockNetGarlicInfoList.Add(overstockInfo);
                            }
                        }

                        //加载成功之后，还能加载
                        if (purchaserOrderListInfoDtoList.Flag)
                        {
                            if (purchaserOrderListInfoDtoList.Count >= 30)
                            {
                                canRefreshPage = true;
                            }
                        }
                    }));
                }
            }));
            thread.Start();
        }
        #endregion
    }
}
