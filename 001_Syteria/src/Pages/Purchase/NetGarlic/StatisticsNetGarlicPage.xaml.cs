/*
 * Shows purchase and sale statistics per specification, filtered by a date range plus search tags
 * for piece weight, farm type and shipper. The drop-down handlers fill each checklist from a
 * service on demand, and the selection handlers pass the chosen items to the view model. Refresh
 * turns the view model's dates and SearchTagList into query strings, calls the statistics service
 * and rebuilds both result lists, each with a total row appended. The two print methods read the
 * same lists and tags back from the view model, so what prints is whatever the last Refresh
 * loaded. All state lives in the StatisticsNetGarlicVM set as DataContext, which every handler
 * casts again and assumes is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Framework.Stamp;
using Syteria.Pages.Common;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;

namespace Syteria.Pages.Purchase.NetGarlic
{
    /// <summary>
    /// StatisticsNetGarlicPage.xaml 的交互逻辑
    /// </summary>
    public partial class StatisticsNetGarlicPage : UserControl, IPage
    {

        public StatisticsNetGarlicPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Validates the date range, builds comma-separated filter strings from the search tags,
        /// then queries per-specification statistics and replaces the contents of both result
        /// lists. It runs on navigation to the page and from the search button. Reset does not call
        /// it, so cleared filters only take effect on the next search.
        /// </summary>
        public void Refresh()
        {
            var svm = DataContext as StatisticsNetGarlicVM;

            // Either both dates or neither must be set. Exactly one set shows the alert and
            // nothing is queried. With neither set, sTime and eTime stay empty and the service
            // receives empty range strings.
            if ((!string.IsNullOrWhiteSpace(svm.StartDateTime) && string.IsNullOrWhiteSpace(svm.EndDateTime))
                || (string.IsNullOrWhiteSpace(svm.StartDateTime) && !string.IsNullOrWhiteSpace(svm.EndDateTime)))
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }
            var sTime = string.Empty;
            var eTime = string.Empty;
            if (!string.IsNullOrWhiteSpace(svm.StartDateTime) && !string.IsNullOrWhiteSpace(svm.EndDateTime))
            {
                // DateTime.Parse throws FormatException on text it cannot read, and nothing in
                // this method catches it.
                var sTimeTemp = DateTime.Parse(svm.StartDateTime);
                var eTimeTemp = DateTime.Parse(svm.EndDateTime);
                // A start later than the end is rejected. Equal dates pass and cover one whole
                // day.
                if (DateTime.Compare(sTimeTemp, eTimeTemp) > 0)
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }
                // Only the date part is kept so the bounds below can be widened to whole days. A
                // start and end on the same day become that day at 00:00:00 through 23:59:59,
                // which makes the end inclusive.
                eTime = eTimeTemp.ToString("yyyy-MM-dd");
                sTime = sTimeTemp.ToString("yyyy-MM-dd");
            }
            if (!string.IsNullOrWhiteSpace(sTime)) sTime += " 00:00:00";
            if (!string.IsNullOrWhiteSpace(eTime)) eTime += " 23:59:59";

            //整理数据
            var farmTypeIds = string.Empty;
            var singleVolumes = string.Empty;
            var shipperIds = string.Empty;
            // shipperNames is never assigned in this method, so the service always receives an
            // empty string for it.
            var shipperNames = string.Empty;

            // Each filter is the tag Codes of one tag type joined with commas. For example,
            // piece-weight tags with codes 5 and 10 give "5,10". With no tags of a type, the
            // string stays empty.
            var sVolumes = svm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume).Select(st => st.Code).ToList();
            if (sVolumes != null && sVolumes.Count > 0)
            {
                singleVolumes = string.Join(",", sVolumes);
            }
            var fTypes = svm.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.Code).ToList();
            if (fTypes != null && fTypes.Count > 0)
            {
                farmTypeIds = string.Join(",", fTypes);
            }
            var shippers = svm.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).Select(st => st.Code).ToList();
            if (shippers != null && shippers.Count > 0)
            {
                shipperIds = string.Join(",", shippers);
            }
            // The query and list rebuild run in the Staffer's DoExecute handler once Start is
            // called. List changes are wrapped in Dispatcher.Invoke so they run on the page's
            // dispatcher thread whatever thread the handler runs on.
            var staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                var _sever = ServiceFactory.GetSerivce<INetGarlicStatisticsService>();
                var netGarlicStatisticsDto = _sever.GetSpecStatisticsInfo(sTime, eTime, farmTypeIds, singleVolumes, shipperIds, shipperNames);
                Dispatcher.Invoke(() =>
                {
                    // Both lists are cleared before either is refilled. A side whose dto list
                    // comes back null or empty therefore shows no rows at all, not the previous
                    // results.
                    svm.StatisticsPurchaseInfoList.Clear();
                    svm.StatisticsSaleInfoList.Clear();
                    //重新加载收购方统计信息
                    if (netGarlicStatisticsDto.PurchaserSpecStatisticsList != null
                        && netGarlicStatisticsDto.PurchaserSpecStatisticsList.Count > 0)
                    {
                        //加载规格
                        foreach (var item in netGarlicStatisticsDto.PurchaserSpecStatisticsList)
                        {
                            // Per-specification rows are copied field by field without
                            // recomputation. TotalTunnage here is taken as given from
                            // TotalValumeTunnage.
                            var info = new NetGarlicStatisticsPurchaseInfoVM();
                            info.SpecificationName = item.SpecificationName;
                            info.Remnant = item.RemainVolume;
                            info.AvgPrice = item.AvgPrice;
                            info.PieceNumber = item.Amount;
                            info.TotalMoney = item.TotalPrice;
                            info.TotalVolume = item.TotalVolume;
                            info.TotalBillNumber = item.OrderCount;
                            info.TotalTunnage = item.TotalValumeTunnage;
                            svm.StatisticsPurchaseInfoList.Add(info);
                        }
                        //加载统计结果
                        var pSpecStatisticsList = netGarlicStatisticsDto.PurchaserSpecStatisticsList;
                        // The total row is added after all specification rows, so it is always
                        // last in the list and is also printed as the last table row. Its name is
                        // a fixed label instead of a specification name.
                        var totalInfo = new NetGarlicStatisticsPurchaseInfoVM();
                        totalInfo.SpecificationName = "总计";

                        // Piece count, remnant, money and volume are plain sums over all
                        // specifications.
                        totalInfo.PieceNumber = pSpecStatisticsList.Sum(item => item.Amount);
                        totalInfo.Remnant = pSpecStatisticsList.Sum(item => item.RemainVolume);
                        totalInfo.TotalMoney = pSpecStatisticsList.Sum(item => item.TotalPrice);
                        totalInfo.TotalVolume = pSpecStatisticsList.Sum(item => item.TotalVolume);
                        // The bill count takes the largest OrderCount among the specifications,
                        // not the sum. Specifications with 4, 7 and 2 orders give 7, not 13.
                        totalInfo.TotalBillNumber = pSpecStatisticsList.Max(item => item.OrderCount);
                        // Tonnage is recomputed from the summed volume instead of summing per-row
                        // tonnage, rounded to 4 decimals with midpoints away from zero. A total
                        // volume of 1200 gives 0.6, and 12345 gives 6.1725.
                        totalInfo.TotalTunnage = Math.Round(totalInfo.TotalVolume / 2000.0, 4, MidpointRounding.AwayFromZero);
                        // A zero total volume would make the division below produce NaN or
                        // infinity, so the average is set to 0 instead.
                        if (totalInfo.TotalVolume == 0.0)
                        {
                            totalInfo.AvgPrice = 0.0;
                        }
                        else
                        {
                            // The average is weighted by volume (money over volume), not the mean
                            // of the per-specification AvgPrice values. 3000 money over 1200
                            // volume gives 2.5.
                            totalInfo.AvgPrice = Math.Round(totalInfo.TotalMoney / totalInfo.TotalVolume, 4, MidpointRounding.AwayFromZero);
                        }
                        svm.StatisticsPurchaseInfoList.Add(totalInfo);
                    }
                    //重新加载销售方统计信息
                    if (netGarlicStatisticsDto.SaleSpecStatisticsList != null
                        && netGarlicStatisticsDto.SaleSpecStatisticsList.Count > 0)
                    {
                        //加载规格
                        foreach (var item in netGarlicStatisticsDto.SaleSpecStatisticsList)
                        {
                            // The sale side mirrors the purchase side field for field, using
                            // NetGarlicStatisticsSaleInfoVM rows.
                            var info = new NetGarlicStatisticsSaleInfoVM();
                            info.SpecificationName = item.SpecificationName;
                            info.Remnant = item.RemainVolume;
                            info.AvgPrice = item.AvgPrice;
                            info.PieceNumber = item.Amount;
                            info.TotalMoney = item.TotalPrice;
                            info.TotalVolume = item.TotalVolume;
                            info.TotalBillNumber = item.OrderCount;
                            info.TotalTunnage = item.TotalValumeTunnage;
                            svm.StatisticsSaleInfoList.Add(info);
                        }
                        //加载统计结果
                        var sSpecStatisticsList = netGarlicStatisticsDto.SaleSpecStatisticsList;
                        var totalInfo = new NetGarlicStatisticsSaleInfoVM();
                        totalInfo.SpecificationName = "总计";

                        totalInfo.Remnant = sSpecStatisticsList.Sum(item => item.RemainVolume);
                        totalInfo.PieceNumber = sSpecStatisticsList.Sum(item => item.Amount);
                        totalInfo.TotalMoney = sSpecStatisticsList.Sum(item => item.TotalPrice);
                        totalInfo.TotalVolume = sSpecStatisticsList.Sum(item => item.TotalVolume);
                        // As on the purchase side, this takes the maximum OrderCount, not the sum.
                        totalInfo.TotalBillNumber = sSpecStatisticsList.Max(item => item.OrderCount);
                        // Tonnage is recomputed from the summed sale volume with the same divisor
                        // and rounding as the purchase total.
                        totalInfo.TotalTunnage = Math.Round(totalInfo.TotalVolume / 2000.0, 4, MidpointRounding.AwayFromZero);
                        if (totalInfo.TotalVolume == 0.0)
                        {
                            totalInfo.AvgPrice = 0.0;
                        }
                        else
                        {
                            // The sale average is also money over volume, rounded to 4 decimals,
                            // and is reached only when volume is non-zero.
                            totalInfo.AvgPrice = Math.Round(totalInfo.TotalMoney / totalInfo.TotalVolume, 4, MidpointRounding.AwayFromZero);
                        }
                        svm.StatisticsSaleInfoList.Add(totalInfo);
                    }
                });
                // Dispatcher.Invoke blocks until its delegate finishes, so both lists are already
                // rebuilt when the dto is handed to d.
                d.FromBaseDto(netGarlicStatisticsDto);
            };
            // Nothing runs until Start, so the DoExecute handler has to be attached before this
            // call.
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
            // Each visit to the page reruns the query with the filters currently held in the view
            // model.
            Refresh();
        }
        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        /// <summary>
        /// Reloads the piece-weight choices for the current date range every time the list drops
        /// down. It merges into SingleVolumeVMList in place, adding new values and pruning missing
        /// ones, so entries still returned keep their existing objects. Unlike Refresh, this
        /// handler does not reject a single set date: the range applies only when both dates are
        /// set, and otherwise both bounds are sent empty.
        /// </summary>
        private void CLBoxSingleVolumeList_OnDropDown(object sender, RoutedEventArgs e)
        {
            StatisticsNetGarlicVM svm = null;
            var sTime = string.Empty;
            var eTime = string.Empty;
            var invalidRange = false;
            // The view model is read and the bounds are built inside Dispatcher.Invoke, and the
            // closure assigns the outer svm, sTime and eTime. The service call then runs outside
            // it.
            Dispatcher.Invoke(() =>
            {
                svm = DataContext as StatisticsNetGarlicVM;

                //处理时间范围
                if (!string.IsNullOrWhiteSpace(svm.StartDateTime) && !string.IsNullOrWhiteSpace(svm.EndDateTime))
                {
                    var sTimeTemp = DateTime.Parse(svm.StartDateTime);
                    var eTimeTemp = DateTime.Parse(svm.EndDateTime);
                    if (DateTime.Compare(sTimeTemp, eTimeTemp) > 0)
                    {
                        SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                        invalidRange = true;
                        return;
                    }
                    eTime = eTimeTemp.ToString("yyyy-MM-dd");
                    sTime = sTimeTemp.ToString("yyyy-MM-dd");
                }
                if (!string.IsNullOrWhiteSpace(sTime)) sTime += " 00:00:00";
                if (!string.IsNullOrWhiteSpace(eTime)) eTime += " 23:59:59";
            });

            if (invalidRange) return;
            var _sever = ServiceFactory.GetSerivce<INetGarlicStatisticsService>();
            var singleVolumeList = _sever.GetSingleVolume(sTime, eTime);

            // When Flag is false the list is left untouched. A successful but empty result removes
            // every entry in the pruning loop below.
            if (singleVolumeList.Flag)
            {
                Dispatcher.Invoke(() =>
                {
                    // A value is added only if no entry already has that Id. Its label is the
                    // number with a unit suffix appended, so 25 is shown as 25 followed by the
                    // suffix.
                    foreach (var singleVolume in singleVolumeList)
                    {
                        if (!svm.SingleVolumeVMList.Any(sv => sv.Id == singleVolume))
                        {
                            var s = new SingleVolumeVM();
                            s.Id = singleVolume;
                            s.VolumeName = Convert.ToString(singleVolume) + "斤";
                            svm?.SingleVolumeVMList.Add(s);
                        }
                    }
                    // This pass removes entries whose Id was not returned. After a Remove the
                    // later items shift left, so i is decremented to re-check the same index. For
                    // example, with [5, 10, 20] where 10 is gone, i=1 removes 10 and drops i to 0,
                    // and the next pass checks index 1, which now holds 20.
                    for (var i = 0; i < svm.SingleVolumeVMList.Count; i++)
                    {
                        var singleVolumeVM = svm.SingleVolumeVMList[i];
                        if (!singleVolumeList.Any(v => v == singleVolumeVM.Id))
                        {
                            svm.SingleVolumeVMList.Remove(singleVolumeVM);
                            --i;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// The whole current selection is passed each time, not just the change described by e.
        /// </summary>
        private void CLBoxSingleVolumeList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            var svm = DataContext as StatisticsNetGarlicVM;
            svm.SyncSingleVolume(CLBoxSingleVolumeList.SelectedItems.OfType<SingleVolumeVM>().ToList());
        }

        /// <summary>
        /// Uses the same merge-and-prune pattern for shippers. Here a failed or empty result leaves
        /// the list unchanged, because Count &gt; 0 is also required.
        /// </summary>
        private void CLBoxShipperList_OnDropDown(object sender, RoutedEventArgs e)
        {
            StatisticsNetGarlicVM svm = null;
            Dispatcher.Invoke(() =>
            {
                svm = DataContext as StatisticsNetGarlicVM;
            });
            var _shipperSever = ServiceFactory.GetSerivce<INetGarlicService>();
            var shipperDtoList = _shipperSever.GetOrderShipperAll();
            if (shipperDtoList.Flag && shipperDtoList.Count > 0)
            {
                Dispatcher.Invoke(() =>
                {
                    foreach (var shipperDto in shipperDtoList)
                    {
                        // Entries match on both Id and Name. A shipper returned with a new name is
                        // added as a new entry, and the old entry is pruned below.
                        if (!svm.ShipperVMList.Any(o => o.Id == shipperDto.Id && o.ShipperName == shipperDto.Name))
                        {
                            var s = new ShipperVM();
                            s.Id = shipperDto.Id;
                            s.ShipperName = shipperDto.Name;
                            svm?.ShipperVMList.Add(s);
                        }
                    }
                    for (var i = 0; i < svm.ShipperVMList.Count; i++)
                    {
                        var shipperVM = svm.ShipperVMList[i];
                        // Uses the same Id-and-Name match as above. The --i re-checks the index
                        // that the next item has shifted into.
                        if (!shipperDtoList.Any(specDto => specDto.Id == shipperVM.Id && shipperVM.ShipperName == specDto.Name))
                        {
                            svm.ShipperVMList.Remove(shipperVM);
                            --i;
                        }
                    }
                });
            }
        }

        private void CLBoxShipperList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            var svm = DataContext as StatisticsNetGarlicVM;
            svm.SyncShipper(CLBoxShipperList.SelectedItems.OfType<ShipperVM>().ToList());
        }

        /// <summary>
        /// Fills FarmTypeVMList from GetFarmTypes using the same merge-and-prune pattern. A failed
        /// or empty result leaves the list unchanged.
        /// </summary>
        private void CLBoxFarmTypeList_OnDropDown(object sender, RoutedEventArgs e)
        {
            StatisticsNetGarlicVM svm = null;
            Dispatcher.Invoke(() =>
            {
                svm = DataContext as StatisticsNetGarlicVM;
            });
            //载入农户类型
            var _ccSever = ServiceFactory.GetSerivce<ICommonService>();
            var farmTypeDtoList = _ccSever.GetFarmTypes();
            if (farmTypeDtoList.Flag && farmTypeDtoList.Count > 0)
            {
                Dispatcher.Invoke(() =>
                {
                    foreach (var farmTypeDto in farmTypeDtoList)
                    {
                        var fTypeId = farmTypeDto.Id;
                        // Entries match on Id only, so a farm type whose name changed keeps its
                        // old Name in the list.
                        if (!svm.FarmTypeVMList.Any(s => s.Id == fTypeId))
                        {
                            var s = new FarmTypeVM();
                            s.Id = farmTypeDto.Id;
                            s.Name = farmTypeDto.Name;
                            svm?.FarmTypeVMList.Add(s);
                        }
                    }
                    for (var i = 0; i < svm.FarmTypeVMList.Count; i++)
                    {
                        var ftv = svm.FarmTypeVMList[i];
                        if (!farmTypeDtoList.Any(ftd => ftd.Id == ftv.Id))
                        {
                            svm.FarmTypeVMList.Remove(ftv);
                            --i;
                        }
                    }
                });
            }
        }

        private void CLBoxFarmTypeList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            var svm = DataContext as StatisticsNetGarlicVM;
            // Passes the full current farm-type selection to the view model, as the other two
            // selection handlers do.
            svm.SyncFarmType(CLBoxFarmTypeList.SelectedItems.OfType<FarmTypeVM>().ToList());
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Closing a tag unselects the matching checklist item and then removes the tag. The tag's
        /// Code must parse as an Int64 (Convert.ToInt64 throws otherwise) because it is compared to
        /// the item's Id. If no selected item has that Id, nothing changes and the tag stays.
        /// </summary>
        private void BtnTagClose_Click(object sender, RoutedEventArgs e)
        {
            var svm = DataContext as StatisticsNetGarlicVM;
            // The clicked button's DataContext is the tag it belongs to. Anything that is not a
            // SearchTagVM casts to null and the method does nothing.
            var searchTagVm = (sender as Button).DataContext as SearchTagVM;
            if (searchTagVm != null)
            {
                //FarmType
                if (searchTagVm.TagType == SearchTagType.FarmType)
                {
                    var vmFarmTypeList = CLBoxFarmTypeList.SelectedItems.OfType<FarmTypeVM>().ToList();
                    if (svm.SearchTagList != null && vmFarmTypeList != null)
                    {
                        var code = Convert.ToInt64(searchTagVm.Code);
                        var farmTypeVM = vmFarmTypeList.FirstOrDefault(ftv => ftv.Id == code);
                        if (farmTypeVM != null)
                        {
                            CLBoxFarmTypeList.SelectedItems.Remove(farmTypeVM);
                            svm.SearchTagList.Remove(searchTagVm);
                        }
                    }
                }
                //Shipper
                else if (searchTagVm.TagType == SearchTagType.Shipper)
                {
                    var vmShipperList = CLBoxShipperList.SelectedItems.OfType<ShipperVM>().ToList();
                    if (svm.SearchTagList != null && vmShipperList != null)
                    {
                        var code = Convert.ToInt64(searchTagVm.Code);
                        var shipper = vmShipperList.FirstOrDefault(shipper1 => shipper1.Id == code);
                        if (shipper != null)
                        {
                            CLBoxShipperList.SelectedItems.Remove(shipper);
                            svm.SearchTagList.Remove(searchTagVm);
                        }
                    }
                }
                //SingleVolume
                else if (searchTagVm.TagType == SearchTagType.SignleVolume)
                {
                    var vmsList = CLBoxSingleVolumeList.SelectedItems.OfType<SingleVolumeVM>().ToList();
                    if (svm.SearchTagList != null && vmsList != null)
                    {
                        var code = Convert.ToInt64(searchTagVm.Code);
                        var sv = vmsList.FirstOrDefault(v => v.Id == code);
                        if (sv != null)
                        {
                            CLBoxSingleVolumeList.SelectedItems.Remove(sv);
                            svm.SearchTagList.Remove(searchTagVm);
                        }
                    }
                }
            }
        }

        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            // Sets both dates to today and clears the tags and all three checklist selections,
            // clearing each selection only when it is non-empty. It does not rerun the query, so
            // the shown results stay until the next search.
            var svm = DataContext as StatisticsNetGarlicVM;
            var now = DateTime.Now;
            svm.StartDateTime = now.ToString("yyyy-MM-dd");
            svm.EndDateTime = now.ToString("yyyy-MM-dd");
            svm.SearchTagList.Clear();
            if (CLBoxShipperList.SelectedItems != null && CLBoxShipperList.SelectedItems.Count > 0)
                CLBoxShipperList.SelectedItems.Clear();
            if (CLBoxFarmTypeList.SelectedItems != null && CLBoxFarmTypeList.SelectedItems.Count > 0)
                CLBoxFarmTypeList.SelectedItems.Clear();
            if (CLBoxSingleVolumeList.SelectedItems != null && CLBoxSingleVolumeList.SelectedItems.Count > 0)
                CLBoxSingleVolumeList.SelectedItems.Clear();
        }

        private void BtnPrintPurchaser_Click(object sender, RoutedEventArgs e)
        {
            //不进行扩展印刷
            PrintPurchase();
            return;
        }

        /// <summary>
        /// Builds the purchase sheet: header lines from the current dates and tags, then one framed
        /// row per entry of StatisticsPurchaseInfoList, including the total row. A printer name and
        /// a positive type must be configured, or an alert is shown and nothing prints. When
        /// extPrinterAction is given, it receives the printer and the same Boundary after the table
        /// and before Start, so it can append content at the end.
        /// </summary>
        private void PrintPurchase(Action<Printer, Boundary> extPrinterAction = null)
        {
            var svm = DataContext as StatisticsNetGarlicVM;
            var sTime = string.Empty;
            var eTime = string.Empty;
            // Dates print without a time of day. If one is empty, that side of the printed range
            // is blank. This differs from Refresh, which refuses a half-set range.
            if (!string.IsNullOrWhiteSpace(svm.StartDateTime))
            {
                sTime = DateTime.Parse(svm.StartDateTime).ToString("yyyy-MM-dd");
            }
            if (!string.IsNullOrWhiteSpace(svm.EndDateTime))
            {
                eTime = DateTime.Parse(svm.EndDateTime).ToString("yyyy-MM-dd");
            }
            // The header shows each tag's TagName, whereas Refresh sends each tag's Code.
            var singleVolumes = svm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume).Select(st => st.TagName).ToList();
            var farmTypes = svm.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.TagName).ToList();
            var shippers = svm.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).Select(st => st.TagName).ToList();

            var _ccSever = ServiceFactory.GetSerivce<ICommonService>();
            var localPrinter = _ccSever.GetLocalPrinter();
            if (string.IsNullOrWhiteSpace(localPrinter.PrinterName))
            {
                SyteriaDialogHost.Show(null, new AlertBox("请在“设置”-“打印设置”中选择打印机。"));
                return;
            }
            // PrinterType is cast to PaperWidth below, so zero and negative values are rejected
            // here.
            if (localPrinter.PrinterType <= 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("还未设置打印机类型，请设置打印机类型"));
                return;
            }
            //打印
            var printerName = localPrinter.PrinterName;
            var printerType = localPrinter.PrinterType;
            var lPrinter = PrinterFactory.GetPrinter(printerName, (PaperWidth)printerType);
            lPrinter.PrintDocument.DefaultPageSettings.Landscape = true;
            lPrinter.PaperActualWidth = 1040;
            lPrinter.DefaultPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            // The configured page count is narrowed to short for the printer.
            lPrinter.PageCount = (short)localPrinter.PageCount;
            Boundary rightAlign = new Boundary(0f, 3f, 0f, 3f);
            lPrinter.PrintText(sTime + "至" + eTime, "220", rightAlign, Align.Left);
            var shipperPrints = "";
            // Shipper label rules: one selection prints that shipper's name, and a count equal to
            // the loaded ShipperVMList prints the "all" label. Any other count prints the number
            // with a suffix, so 3 of 5 gives "3 个". No selection also prints the "all" label.
            if (shippers.Count > 0)
            {
                if (shippers.Count == 1) shipperPrints = string.Join(",", shippers);
                else if (shippers.Count == svm.ShipperVMList.Count) shipperPrints = "全部";
                else shipperPrints = shippers.Count + " 个";
            }
            else shipperPrints = "全部";
            // The label is cut to its first 6 characters. Count labels fit, but a longer shipper
            // name is truncated.
            shipperPrints = shipperPrints.Length > 6 ? shipperPrints.Substring(0, 6) : shipperPrints;  //截取前面6个字符
            lPrinter.PrintText("收购商：" + shipperPrints, "*", rightAlign, Align.Left);
            //读取公司信息
            var _pSever = ServiceFactory.GetSerivce<IPurchaserService>();
            var _companyInfo = _pSever.GetPurchaserCompanyInfo();
            var printCompanyName = "";
            // If the company lookup fails, the title is just the fixed suffix with a leading
            // space.
            if (_companyInfo.Flag)
            {
                printCompanyName = _companyInfo.CompanyName;
            }
            lPrinter.PrintText(printCompanyName + " 统计表", "auto", rightAlign, Align.Center);
            // No farm-type tags, or as many as loaded farm types, prints the "all" label.
            // Otherwise the names are joined with commas and not truncated.
            if (farmTypes == null || farmTypes.Count == 0 || farmTypes.Count == svm.FarmTypeVMList.Count)
            {
                lPrinter.PrintText("类型:全部", "*", rightAlign);
            }
            else
            {
                lPrinter.PrintText("类型:" + String.Join(",", farmTypes), "*", rightAlign);
            }
            var sVolumePrints = "";
            // Piece weights follow the shipper rules but use a different count suffix and no
            // truncation, so one selection prints its tag name in full.
            if (singleVolumes.Count > 0)
            {
                if (singleVolumes.Count == 1) sVolumePrints = singleVolumes[0];
                else if (singleVolumes.Count == svm.SingleVolumeVMList.Count) sVolumePrints = "全部";
                else sVolumePrints = singleVolumes.Count + " 种";
            }
            else sVolumePrints = "全部";
            lPrinter.PrintText("每件重量:" + sVolumePrints, "220", rightAlign, Align.Right);
            // Table layout: each cell is preceded by a vertical line, and each row is closed by
            // one more line, then NewRow, a horizontal rule and another NewRow. The eight headers
            // are in the same order as the row fields printed below.
            lPrinter.NewRow();
            lPrinter.PrintHorizontalLineWidthPen();
            lPrinter.NewRow();
            lPrinter.PrintVerticalLineWidthPen();
            lPrinter.PrintText("规格", "*", rightAlign);
            lPrinter.PrintVerticalLineWidthPen();
            lPrinter.PrintText("件数", "*", rightAlign);
            lPrinter.PrintVerticalLineWidthPen();
            lPrinter.PrintText("零头", "*", rightAlign);
            lPrinter.PrintVerticalLineWidthPen();
            lPrinter.PrintText("总笔数", "*", rightAlign);
            lPrinter.PrintVerticalLineWidthPen();
            lPrinter.PrintText("总重量", "*", rightAlign);
            lPrinter.PrintVerticalLineWidthPen();
            lPrinter.PrintText("总金额", "*", rightAlign);
            lPrinter.PrintVerticalLineWidthPen();
            lPrinter.PrintText("平均价", "*", rightAlign);
            lPrinter.PrintVerticalLineWidthPen();
            lPrinter.PrintText("总吨数", "*", rightAlign);
            lPrinter.PrintVerticalLineWidthPen();
            lPrinter.NewRow();
            lPrinter.PrintHorizontalLineWidthPen();
            lPrinter.NewRow();
            //加载统计结果
            foreach (var statisticsPurchaseInfo in svm.StatisticsPurchaseInfoList)
            {
                lPrinter.PrintVerticalLineWidthPen();
                lPrinter.PrintText(statisticsPurchaseInfo.SpecificationName, "*", rightAlign);
                lPrinter.PrintVerticalLineWidthPen();
                lPrinter.PrintText(Convert.ToString(statisticsPurchaseInfo.PieceNumber), "*", rightAlign);
                lPrinter.PrintVerticalLineWidthPen();
                lPrinter.PrintText(Convert.ToString(statisticsPurchaseInfo.Remnant), "*", rightAlign);
                lPrinter.PrintVerticalLineWidthPen();
                lPrinter.PrintText(Convert.ToString(statisticsPurchaseInfo.TotalBillNumber), "*", rightAlign);
                lPrinter.PrintVerticalLineWidthPen();
                lPrinter.PrintText(Convert.ToString(statisticsPurchaseInfo.TotalVolume), "*", rightAlign);
                lPrinter.PrintVerticalLineWidthPen();
                lPrinter.PrintText(Convert.ToString(statisticsPurchaseInfo.TotalMoney), "*", rightAlign);
                lPrinter.PrintVerticalLineWidthPen();
                lPrinter.PrintText(Convert.ToString(statisticsPurchaseInfo.AvgPrice), "*", rightAlign);
                lPrinter.PrintVerticalLineWidthPen();
                lPrinter.PrintText(Convert.ToString(statisticsPurchaseInfo.TotalTunnage), "*", rightAlign);
                lPrinter.PrintVerticalLineWidthPen();
                lPrinter.NewRow();
                lPrinter.PrintHorizontalLineWidthPen();
                lPrinter.NewRow();
            }
            // A vertical line is drawn after the last row's rule, and any extension content
            // follows it.
            lPrinter.PrintVerticalLineWidthPen();

            //用于扩展印刷
            extPrinterAction?.Invoke(lPrinter, rightAlign);

            // Only Start is guarded. A failure there shows an alert with the exception message,
            // while exceptions raised earlier while setting up the printer or laying out lines
            // propagate to the caller.
            try
            {
                lPrinter.Start();
            }
            catch (Exception ex)
            {
                SyteriaDialogHost.Show(new AlertBox("打印出错了。原因：" + ex.Message));
            }
        }

        private void BtnPrinterSale_Click(object sender, RoutedEventArgs e)
        {
            //不进行扩展印刷
            PrintSale();
            return;
        }

        /// <summary>
        /// Prints the same sheet as PrintPurchase over StatisticsSaleInfoList, with the same
        /// printer checks, header rules, six-character shipper cut and extension hook.
        /// </summary>
        private void PrintSale(Action<Printer, Boundary> extPrinterAction = null)
        {
            var svm = DataContext as StatisticsNetGarlicVM;
            var sTime = string.Empty;
            var eTime = string.Empty;
            if (!string.IsNullOrWhiteSpace(svm.StartDateTime))
            {
                sTime = DateTime.Parse(svm.StartDateTime).ToString("yyyy-MM-dd");
            }
            if (!string.IsNullOrWhiteSpace(svm.EndDateTime))
            {
                eTime = DateTime.Parse(svm.EndDateTime).ToString("yyyy-MM-dd");
            }
            var singleVolumes = svm.SearchTagList.Where(st => st.TagType == SearchTagType.SignleVolume).Select(st => st.TagName).ToList();
            var farmTypes = svm.SearchTagList.Where(st => st.TagType == SearchTagType.FarmType).Select(st => st.TagName).ToList();
            var shippers = svm.SearchTagList.Where(st => st.TagType == SearchTagType.Shipper).Select(st => st.TagName).ToList();
            //读取打印机

            var _ccSever = ServiceFactory.GetSerivce<ICommonService>();
            var localPrinter = _ccSever.GetLocalPrinter();
            if (string.IsNullOrWhiteSpace(localPrinter.PrinterName))
            {
                SyteriaDialogHost.Show(null, new AlertBox("请在“设置”-“打印设置”中选择打印机。"));
                return;
            }
            if (localPrinter.PrinterType <= 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("还未设置打印机类型，请设置打印机类型"));
                return;
            }
            //打印
            var printerName = localPrinter.PrinterName;
            var printerType = localPrinter.PrinterType;
            var lPrinter = PrinterFactory.GetPrinter(printerName, (PaperWidth)printerType);
            lPrinter.PrintDocument.DefaultPageSettings.Landscape = true;
            lPrinter.PaperActualWidth = 1040;
            lPrinter.DefaultPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            lPrinter.PageCount = (short)localPrinter.PageCount;
            Boundary rightAlign = new Boundary(0f, 3f, 0f, 3f);
            lPrinter.PrintText(sTime + "至" + eTime, "220", rightAlign, Align.Left);

            var shipperPrints = "";
            if (shippers.Count > 0)
            {
                if (shippers.Count == 1) shipperPrints = String.Join(",", shippers);
                else if (shippers.Count == svm.ShipperVMList.Count) shipperPrints = "全部";
                else shipperPrints = shippers.Count + " 个";
            }
            else shipperPrints = "全部";
            shipperPrints = shipperPrints.Length > 6 ? shipperPrints.Substring(0, 6) : shipperPrints;  //截取前面6个字符
            lPrinter.PrintText("收购商：" + shipperPrints, "*", rightAlign, Align.Left);
            //读取公司信息
            var _pSever = ServiceFactory.GetSerivce<IPurchaserService>();
            var _companyInfo = _pSever.GetPurchaserCompanyInfo();
            var printCompanyName = "";
            if (_companyInfo.Flag)
            {
                printCompanyName = _companyInfo.CompanyName;
            }
            lPrinter.PrintText(printCompanyName + " 统计表", "auto", rightAlign, Align.Center);
            if (farmTypes == null || farmTypes.Count == 0 || farmTypes.Count == svm.FarmTypeVMList.Count)
            {
                lPrinter.PrintText("类型:全部", "*", rightAlign);
            }
            else
            {
                lPrinter.PrintText("类型:" + String.Join(",", farmTypes), "*", rightAlign);
            }
            var sVolumePrints = "";
            if (singleVolumes.Count > 0)
            {
                if (singleVolumes.Count == 1) sVolumePrints = singleVolumes[0];
                else if (singleVolumes.Count == svm.SingleVolumeVMList.Count) sVolumePrints = "全部";
                else sVolumePrints = singleVolumes.Count + " 种";
            }
            else sVolumePrints = "全部";
            lPrinter.PrintText("每件重量:" + sVolumePrints, "220", rightAlign, Align.Right);
            lPrinter.NewRow();
            lPrinter.PrintHorizontalLineWidthPen();
            lPrinter.NewRow();
            lPrinter.PrintVerticalLineWidthPen();
            lPrinter.PrintText("规格", "*", rightAlign);
            lPrinter.PrintVerticalLineWidthPen();
            lPrinter.PrintText("件数", "*", rightAlign);
            lPrinter.PrintVerticalLineWidthPen();
            lPrinter.PrintText("零头", "*", rightAlign);
            lPrinter.PrintVerticalLineWidthPen();
            lPrinter.PrintText("总笔数", "*", rightAlign);
            lPrinter.PrintVerticalLineWidthPen();
            lPrinter.PrintText("总重量", "*", rightAlign);
            lPrinter.PrintVerticalLineWidthPen();
            lPrinter.PrintText("总金额", "*", rightAlign);
            lPrinter.PrintVerticalLineWidthPen();
            lPrinter.PrintText("平均价", "*", rightAlign);
            lPrinter.PrintVerticalLineWidthPen();
            lPrinter.PrintText("总吨数", "*", rightAlign);
            lPrinter.PrintVerticalLineWidthPen();
            lPrinter.NewRow();
            // In this version the header ends with its rule and no NewRow. Each row instead begins
            // with NewRow and ends with a rule, and one extra NewRow after the loop precedes the
            // final vertical line.
            lPrinter.PrintHorizontalLineWidthPen();
            //加载统计结果
            foreach (var statisticsSaleInfo in svm.StatisticsSaleInfoList)
            {
                lPrinter.NewRow();
                lPrinter.PrintVerticalLineWidthPen();
                lPrinter.PrintText(statisticsSaleInfo.SpecificationName, "*", rightAlign);
                lPrinter.PrintVerticalLineWidthPen();
                lPrinter.PrintText(Convert.ToString(statisticsSaleInfo.PieceNumber), "*", rightAlign);
                lPrinter.PrintVerticalLineWidthPen();
                lPrinter.PrintText(Convert.ToString(statisticsSaleInfo.Remnant), "*", rightAlign);
                lPrinter.PrintVerticalLineWidthPen();
                lPrinter.PrintText(Convert.ToString(statisticsSaleInfo.TotalBillNumber), "*", rightAlign);
                lPrinter.PrintVerticalLineWidthPen();
                lPrinter.PrintText(Convert.ToString(statisticsSaleInfo.TotalVolume), "*", rightAlign);
                lPrinter.PrintVerticalLineWidthPen();
                lPrinter.PrintText(Convert.ToString(statisticsSaleInfo.TotalMoney), "*", rightAlign);
                lPrinter.PrintVerticalLineWidthPen();
                lPrinter.PrintText(Convert.ToString(statisticsSaleInfo.AvgPrice), "*", rightAlign);
                lPrinter.PrintVerticalLineWidthPen();
                lPrinter.PrintText(Convert.ToString(statisticsSaleInfo.TotalTunnage), "*", rightAlign);
                lPrinter.PrintVerticalLineWidthPen();
                lPrinter.NewRow();
                lPrinter.PrintHorizontalLineWidthPen();
            }
            lPrinter.NewRow();
            lPrinter.PrintVerticalLineWidthPen();

            //用于扩展印刷
            extPrinterAction?.Invoke(lPrinter, rightAlign);

            try
            {
                lPrinter.Start();
            }
            catch (Exception ex)
            {
                // Only the exception message is shown. The sheet is not retried, and the view
                // model is left as it was.
                SyteriaDialogHost.Show(new AlertBox("打印出错了。原因：" + ex.Message));
            }
        }
    }
}
