/*
 * 首页统计：今日、昨日、本年的收购合计，图表数据与昨日各规格的占比。
 */
using LiveCharts;
using LiveCharts.Defaults;
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 首页统计
    /// </summary>
    public class TotalStatisticsVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Today's group of five totals. The yesterday and year groups repeat the same five
        /// measures with the same types, so a new measure belongs in all three groups.
        /// </summary>
        private double purchaseDayMoney;
        public double PurchaseDayMoney
        {
            get { return purchaseDayMoney; }
            // Like every setter in this class, it raises PropertyChanged on each assignment, even
            // when the value is unchanged. A refresh that writes the same numbers therefore still
            // updates bound text.
            set { purchaseDayMoney = value; OnPropertyChanged("PurchaseDayMoney"); }
        }

        private long purchaseDayNumber;
        /// <summary>
        /// Counts are long, while money, tonnage, volume and price are double in each of the three
        /// groups.
        /// </summary>
        public long PurchaseDayNumber
        {
            get { return purchaseDayNumber; }
            set { purchaseDayNumber = value; OnPropertyChanged("PurchaseDayNumber"); }
        }

        private double purchaseDayTunnage;
        public double PurchaseDayTunnage
        {
            get { return purchaseDayTunnage; }
            set { purchaseDayTunnage = value; OnPropertyChanged("PurchaseDayTunnage"); }
        }

        private double purchaseDayVolume;
        public double PurchaseDayVolume
        {
            get { return purchaseDayVolume; }
            set { purchaseDayVolume = value; OnPropertyChanged("PurchaseDayVolume"); }
        }

        private double purchaseDayPrice;
        public double PurchaseDayPrice
        {
            get { return purchaseDayPrice; }
            set { purchaseDayPrice = value; OnPropertyChanged("PurchaseDayPrice"); }
        }

        /// <summary>
        /// Yesterday's five totals, with the same shape as today's.
        /// </summary>
        private double purchaseYesterdayMoney;
        public double PurchaseYesterdayMoney
        {
            get { return purchaseYesterdayMoney; }
            set { purchaseYesterdayMoney = value; OnPropertyChanged("PurchaseYesterdayMoney"); }
        }

        private long purchaseYesterdayNumber;
        public long PurchaseYesterdayNumber
        {
            get { return purchaseYesterdayNumber; }
            set { purchaseYesterdayNumber = value; OnPropertyChanged("PurchaseYesterdayNumber"); }
        }

        private double purchaseYesterdayTunnage;
        public double PurchaseYesterdayTunnage
        {
            get { return purchaseYesterdayTunnage; }
            set { purchaseYesterdayTunnage = value; OnPropertyChanged("PurchaseYesterdayTunnage"); }
        }

        private double purchaseYesterdayVolume;
        public double PurchaseYesterdayVolume
        {
            get { return purchaseYesterdayVolume; }
            set { purchaseYesterdayVolume = value; OnPropertyChanged("PurchaseYesterdayVolume"); }
        }

        private double purchaseYesterdayPrice;
        public double PurchaseYesterdayPrice
        {
            get { return purchaseYesterdayPrice; }
            set { purchaseYesterdayPrice = value; OnPropertyChanged("PurchaseYesterdayPrice"); }
        }

        /// <summary>
        /// This year's five totals, with the same shape as today's.
        /// </summary>
        private double purchaseYearMoney;
        public double PurchaseYearMoney
        {
            get { return purchaseYearMoney; }
            set { purchaseYearMoney = value; OnPropertyChanged("PurchaseYearMoney"); }
        }

        private long purchaseYearNumber;
        public long PurchaseYearNumber
        {
            get { return purchaseYearNumber; }
            set { purchaseYearNumber = value; OnPropertyChanged("PurchaseYearNumber"); }
        }

        private double purchaseYearTunnage;
        public double PurchaseYearTunnage
        {
            get { return purchaseYearTunnage; }
            set { purchaseYearTunnage = value; OnPropertyChanged("PurchaseYearTunnage"); }
        }

        private double purchaseYearVolume;
        public double PurchaseYearVolume
        {
            get { return purchaseYearVolume; }
            set { purchaseYearVolume = value; OnPropertyChanged("PurchaseYearVolume"); }
        }

        private double purchaseYearPrice;
        public double PurchaseYearPrice
        {
            get { return purchaseYearPrice; }
            set { purchaseYearPrice = value; OnPropertyChanged("PurchaseYearPrice"); }
        }

        /// <summary>
        /// The chart properties notify only when the whole object is replaced. Edits inside a
        /// collection rely on that collection's own change events.
        /// </summary>
        private ObservableCollection<string> exchangeLabels;
        public ObservableCollection<string> ExchangeLabels
        {
            get { return exchangeLabels; }
            set { exchangeLabels = value; OnPropertyChanged("ExchangeLabels"); }
        }

        private SeriesCollection exchangeReportCollection;
        public SeriesCollection ExchangeReportCollection
        {
            get { return exchangeReportCollection; }
            set { exchangeReportCollection = value; OnPropertyChanged("ExchangeReportCollection"); }
        }

        /// <summary>
        /// LiveCharts pairs axis labels with points by index, so keep one label for each value in
        /// SevenPriceReportCollection.
        /// </summary>
        private ObservableCollection<string> sevenPriceLabels;
        public ObservableCollection<string> SevenPriceLabels
        {
            get { return sevenPriceLabels; }
            set { sevenPriceLabels = value; OnPropertyChanged("SevenPriceLabels"); }
        }

        /// <summary>
        /// Setting the Value of an ObservableValue inside this list moves its chart point without
        /// replacing the collection.
        /// </summary>
        private ChartValues<ObservableValue> sevenPriceReportCollection;
        public ChartValues<ObservableValue> SevenPriceReportCollection
        {
            get { return sevenPriceReportCollection; }
            set { sevenPriceReportCollection = value; OnPropertyChanged("SevenPriceReportCollection"); }
        }

        private SeriesCollection netGarlicProportionCollection;
        public SeriesCollection NetGarlicProportionCollection
        {
            get { return netGarlicProportionCollection; }
            set { netGarlicProportionCollection = value; OnPropertyChanged("NetGarlicProportionCollection"); }
        }

        /// <summary>
        /// Get-only, so both yesterday lists are cleared and refilled in place and never
        /// reassigned.
        /// </summary>
        public ObservableCollection<YesterdayDetailVM> YesterdayPurchaseDetailVMs { get; } = new ObservableCollection<YesterdayDetailVM>();

        public ObservableCollection<YesterdayDetailVM> YesterdaySaleDetailVMs { get; } = new ObservableCollection<YesterdayDetailVM>();
    }

    /// <summary>
    /// 昨日某规格的数量与占比
    /// </summary>
    public class YesterdayDetailVM : NotifyPropertyChanged
    {
        /// <summary>
        /// None of these properties raises a change event, so fill each item before adding it to a
        /// list. A SolidColorBrush created off the UI thread must be frozen before WPF can draw it.
        /// </summary>
        public SolidColorBrush BrushColor { get; set; }

        public string SpecificationName { get; set; }

        public double Volume { get; set; }

        public string UnitName { get; set; }

        /// <summary>
        /// Volume and AvgVolume are separate doubles; nothing here derives one from the other.
        /// </summary>
        public double AvgVolume { get; set; }

        /// <summary>
        /// RowIndex and ColumnIndex are plain ints that are read as given; nothing here checks
        /// them.
        /// </summary>
        public int RowIndex { get; set; }

        public int ColumnIndex { get; set; }
    }
}
