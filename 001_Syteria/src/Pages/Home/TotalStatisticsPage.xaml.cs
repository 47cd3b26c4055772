/*
 * Fills the home dashboard's view model from one home report. Navigating to the page calls
 * Refresh, which gives the work to a Staffer. Its DoExecute handler fetches the report, and when
 * the report's Flag is set, every view-model write runs on the UI thread through
 * Dispatcher.Invoke. The report then goes to d.FromBaseDto. The static brush tables are built once
 * for the type and shared by every instance. The button handlers open tool dialogs through
 * SyteriaDialogHost or send the content frame to the bill page.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Infrastructure;
using Syteria.Pages.Common;
using Syteria.Pages.Tools.BusinessCard;
using Syteria.Pages.Tools.Calculator;
using Syteria.Pages.Tools.Memo;
using Syteria.Pages.Tools.PhoneBook;
using Syteria.Pages.Tools.Sms;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Syteria.Pages.Home
{
    public partial class TotalStatistics : UserControl, IPage
    {
        /// <summary>
        /// Palette for the yesterday purchase and sale rows, picked by row index modulo its count.
        /// It has six entries with some colors repeated, so the seventh row (i = 6) takes entry 0
        /// again.
        /// </summary>
        private static List<SolidColorBrush> SolidColorBrusheList = new List<SolidColorBrush>();
        /// <summary>
        /// Pie-slice fills keyed by specification id. The today pie looks each id up with the
        /// indexer, so only ids present as keys can be drawn, and any other id throws
        /// KeyNotFoundException out of the dispatched update.
        /// </summary>
        private static Dictionary<long, SolidColorBrush> ratioSolidColorBrushDic = new Dictionary<long, SolidColorBrush>();



        /// <summary>
        /// Runs once before the type is first used, so both tables are filled before any Refresh
        /// reads them.
        /// </summary>
        static TotalStatistics()
        {
            SolidColorBrusheList.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A195EE")));
            SolidColorBrusheList.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4977FC")));
            SolidColorBrusheList.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFA990")));
            SolidColorBrusheList.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A195EE")));
            SolidColorBrusheList.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF6D7D")));
            SolidColorBrusheList.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4977FC")));

            ratioSolidColorBrushDic.Add(17000, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E83230")));
            ratioSolidColorBrushDic.Add(16500, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FAAFAA")));
            ratioSolidColorBrushDic.Add(16000, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A28FAB")));
            ratioSolidColorBrushDic.Add(15500, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A0DCA0")));
            ratioSolidColorBrushDic.Add(15000, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7996D2")));
            ratioSolidColorBrushDic.Add(14500, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A0DCA0")));
            ratioSolidColorBrushDic.Add(14000, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#91D3ED")));

        }

        public TotalStatistics()
        {
            InitializeComponent();
        }

        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {

        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {

        }

        /// <summary>
        /// This is the only navigation hook that does work: every visit to the page reloads the
        /// whole report.
        /// </summary>
        public void OnNavigatedTo(NavigationEventArgs e)
        {
            Refresh();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {

        }

        /// <summary>
        /// Rebuilds every bound value from one fresh report. Nothing from an earlier refresh is
        /// merged in, because the chart collections are replaced and the yesterday lists are
        /// cleared.
        /// </summary>
        public void Refresh()
        {
            Staffer s = new Staffer(this);

            s.DoExecute += (o, d) =>
            {
                // The service is resolved again on each refresh, and getHomeReport is called here
                // in the handler rather than inside the Dispatcher call, so the fetch itself stays
                // out of the UI update.
                IHomeService homeService = ServiceFactory.GetSerivce<IHomeService>();
                HomeDto homeDto = homeService.getHomeReport();
                // When Flag is false, the view model keeps exactly what the last successful
                // refresh set, and the report is still passed on below.
                if (homeDto.Flag)
                {
                    // Invoke blocks until the update has run, so every view-model write is
                    // finished before FromBaseDto receives the report.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // The DataContext is the TotalStatisticsVM created in the page's XAML; the
                        // as cast yields null for any other context.
                        TotalStatisticsVM tsvm = this.DataContext as TotalStatisticsVM;

                        tsvm.PurchaseDayMoney = homeDto.ToDayTotalPrice;
                        tsvm.PurchaseDayNumber = homeDto.ToDayTotalCount;
                        tsvm.PurchaseDayTunnage = homeDto.ToDayTotalTunnage;
                        tsvm.PurchaseDayVolume = homeDto.ToDayTotalVolume;
                        tsvm.PurchaseDayPrice = homeDto.ToDayAvgPrice;

                        tsvm.PurchaseYesterdayMoney = homeDto.YesterdayTotalPrice;
                        tsvm.PurchaseYesterdayNumber = homeDto.YesterdayTotalCount;
                        tsvm.PurchaseYesterdayTunnage = homeDto.YesterdayTotalTunnage;
                        tsvm.PurchaseYesterdayVolume = homeDto.YesterdayTotalVolume;
                        tsvm.PurchaseYesterdayPrice = homeDto.YesterdayAvgPrice;

                        tsvm.PurchaseYearMoney = homeDto.YearTotalPrice;
                        tsvm.PurchaseYearNumber = homeDto.YearTotalCount;
                        tsvm.PurchaseYearTunnage = homeDto.YearTotalTunnage;
                        tsvm.PurchaseYearVolume = homeDto.YearTotalVolume;
                        tsvm.PurchaseYearPrice = homeDto.YearAvgPrice;



                        /// 交易走势图
                        List<HomeDayBizCountDto> lastDayBizCountList = homeDto.LastDayBizCountList;
                        // Labels and values are filled in the same loop, so label k sits under
                        // column k. For example, Month 3 and Day 5 give the label 3月5日 over that
                        // day's BizVolume.
                        tsvm.ExchangeLabels = new ObservableCollection<string>();
                        ChartValues<double> chartValue = new ChartValues<double>();
                        for (int i = 0; i < lastDayBizCountList.Count; i++)
                        {
                            HomeDayBizCountDto temp = lastDayBizCountList[i];
                            tsvm.ExchangeLabels.Add(string.Format("{0}月{1}日", temp.Month, temp.Day));
                            chartValue.Add(temp.BizVolume);
                        }
                        // A new collection is assigned on each refresh, holding a single column
                        // series with all the day values in list order.
                        tsvm.ExchangeReportCollection = new SeriesCollection() { 
                            new ColumnSeries(){
                                Fill=new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4977FC")),
                                Title="",
                                Values=chartValue
                            }
                        };


                        /// 单价走势图
                        List<HomeDayUnitPriceDto> weekDayUnitPriceList = homeDto.WeekDayUnitPriceList;
                        // The LineSeries in the XAML binds these price values directly, each
                        // wrapped in an ObservableValue. The pie collection is also reset here,
                        // before the today loop below fills it.
                        tsvm.SevenPriceReportCollection = new ChartValues<ObservableValue>();
                        tsvm.NetGarlicProportionCollection = new SeriesCollection();
                        tsvm.SevenPriceLabels = new ObservableCollection<string>();
                        for (int i = 0; i < weekDayUnitPriceList.Count; i++)
                        {
                            HomeDayUnitPriceDto temp = weekDayUnitPriceList[i];
                            tsvm.SevenPriceLabels.Add(temp.Month.ToString() + "月" + temp.Day.ToString() + "日");
                            tsvm.SevenPriceReportCollection.Add(new ObservableValue(temp.UnitPrice));
                        }


                        /// 今日采购比重图
                        List<HomeSpecVolumeDto> todaySpecPurchaseVolumeList = homeDto.TodaySpecPurchaseVolumeList;
                        // Each grade becomes its own PieSeries holding one value, so slice sizes
                        // are the grades' volumes relative to each other and the legend shows one
                        // entry per grade.
                        for (int i = 0; i < todaySpecPurchaseVolumeList.Count; i++)
                        {
                            HomeSpecVolumeDto temp = todaySpecPurchaseVolumeList[i];
                            tsvm.NetGarlicProportionCollection.Add(new PieSeries()
                            {
                                Title = temp.SpecificationName,
                                Values = new ChartValues<ObservableValue> { 
                                        new ObservableValue(temp.Volume)
                                },
                                DataLabels = true,
                                Fill = ratioSolidColorBrushDic[temp.SpecificationId]
                            });
                        }


                        var yesterdaySpecPurchaseVolumeList = homeDto.YesterdaySpecPurchaseVolumeList;
                        var yesterdaySpecSaleVolumeList = homeDto.YesterdaySpecSaleVolumeList;
                        // These totals are the denominators for the percentage columns. Purchases
                        // and sales are summed separately, so each column adds up to 100 on its
                        // own.
                        double yesterdaySpecPurchaseVolumeTotal = yesterdaySpecPurchaseVolumeList.Sum(vm => vm.Volume);
                        double yesterdaySpecSaleVolumeTotal = yesterdaySpecSaleVolumeList.Sum(vm => vm.Volume);
                        // Both yesterday collections are cleared and refilled rather than
                        // replaced, so they must already exist on the view model before the first
                        // refresh.
                        tsvm.YesterdayPurchaseDetailVMs.Clear();
                        for (int i = 0; i < yesterdaySpecPurchaseVolumeList.Count; i++)
                        {
                            HomeSpecVolumeDto temp = yesterdaySpecPurchaseVolumeList[i];
                            YesterdayDetailVM crateModel = new YesterdayDetailVM();
                            crateModel.BrushColor = SolidColorBrusheList[i % SolidColorBrusheList.Count];
                            crateModel.UnitName = "斤";
                            crateModel.Volume = temp.Volume;
                            // Share of yesterday's purchase volume in percent, shown with two
                            // decimals by the XAML. For example, volumes 300 and 100 give a total
                            // of 400 and shares of 75 and 25. If the total is 0, the double
                            // division gives NaN instead of throwing.
                            crateModel.AvgVolume = temp.Volume / yesterdaySpecPurchaseVolumeTotal * 100;
                            crateModel.SpecificationName = temp.SpecificationName;
                            // RowIndex follows list order, and ColumnIndex is always 0 for both
                            // lists.
                            crateModel.RowIndex = i;
                            crateModel.ColumnIndex = 0;
                            tsvm.YesterdayPurchaseDetailVMs.Add(crateModel);
                        }
                        tsvm.YesterdaySaleDetailVMs.Clear();
                        for (int i = 0; i < yesterdaySpecSaleVolumeList.Count; i++)
                        {
                            HomeSpecVolumeDto temp = yesterdaySpecSaleVolumeList[i];
                            YesterdayDetailVM crateModel = new YesterdayDetailVM();
                            crateModel.BrushColor = SolidColorBrusheList[i % SolidColorBrusheList.Count];
                            crateModel.UnitName = "斤";
                            crateModel.Volume = temp.Volume;
                            // Same percentage rule as the purchase rows, taken against the sale
                            // total.
                            crateModel.AvgVolume = temp.Volume / yesterdaySpecSaleVolumeTotal * 100;
                            crateModel.SpecificationName = temp.SpecificationName;
                            crateModel.RowIndex = i;
                            crateModel.ColumnIndex = 0;
                            tsvm.YesterdaySaleDetailVMs.Add(crateModel);
                        }
                    }
                    ));

                }
                // Runs for every report, flagged or not, and only after any UI update has
                // finished.
                d.FromBaseDto(homeDto);
            };
            s.Start();
        }

        /// <summary>
        /// Each tool button builds a new dialog instance per click, so no dialog state carries over
        /// from one opening to the next.
        /// </summary>
        private void BtnContacts_Click(object sender, RoutedEventArgs e)
        {
            PhoneBookDialog pbd = new PhoneBookDialog();
            SyteriaDialogHost.Show(null, pbd);
        }

        private void BtnSms_Click(object sender, RoutedEventArgs e)
        {
            SmsHandlerDialog shd = new SmsHandlerDialog();
            SyteriaDialogHost.Show(null, shd);
        }

        private void BtnMemo_Click(object sender, RoutedEventArgs e)
        {
            MemoHandlerDialog mhd = new MemoHandlerDialog();
            SyteriaDialogHost.Show(null, mhd);
        }

        private void BtnBizCard_Click(object sender, RoutedEventArgs e)
        {
            BizCardDialog bcd = new BizCardDialog();
            SyteriaDialogHost.Show(null, bcd);
        }

        private void BtnAttendance_Click(object sender, RoutedEventArgs e)
        {
            PagesHelper.RedirectToPage("PageContentFrame", "/Pages/Tools/Attendance/AttendanceManagerPage.xaml", this);
        }

        private void BtnBoardcast_Click(object sender, RoutedEventArgs e)
        {
            PagesHelper.RedirectToPage("PageContentFrame", "/Pages/Tools/Boardcast/Hall/BoardcastHallPage.xaml", this);
        }

        private void BtnCalc_Click(object sender, RoutedEventArgs e)
        {
            CalculatorHandleDialog chd = new CalculatorHandleDialog();
            SyteriaDialogHost.Show(null, chd);
        }

        private void BtnBill_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other tools, the bill button opens no dialog; it loads the bill manager
            // page into the frame named PageContentFrame.
            PagesHelper.RedirectToPage("PageContentFrame", "/Pages/Tools/Bill/BillManagerPage.xaml", this);
        }
    }
}
