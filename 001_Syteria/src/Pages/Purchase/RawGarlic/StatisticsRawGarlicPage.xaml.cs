/*
 * Queries raw-garlic purchase and sale totals by grade and prints them. Refresh checks the date
 * range held in the StatisticsRawGarlicVM data context and joins the search tags into
 * comma-separated id strings. It then calls the statistics service inside a Staffer job and
 * refills both view-model lists through the Dispatcher, adding a grand-total row to each. The two
 * check combo boxes reload their items from services each time they open and pass their selections
 * to the view model as search tags, which Refresh and both print methods read back. PrintSale and
 * PrintPurchase build the same header and grid and differ only in which list they walk.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Syteria.Pages.Purchase.RawGarlic
{
    /// <summary>
    /// 生蒜统计Page(购销统计表的生蒜交易部分)
    /// </summary>
    public partial class StatisticsRawGarlicPage : UserControl, IPage
    {
        #region Constructors and Destructors

        /// <summary>
        ///     构造函数
        /// </summary>
        public StatisticsRawGarlicPage()
        {
            // InitializeComponent builds the XAML tree, and its DataContext element creates the
            // StatisticsRawGarlicVM that every handler here casts back out of DataContext.
            InitializeComponent();
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     刷新页面
        /// </summary>
        public void Refresh()
        {
            // Refresh is the only query path (OnNavigatedTo and the search button both call it),
            // and it reads every filter from the view model and its tags, never from the controls
            // directly.
            var statisticsNetGarlicVm = DataContext as StatisticsRawGarlicVM;
            // Only a half-filled range is rejected here. Leaving both dates empty passes, and
            // sTime and eTime then stay empty, so the service call gets no date bounds.
            if (!string.IsNullOrWhiteSpace(statisticsNetGarlicVm.StartDateTime)
                && string.IsNullOrWhiteSpace(statisticsNetGarlicVm.EndDateTime)
                || string.IsNullOrWhiteSpace(statisticsNetGarlicVm.StartDateTime)
                && !string.IsNullOrWhiteSpace(statisticsNetGarlicVm.EndDateTime))
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }
            // These stay empty unless both dates are set and in order, and the empty strings are
            // what the service receives in the no-range case.
            var sTime = string.Empty;
            var eTime = string.Empty;
            if (!string.IsNullOrWhiteSpace(statisticsNetGarlicVm.StartDateTime)
                && !string.IsNullOrWhiteSpace(statisticsNetGarlicVm.EndDateTime))
            {
                // DateTime.Parse reads the picker text with the current culture and throws
                // FormatException if the text cannot be read as a date.
                var startDateTime = DateTime.Parse(statisticsNetGarlicVm.StartDateTime);
                var endDateTime = DateTime.Parse(statisticsNetGarlicVm.EndDateTime);
                // Only a start later than the end is rejected. Equal dates pass, so a single day
                // is a valid range.
                if (DateTime.Compare(startDateTime, endDateTime) > 0)
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }
                // Formatting through yyyy-MM-dd drops any time of day, so the suffixes added below
                // always widen the range to whole days.
                sTime = startDateTime.ToString("yyyy-MM-dd");
                eTime = endDateTime.ToString("yyyy-MM-dd");
            }
            // With start and end on the same day, the strings become that day at 00:00:00 and that
            // day at 23:59:59, so the whole day is covered inclusively.
            if (!string.IsNullOrWhiteSpace(sTime))
                sTime += " 00:00:00";
            if (!string.IsNullOrWhiteSpace(eTime))
                eTime += " 23:59:59";

            //农户类型
            string farmTypeIds = string.Empty;
            //收货人
            string shipperIds = string.Empty;
            string shipperNames = string.Empty;
            // Tags carry the selected filter id as text in Code, and each tag type is joined with
            // commas. For example, farm-type tags with codes 3 and 7 give "3,7", while no tags of
            // that type leave farmTypeIds empty.
            var queryFarmTypeIdList =
              ((from st in statisticsNetGarlicVm.SearchTagList
                where st.TagType == SearchTagType.FarmType
                select st.Code)).ToList();
            if (queryFarmTypeIdList != null
                && queryFarmTypeIdList.Count > 0)
            {
                farmTypeIds = string.Join(",", queryFarmTypeIdList);
            }
            // Shipper tags are joined the same way into shipperIds.
            var queryShipperList =
              ((from st in statisticsNetGarlicVm.SearchTagList
                where st.TagType == SearchTagType.Shipper
                select st.Code)).ToList();
            if (queryShipperList != null
                && queryShipperList.Count > 0)
            {
                shipperIds = string.Join(",", queryShipperList);
            }

            // The DoExecute lambda captures sTime, eTime and the id strings already built above,
            // so filter edits made after this point do not change the query that is sent.
            var staffer = new Staffer(this); //临时工
            staffer.DoExecute += (o, d) =>
            {
                // The service is resolved inside the job body, so the lookup and the remote call
                // happen in the same Staffer run.
                var rawGarlicStatisticsService =
                  ServiceFactory.GetSerivce<IRawGarlicStatisticsService>();
                // The returned dto reports success in Flag and carries separate per-grade lists
                // for purchases and sales.
                var netGarlicStatisticsDto = rawGarlicStatisticsService.GetSpecStatisticsInfo(sTime, eTime, farmTypeIds, shipperIds, shipperNames);
                // On a failed call both tables keep their previous rows. Only a successful result
                // clears and refills them.
                if (netGarlicStatisticsDto.Flag)
                {
                    // The view-model lists are bound to the two DataGrids, so they are changed
                    // only inside Dispatcher.Invoke.
                    Dispatcher.Invoke(() =>
                    {
                        // Both lists are cleared together, so a result that has purchases but no
                        // sales shows an empty sale table rather than rows from the previous
                        // query.
                        statisticsNetGarlicVm.StatisticsPurchaseInfoList.Clear();
                        statisticsNetGarlicVm.StatisticsSaleInfoList.Clear();
                        // The total row is built only when at least one grade row exists, so the
                        // Sum and Max calls below never see an empty list.
                        if (netGarlicStatisticsDto.PurchaserSpecStatisticsList.Count > 0)
                        {
                            // Each service row maps one-to-one onto a view-model row: TotalPrice
                            // becomes TotalMoney, OrderCount becomes TotalBillNumber and
                            // TotalValumeTunnage becomes TotalTunnage.
                            foreach (var item in netGarlicStatisticsDto.PurchaserSpecStatisticsList)
                            {
                                var rawGarlicStatisticsPurchaseInfoVm = new RawGarlicStatisticsPurchaseInfoVM();
                                rawGarlicStatisticsPurchaseInfoVm.SpecificationName = item.SpecificationName;
                                rawGarlicStatisticsPurchaseInfoVm.AvgPrice = item.AvgPrice;
                                rawGarlicStatisticsPurchaseInfoVm.TotalMoney = item.TotalPrice;
                                rawGarlicStatisticsPurchaseInfoVm.TotalVolume = item.TotalVolume;
                                rawGarlicStatisticsPurchaseInfoVm.TotalBillNumber = item.OrderCount;
                                rawGarlicStatisticsPurchaseInfoVm.TotalTunnage = item.TotalValumeTunnage;
                                statisticsNetGarlicVm.StatisticsPurchaseInfoList.Add(rawGarlicStatisticsPurchaseInfoVm);
                            }
                            var purchaserSpecStatisticsList = netGarlicStatisticsDto.PurchaserSpecStatisticsList;
                            // The grand total is computed from the service list, not from the
                            // view-model rows. Money and volume are sums across grades, and
                            // tonnage is recomputed from the volume sum, e.g. a total volume of
                            // 5000 gives 5000 / 2000 = 2.5. The average is total money over total
                            // volume rounded to four places with midpoints away from zero, e.g.
                            // 1000 / 3 gives 333.3333. It is 0 when total volume is 0, so no
                            // division by zero occurs.
                            var rawGarlicStatisticsPurchaseInfo = new RawGarlicStatisticsPurchaseInfoVM()
                            {
                                SpecificationName = "总计",
                                TotalMoney = purchaserSpecStatisticsList.Sum(item => item.TotalPrice),
                                TotalVolume = purchaserSpecStatisticsList.Sum(item => item.TotalVolume),
                                TotalBillNumber = purchaserSpecStatisticsList.Max(item => item.OrderCount),
                                TotalTunnage=Math.Round(purchaserSpecStatisticsList.Sum(item => item.TotalVolume)/2000, 4, MidpointRounding.AwayFromZero),
                                AvgPrice = purchaserSpecStatisticsList.Sum(item => item.TotalVolume) == 0 ? 0 :
                                    Math.Round(
                                    purchaserSpecStatisticsList.Sum(item => item.TotalPrice)/
                                    purchaserSpecStatisticsList.Sum(item => item.TotalVolume), 4,
                                    MidpointRounding.AwayFromZero)
                            };
                            // Added after the loop, so the 总计 row always comes last, both in the
                            // grid and in the printout that walks this list.
                            statisticsNetGarlicVm.StatisticsPurchaseInfoList.Add(rawGarlicStatisticsPurchaseInfo);
                        }

                        // The sale table uses the same mapping and emptiness check as the purchase
                        // table, reading from SaleSpecStatisticsList instead.
                        if (netGarlicStatisticsDto.SaleSpecStatisticsList.Count > 0)
                        {
                            foreach (var item in netGarlicStatisticsDto.SaleSpecStatisticsList)
                            {
                                var rawGarlicStatisticsSaleInfo = new RawGarlicStatisticsSaleInfoVM();
                                rawGarlicStatisticsSaleInfo.SpecificationName = item.SpecificationName;
                                rawGarlicStatisticsSaleInfo.AvgPrice = item.AvgPrice;
                                rawGarlicStatisticsSaleInfo.TotalMoney = item.TotalPrice;
                                rawGarlicStatisticsSaleInfo.TotalVolume = item.TotalVolume;
                                rawGarlicStatisticsSaleInfo.TotalBillNumber = item.OrderCount;
                                rawGarlicStatisticsSaleInfo.TotalTunnage = item.TotalValumeTunnage;
                                statisticsNetGarlicVm.StatisticsSaleInfoList.Add(rawGarlicStatisticsSaleInfo);
                            }
                            var saleSpecStatisticsList = netGarlicStatisticsDto.SaleSpecStatisticsList;
                            // Same grand-total formulas as the purchase side: tonnage is the
                            // volume sum over 2000, and the average is money over volume to four
                            // places, or 0 when the volume totals zero.
                            var rawGarlicStatisticsSaleInfoTotal = new RawGarlicStatisticsSaleInfoVM()
                            {
                                SpecificationName = "总计",
                                TotalMoney = saleSpecStatisticsList.Sum(item => item.TotalPrice),
                                TotalVolume = saleSpecStatisticsList.Sum(item => item.TotalVolume),
                                TotalBillNumber = saleSpecStatisticsList.Max(item => item.OrderCount),
                                TotalTunnage = Math.Round(saleSpecStatisticsList.Sum(item => item.TotalVolume) / 2000, 4, MidpointRounding.AwayFromZero),
                                AvgPrice = saleSpecStatisticsList.Sum(item => item.TotalVolume) == 0 ? 0 :
                                    Math.Round(
                                    saleSpecStatisticsList.Sum(item => item.TotalPrice)/
                                    saleSpecStatisticsList.Sum(item => item.TotalVolume), 4,
                                    MidpointRounding.AwayFromZero)
                            };

                            statisticsNetGarlicVm.StatisticsSaleInfoList.Add(rawGarlicStatisticsSaleInfoTotal);
                        }
                    });
                }
                // This call sits outside the Flag check, so the dto is handed to d for failed
                // results as well as successful ones.
                d.FromBaseDto(netGarlicStatisticsDto);
            };
            // The DoExecute handler is attached before Start, so the job already has its work when
            // it is started.
            staffer.Start();
        }
        #endregion

        #region IPage

        /// <summary>
        ///     碎片空间打开的时候
        /// </summary>
        /// <param name="e">
        ///     参数
        /// </param>
        public void OnFragmentNavigation(FragmentNavigationEventArgs e) { }

        /// <summary>
        ///     退出的时候
        /// </summary>
        /// <param name="e">
        ///     参数
        /// </param>
        public void OnNavigatedFrom(NavigationEventArgs e) { }

        /// <summary>
        ///     进入页面的时候
        /// </summary>
        /// <param name="e">
        ///     参数
        /// </param>
        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // Entering the page runs a query with whatever filters the view model already holds,
            // so coming back to the page refreshes both tables.
            Refresh();
        }

        /// <summary>
        ///     导航离开当前页面的时候
        /// </summary>
        /// <param name="e">
        ///     参数
        /// </param>
        public void OnNavigatingFrom(NavigatingCancelEventArgs e) { }

        #endregion

        #region Methods

        /// <summary>
        ///     收货人下拉列表加载数据
        /// </summary>
        /// <param name="sender">事件控件</param>
        /// <param name="e">事件参数</param>
        private void CLBoxShipperList_OnDropDown(object sender, RoutedEventArgs e)
        {
            // Each opening of the shipper list reloads shippers from the service and reconciles
            // the bound list in place instead of replacing it. Existing ShipperVM objects,
            // including selected ones, therefore stay the same instances.
            StatisticsRawGarlicVM statisticsRawGarlicVm = null;
            Dispatcher.Invoke(() =>
            {
                statisticsRawGarlicVm = this.DataContext as StatisticsRawGarlicVM;
            });
            var rawGarlicService =
          ServiceFactory.GetSerivce<IRawGarlicService>();
            // The result reports success in Flag and has a Count. A failed or empty load leaves
            // the current list as it is.
            var shipperDtoList = rawGarlicService.GetOrderShipperAll();
            if (shipperDtoList.Flag && shipperDtoList.Count > 0)
            {
                Dispatcher.Invoke(() =>
                {
                    // Adds each returned shipper that is not yet listed. A match needs both Id and
                    // name to be equal, so a shipper whose name changed is added as a new entry,
                    // and the loop below removes the old one.
                    foreach (var shipperDto in shipperDtoList)
                    {
                        if (!statisticsRawGarlicVm.ShipperVMList.Any(o => o.Id == shipperDto.Id && o.ShipperName == shipperDto.Name))
                        {
                            var shipperVm = new ShipperVM();
                            shipperVm.Id = shipperDto.Id;
                            shipperVm.ShipperName = shipperDto.Name;
                            if (statisticsRawGarlicVm != null)
                                statisticsRawGarlicVm.ShipperVMList.Add(shipperVm);
                        }
                    }
                    // Removes entries the service no longer returns. After each Remove the index
                    // steps back because the next item shifts into the freed slot: removing B from
                    // [A,B,C] at index 1 moves C to index 1, and the decrement makes the next pass
                    // check index 1 again, so C is not skipped.
                    for (int shipperIndex = 0; shipperIndex < statisticsRawGarlicVm.ShipperVMList.Count; shipperIndex++)
                    {
                        var shipperVm = statisticsRawGarlicVm.ShipperVMList[shipperIndex];
                        if (!shipperDtoList.Any(specDto => specDto.Id == shipperVm.Id
                      && shipperVm.ShipperName == specDto.Name))
                        {
                            statisticsRawGarlicVm.ShipperVMList.Remove(shipperVm);
                            shipperIndex--;
                        }
                    }
                });
            }
        }

        /// <summary>
        ///     收货人选取事件
        /// </summary>
        /// <param name="sender">事件控件</param>
        /// <param name="e">事件参数</param>
        private void CLBoxShipperList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            // The whole current selection from the control is passed to SyncShipper, not just the
            // change described by e.
            var viewModel = this.DataContext as StatisticsRawGarlicVM;
            viewModel.SyncShipper((from o in CLBoxShipperList.SelectedItems.OfType<ShipperVM>() select o).ToList());
        }

        /// <summary>
        ///     农户类型下拉列表加载数据
        /// </summary>
        /// <param name="sender">事件控件</param>
        /// <param name="e">事件参数</param>
        private void CLBoxFarmTypeList_OnDropDown(object sender, RoutedEventArgs e)
        {

            // Farm types are reconciled the same way as shippers but matched on Id alone, so an
            // entry that is already listed keeps its Name through this reload.
            StatisticsRawGarlicVM statisticsRawGarlicVm = null;
            Dispatcher.Invoke(() =>
            {
                statisticsRawGarlicVm = this.DataContext as StatisticsRawGarlicVM;
            });
            var commonService=ServiceFactory.GetSerivce<ICommonService>();
            var farmTypeDtoList = commonService.GetFarmTypes();
            if(farmTypeDtoList.Flag&&farmTypeDtoList.Count>0)
            {
                Dispatcher.Invoke(() =>
                {
                    foreach (var farmTypeDto in farmTypeDtoList)
                    {
                        var farmTypeId = farmTypeDto.Id;
                        if (!statisticsRawGarlicVm.FarmTypeVMList.Any(s => s.Id == farmTypeId))
                        {
                            var farmTypeVm = new FarmTypeVM();
                            farmTypeVm.Id = farmTypeDto.Id;
                            farmTypeVm.Name = farmTypeDto.Name;
                            if (statisticsRawGarlicVm != null)
                                statisticsRawGarlicVm.FarmTypeVMList.Add(farmTypeVm);
                        }
                    }
                    // Same step back after Remove as in the shipper loop, so no entry is skipped.
                    for (int index = 0; index < statisticsRawGarlicVm.FarmTypeVMList.Count; index++)
                    {
                        var farmTypeVm = statisticsRawGarlicVm.FarmTypeVMList[index];
                        if (!farmTypeDtoList.Any(farmTypeDto => farmTypeDto.Id == farmTypeVm.Id))
                        {
                            statisticsRawGarlicVm.FarmTypeVMList.Remove(farmTypeVm);
                            index--;
                        }
                    }
                });
            }
    }

        /// <summary>
        ///     农户类型选取事件
        /// </summary>
        /// <param name="sender">事件控件</param>
        /// <param name="e">事件参数</param>
        private void CLBoxFarmTypeList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            var viewModel = this.DataContext as StatisticsRawGarlicVM;
            // As with shippers, the full current selection is passed to SyncFarmType on every
            // change.
            viewModel.SyncFarmType((from o in CLBoxFarmTypeList.SelectedItems.OfType<FarmTypeVM>() select o).ToList());
        }

        /// <summary>
        ///     查询按钮事件
        /// </summary>
        /// <param name="sender">事件控件</param>
        /// <param name="e">事件参数</param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The search button and page entry share Refresh, so validation and query building
            // live in one place.
            Refresh();
        }

        /// <summary>
        ///     筛选标签删除事件
        /// </summary>
        /// <param name="sender">事件控件</param>
        /// <param name="e">事件参数</param>
        private void BtnTagClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing a tag also deselects the matching combo-box item, so the tag row and the
            // control's selection stay in step.
            var viewModel = DataContext as StatisticsRawGarlicVM;
            // The clicked × button's DataContext is the SearchTagVM that the ItemsControl template
            // rendered it for.
            var searchTagVm = (sender as Button).DataContext as SearchTagVM;
            if (searchTagVm != null)
            {
                if (searchTagVm.TagType == SearchTagType.FarmType)
                {
                    var farmTypeVmList = (from o in CLBoxFarmTypeList.SelectedItems.OfType<FarmTypeVM>() select o).ToList();
                    if (viewModel.SearchTagList != null
                        && farmTypeVmList != null)
                    {
                        // Code holds the numeric id as text. Convert.ToInt64 throws
                        // FormatException if it is not a number.
                        var id = Convert.ToInt64(searchTagVm.Code);
                        var farmTypeVm = farmTypeVmList.FirstOrDefault(ftv => ftv.Id == id);
                        // If no selected item has this id, neither the selection nor the tag list
                        // is changed.
                        if (farmTypeVm != null)
                        {
                            CLBoxFarmTypeList.SelectedItems.Remove(farmTypeVm);
                            viewModel.SearchTagList.Remove(searchTagVm);
                        }
                    }
                }
                else if (searchTagVm.TagType == SearchTagType.Shipper)
                {
                    var shipperVmList = (from o in CLBoxShipperList.SelectedItems.OfType<ShipperVM>() select o).ToList();
                    if (viewModel.SearchTagList != null
                        && shipperVmList != null)
                    {
                        // Shipper tags are matched on Id only here, although the drop-down
                        // reconciliation also compares names.
                        var id = Convert.ToInt64(searchTagVm.Code);
                        var shipper = shipperVmList.FirstOrDefault(item => item.Id == id);
                        if (shipper != null)
                        {
                            CLBoxShipperList.SelectedItems.Remove(shipper);
                            viewModel.SearchTagList.Remove(searchTagVm);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     重置按钮事件
        /// </summary>
        /// <param name="sender">事件控件</param>
        /// <param name="e">事件参数</param>
        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            // Reset sets both dates to today instead of clearing them, so the next Refresh queries
            // today's full day. Reset does not run a query itself.
            var viewModel = this.DataContext as StatisticsRawGarlicVM;
            var now = DateTime.Now;
            viewModel.StartDateTime = now.ToString("yyyy-MM-dd");
            viewModel.EndDateTime = now.ToString("yyyy-MM-dd");
            // The tags are cleared directly and the two combo selections after them, so both views
            // of the filter end up empty.
            viewModel.SearchTagList.Clear();
            if (CLBoxShipperList.SelectedItems != null
                && CLBoxShipperList.SelectedItems.Count > 0)
                CLBoxShipperList.SelectedItems.Clear();
            if (CLBoxFarmTypeList.SelectedItems != null
                && CLBoxFarmTypeList.SelectedItems.Count > 0)
                CLBoxFarmTypeList.SelectedItems.Clear();
        }

        /// <summary>
        ///     打印销售统计表
        /// </summary>
        /// <param name="sender">事件控件</param>
        /// <param name="e">事件参数</param>
        private void BtnPrinterSale_Click(object sender, RoutedEventArgs e)
        {
            // Prints the sale table with no extra content appended.
            PrintSale();
        }

        /// <summary>
        /// 销售打印方法，可嵌入自定义的方法
        /// </summary>
        /// <param name="extPrinterAction"></param>
        private void PrintSale(Action<Framework.Stamp.Printer, Framework.Stamp.Boundary> extPrinterAction = null)
        {
            // Rows come from StatisticsSaleInfoList as last filled by Refresh, while the header
            // below is built from the current filter values, so the two differ if the filters were
            // edited after the last query.
            var viewModel = this.DataContext as StatisticsRawGarlicVM;
            var sTime = string.Empty;
            var eTime = string.Empty;
            // Each date is formatted on its own. An empty one leaves its side of the printed range
            // blank, so with only a start date the line shows that date, then 至, then nothing.
            if (!string.IsNullOrWhiteSpace(viewModel.StartDateTime))
            {
                sTime = DateTime.Parse(viewModel.StartDateTime).ToString("yyyy-MM-dd");
            }
            if (!string.IsNullOrWhiteSpace(viewModel.EndDateTime))
            {
                eTime = DateTime.Parse(viewModel.EndDateTime).ToString("yyyy-MM-dd");
            }
            //农户类型
            var farmTypes =
                ((from st in viewModel.SearchTagList
                  where st.TagType == SearchTagType.FarmType
                  select st.TagName)).ToList();
            var shippers =
              ((from st in viewModel.SearchTagList
                where st.TagType == SearchTagType.Shipper
                select st.TagName)).ToList();
            var commonService =ServiceFactory.GetSerivce<ICommonService>();
            // The local printer settings must name a printer and have a positive printer type. If
            // either is missing, an alert is shown and nothing is laid out.
            var printerInfo = commonService.GetLocalPrinter();
            if (string.IsNullOrWhiteSpace(printerInfo.PrinterName))
            {
                SyteriaDialogHost.Show(null, new AlertBox("请在“设置”-“打印设置”中选择打印机。"));
                return;
            }
            if (printerInfo.PrinterType <= 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("还未设置打印机类型，请设置打印机类型"));
                return;
            }

            var printerName = printerInfo.PrinterName;
            // PrinterType is cast directly to PaperWidth, so its stored number must match a
            // PaperWidth member.
            var paperWidth = printerInfo.PrinterType;
            var printer = Framework.Stamp.PrinterFactory.GetPrinter(printerName,
                (Framework.Stamp.PaperWidth)paperWidth);
            printer.PrintDocument.DefaultPageSettings.Landscape = true;//横向打印
            printer.PaperActualWidth = 1040;
            printer.DefaultPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            printer.PageCount = (short)printerInfo.PageCount;
            // One Boundary instance is passed to every text cell, so all cells share the same
            // margin setting.
            var boundary = new Framework.Stamp.Boundary(0, 3, 0, 3);
            printer.PrintText(sTime + "至" + eTime, "220", boundary);
            string shippersStr = "";
            // Shipper label: with no tags or every loaded shipper selected it is 全部, with one tag
            // it is that name, and otherwise it is the count, e.g. 3 of 5 selected prints "3 个".
            if (shippers.Count > 0)
            {
                if (shippers.Count == 1)
                {
                    shippersStr = string.Join(",", shippers);
                }
                else if (shippers.Count == viewModel.ShipperVMList.Count)
                {
                    shippersStr = "全部";
                }
                else
                {
                    shippersStr = shippers.Count.ToString() + " 个";
                }
            }
            else
            {
                shippersStr = "全部";
            }

            // The label is cut to six characters, so a longer shipper name prints only its first
            // six.
            shippersStr = shippersStr.Length > 6 ? shippersStr.Substring(0, 6) : shippersStr;
            printer.PrintText("收购商：" + shippersStr, "*", boundary);
            var purchaserService = ServiceFactory.GetSerivce<IPurchaserService>();
            // If the company lookup fails, corpName stays empty and the centred title is just 统计表
            // after a space.
            var purchaserCompanyInfoDto = purchaserService.GetPurchaserCompanyInfo();
            var corpName = "";
            if (purchaserCompanyInfoDto.Flag)
            {
                corpName = purchaserCompanyInfoDto.CompanyName;
            }
            printer.PrintText(corpName + " 统计表", "auto", boundary, Framework.Stamp.Align.Center);
            printer.PrintText(" ", "*", boundary);
            // The farm-type label follows the shipper rule for none or all selected. Otherwise it
            // lists every selected name joined by commas rather than a count, and it is not
            // shortened.
            if (farmTypes == null || farmTypes.Count == 0 || farmTypes.Count == viewModel.FarmTypeVMList.Count)
            {
                printer.PrintText("类型:全部", "220", boundary);
            }
            else
            {
                printer.PrintText("类型:" + string.Join(",", farmTypes), "220", boundary);
            }
            // Grid layout: each row starts with NewRow, then alternates a vertical line and a cell
            // and ends with a vertical line, and a horizontal rule is drawn after the row. The six
            // cells match the six DataGrid columns in order.
            printer.NewRow();
            printer.PrintHorizontalLineWidthPen();
            printer.NewRow();
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("规格", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("总重量", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("总金额", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("平均价", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("总吨数", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("总笔数", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.NewRow();
            printer.PrintHorizontalLineWidthPen();
            
            // Each data row, including the trailing 总计 row, repeats the header's pattern of cells
            // and lines.
            foreach (var rawGarlicStatisticsSaleInfoVm in viewModel.StatisticsSaleInfoList)
            {
                printer.NewRow();
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(rawGarlicStatisticsSaleInfoVm.SpecificationName, "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(rawGarlicStatisticsSaleInfoVm.TotalVolume), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(rawGarlicStatisticsSaleInfoVm.TotalMoney), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(rawGarlicStatisticsSaleInfoVm.AvgPrice), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(rawGarlicStatisticsSaleInfoVm.TotalTunnage), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(rawGarlicStatisticsSaleInfoVm.TotalBillNumber), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.NewRow();
                printer.PrintHorizontalLineWidthPen();
            }
            // A new row is opened after the table, and its leading vertical line is drawn before
            // any extra content.
            printer.NewRow();
            printer.PrintVerticalLineWidthPen();

            // extPrinterAction receives the same printer and boundary after the table, so any
            // content it adds comes after the last row and before Start.
            if (extPrinterAction != null)
            {
                extPrinterAction(printer, boundary);
            }

            // An exception from Start is shown as an alert with its message and does not propagate
            // to the click handler.
            try
            {
                printer.Start();
            }
            catch (Exception ex)
            {
                SyteriaDialogHost.Show(new AlertBox("打印出错了。原因：" + ex.Message));
            }
        }

        /// <summary>
        ///     打印采购统计表
        /// </summary>
        /// <param name="sender">事件控件</param>
        /// <param name="e">事件参数</param>
        private void BtnPrinterPurchase_Click(object sender, RoutedEventArgs e)
        {
            // Prints the purchase table with no extra content appended.
            PrintPurchase();
        }

        /// <summary>
        /// 采购打印方法，可嵌入自定义的方法
        /// </summary>
        /// <param name="extPrinterAction"></param>
        private void PrintPurchase(Action<Framework.Stamp.Printer, Framework.Stamp.Boundary> extPrinterAction = null)
        {
            // Mirrors PrintSale step for step but walks StatisticsPurchaseInfoList, so a layout
            // change in one must be repeated in the other to keep the two printouts matching.
            var viewModel = this.DataContext as StatisticsRawGarlicVM;
            var sTime = string.Empty;
            var eTime = string.Empty;
            if (!string.IsNullOrWhiteSpace(viewModel.StartDateTime))
            {
                sTime = DateTime.Parse(viewModel.StartDateTime).ToString("yyyy-MM-dd");
            }
            if (!string.IsNullOrWhiteSpace(viewModel.EndDateTime))
            {
                eTime = DateTime.Parse(viewModel.EndDateTime).ToString("yyyy-MM-dd");
            }
            //农户类型
            var farmTypes =
                ((from st in viewModel.SearchTagList
                  where st.TagType == SearchTagType.FarmType
                  select st.TagName)).ToList();
            //收货人
            var shippers =
               ((from st in viewModel.SearchTagList
                 where st.TagType == SearchTagType.Shipper
                 select st.TagName)).ToList();
            var commonService = ServiceFactory.GetSerivce<ICommonService>();
            // Same printer checks as the sale printout: a named printer and a positive type are
            // both required before any layout.
            var printerInfo = commonService.GetLocalPrinter();
            if (string.IsNullOrWhiteSpace(printerInfo.PrinterName))
            {
                SyteriaDialogHost.Show(null, new AlertBox("请在“设置”-“打印设置”中选择打印机。"));
                return;
            }
            if (printerInfo.PrinterType <= 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("还未设置打印机类型，请设置打印机类型"));
                return;
            }

            var printerName = printerInfo.PrinterName;
            var paperWidth = printerInfo.PrinterType;
            var printer = Framework.Stamp.PrinterFactory.GetPrinter(printerName,
                (Framework.Stamp.PaperWidth)paperWidth);
            printer.PrintDocument.DefaultPageSettings.Landscape = true;//横向打印
            printer.PaperActualWidth = 1040;
            printer.DefaultPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            printer.PageCount = (short)printerInfo.PageCount;
            var boundary = new Framework.Stamp.Boundary(0, 3, 0, 3);
            printer.PrintText(sTime + "至" + eTime, "220", boundary);
            var shippersStr = "";
            // Same shipper label rule: none or all selected gives 全部, one gives its name, any
            // other count gives the count followed by 个.
            if (shippers.Count > 0)
            {
                if (shippers.Count == 1)
                {
                    shippersStr = string.Join(",", shippers);
                }
                else if (shippers.Count == viewModel.ShipperVMList.Count)
                {
                    shippersStr = "全部";
                }
                else
                {
                    shippersStr = shippers.Count.ToString() + " 个";
                }
            }
            else
            {
                shippersStr = "全部";
            }

            // Cut to six characters as on the sale printout.
            shippersStr = shippersStr.Length > 6 ? shippersStr.Substring(0, 6) : shippersStr;
            printer.PrintText("收购商：" + shippersStr, "*", boundary);
            var purchaserService = ServiceFactory.GetSerivce<IPurchaserService>();
            var purchaserCompanyInfoDto = purchaserService.GetPurchaserCompanyInfo();
            var corpName = "";
            if (purchaserCompanyInfoDto.Flag)
            {
                corpName = purchaserCompanyInfoDto.CompanyName;
            }
            printer.PrintText(corpName + " 统计表", "auto", boundary, Framework.Stamp.Align.Center);
            printer.PrintText(" ", "*", boundary);
            // Farm types print as 全部 when none or all are selected, otherwise as the comma-joined
            // selected names.
            if (farmTypes == null || farmTypes.Count == 0 || farmTypes.Count == viewModel.FarmTypeVMList.Count)
            {
                printer.PrintText("类型:全部", "220", boundary);
            }
            else
            {
                printer.PrintText("类型:" + string.Join(",", farmTypes), "220", boundary);
            }
            printer.NewRow();
            printer.PrintHorizontalLineWidthPen();
            printer.NewRow();
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("规格", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("总重量", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("总金额", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("平均价", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("总吨数", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.PrintText("总笔数", "*", boundary);
            printer.PrintVerticalLineWidthPen();
            printer.NewRow();
            printer.PrintHorizontalLineWidthPen();
            // Purchase rows are printed in list order, so the 总计 row added last by Refresh is
            // printed last.
            foreach (var rawGarlicStatisticsPurchaseInfoVm in viewModel.StatisticsPurchaseInfoList)
            {
                printer.NewRow();
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(rawGarlicStatisticsPurchaseInfoVm.SpecificationName, "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(rawGarlicStatisticsPurchaseInfoVm.TotalVolume), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(rawGarlicStatisticsPurchaseInfoVm.TotalMoney), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(rawGarlicStatisticsPurchaseInfoVm.AvgPrice), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(rawGarlicStatisticsPurchaseInfoVm.TotalTunnage), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.PrintText(Convert.ToString(rawGarlicStatisticsPurchaseInfoVm.TotalBillNumber), "*", boundary);
                printer.PrintVerticalLineWidthPen();
                printer.NewRow();
                printer.PrintHorizontalLineWidthPen();
            }

            printer.NewRow();
            printer.PrintVerticalLineWidthPen();

            // The optional extra action runs on the open trailing row before printing starts.
            if (extPrinterAction != null)
            {
                extPrinterAction(printer, boundary);
            }

            // As on the sale side, a failure in Start is caught and shown as an alert.
            try
            {
                printer.Start();
            }
            catch (Exception ex)
            {
                SyteriaDialogHost.Show(new AlertBox("打印出错了。原因：" + ex.Message));
            }
        }
        #endregion

    }
}
