/*
 * 某收购商某类型的余货详情：表头、各规格明细与合计（合计由详情对话框算好后以文本给出）。
 */
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 原皮余货详情
    /// </summary>
    public class OverstockRawGarlicDetailVM : NotifyPropertyChanged
    {
        /// <summary>
        /// The header and total fields are strings because the totals are given as ready-made text.
        /// They change only through Set, so a binding hears about each real change.
        /// </summary>
        private string companyName;
        private string shipperName;
        private string farmTypeName;
        private string lastUpdateTime;
        private string totalPurchaseVolume;
        private string totalPurchaseMoney;
        private string totalPurchaseAvgPrice;
        private string totalSaleVolume;
        private string totalSaleMoney;
        private string totalSaleAvgPrice;
        private string totalOverVolume;
        private string totalOverTunnage;
        private string totalOverAvgPrice;

        /// <summary>
        /// ShipperId and FarmTypeId are plain auto-properties. Assigning them raises no
        /// PropertyChanged, so a bound view does not refresh when they change.
        /// </summary>
        public long ShipperId { get; set; }

        public long FarmTypeId { get; set; }

        public string CompanyName { get { return companyName; } set { Set(ref companyName, value, "CompanyName"); } }

        public string ShipperName { get { return shipperName; } set { Set(ref shipperName, value, "ShipperName"); } }

        public string FarmTypeName { get { return farmTypeName; } set { Set(ref farmTypeName, value, "FarmTypeName"); } }

        public string LastUpdateTime { get { return lastUpdateTime; } set { Set(ref lastUpdateTime, value, "LastUpdateTime"); } }

        public string TotalPurchaseVolume { get { return totalPurchaseVolume; } set { Set(ref totalPurchaseVolume, value, "TotalPurchaseVolume"); } }

        public string TotalPurchaseMoney { get { return totalPurchaseMoney; } set { Set(ref totalPurchaseMoney, value, "TotalPurchaseMoney"); } }

        public string TotalPurchaseAvgPrice { get { return totalPurchaseAvgPrice; } set { Set(ref totalPurchaseAvgPrice, value, "TotalPurchaseAvgPrice"); } }

        public string TotalSaleVolume { get { return totalSaleVolume; } set { Set(ref totalSaleVolume, value, "TotalSaleVolume"); } }

        public string TotalSaleMoney { get { return totalSaleMoney; } set { Set(ref totalSaleMoney, value, "TotalSaleMoney"); } }

        public string TotalSaleAvgPrice { get { return totalSaleAvgPrice; } set { Set(ref totalSaleAvgPrice, value, "TotalSaleAvgPrice"); } }

        public string TotalOverVolume { get { return totalOverVolume; } set { Set(ref totalOverVolume, value, "TotalOverVolume"); } }

        public string TotalOverTunnage { get { return totalOverTunnage; } set { Set(ref totalOverTunnage, value, "TotalOverTunnage"); } }

        public string TotalOverAvgPrice { get { return totalOverAvgPrice; } set { Set(ref totalOverAvgPrice, value, "TotalOverAvgPrice"); } }

        /// <summary>
        /// This list is get-only and created once, so the collection object never changes. Refill
        /// it in place with Clear and Add: bound views follow the collection's own change events,
        /// not a property notice.
        /// </summary>
        public ObservableCollection<OverstockRawGarlicDetailInfoVM> OverstockRawGarlicDetailInfoVMList { get; } = new ObservableCollection<OverstockRawGarlicDetailInfoVM>();

        /// <summary>
        /// Set compares with ordinary string equality. Assigning the same text again raises
        /// nothing, and null to null raises nothing; only a real change writes the field and then
        /// notifies under the given name.
        /// </summary>
        private void Set(ref string field, string value, string name)
        {
            if (field != value)
            {
                field = value;
                OnPropertyChanged(name);
            }
        }
    }

    /// <summary>
    /// 净蒜余货详情
    /// </summary>
    public class OverstockNetGarlicDetailVM : OverstockRawGarlicDetailVM
    {
        /// <summary>
        /// Because of the inheritance, a net-garlic detail holds both this list and the raw-garlic
        /// row list. The list a view binds to decides which rows it shows.
        /// </summary>
        public ObservableCollection<OverstockNetGarlicDetailInfoVM> OverstockNetGarlicDetailInfoVMList { get; } = new ObservableCollection<OverstockNetGarlicDetailInfoVM>();
    }

    /// <summary>
    /// 余货详情中一个规格的一行
    /// </summary>
    public class OverstockRawGarlicDetailInfoVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Row values are plain auto-properties with no change notice. Editing a row after it is in
        /// the list does not update a bound view.
        /// </summary>
        public long Id { get; set; }

        public long SpecificationId { get; set; }

        public string SpecificationName { get; set; }

        public string LastUpdateTime { get; set; }

        /// <summary>
        /// Purchase, sale and over each have volume, tunnage, average price and money, all as
        /// doubles. Nothing here derives one from another; each value is stored as given.
        /// </summary>
        public double PurchaseVolume { get; set; }

        public double PurchaseTunnage { get; set; }

        public double PurchaseAvgPrice { get; set; }

        public double PurchaseMoney { get; set; }

        public double SaleTunnage { get; set; }

        public double SaleVolume { get; set; }

        public double SaleAvgPrice { get; set; }

        public double SaleMoney { get; set; }

        public double OverTunnage { get; set; }

        public double OverVolume { get; set; }

        public double OverAvgPrice { get; set; }

        public double OverMoney { get; set; }
    }

    /// <summary>
    /// 净蒜余货详情中一个规格的一行
    /// </summary>
    public class OverstockNetGarlicDetailInfoVM : OverstockRawGarlicDetailInfoVM
    {
    }
}
