/*
 * 原皮收购开票：表头、各规格的明细行与一行总计。
 * 明细行改动毛重、皮重、磅底或单价时算出净重（斤）、吨数与金额，再让开票单刷新总计。
 */
using Syteria.Skin.Presentation;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 原皮收购开票
    /// </summary>
    internal class PurchaseRawGarlicOrderVM : RequiredFieldsVM
    {
        /// <summary>
        /// shipperId and farmTypeId are nullable, so "nothing chosen" is null rather than 0. That
        /// is what lets the FarmTypeId required check fire.
        /// </summary>
        private long? shipperId;
        private string shipperName;
        private string farmerPhone;
        private string farmerName;
        private long? farmTypeId;
        private string companyName;
        private string serialNumber;
        /// <summary>
        /// orderTime starts at the moment this form object is created.
        /// </summary>
        private DateTime orderTime = DateTime.Now;

        /// <summary>
        /// Only FarmTypeId is required. Convert.ToString of a null long? gives an empty string, so
        /// an unset type reports "类型不能为空".
        /// </summary>
        public PurchaseRawGarlicOrderVM() : base(new[] { "FarmTypeId" }, new[] { "类型" })
        {
            // The total row is built without a callback. When Sum assigns its values, its
            // Calculate returns early, so summing never feeds back into RefreshSum.
            SumOrderItemVMList.Add(new PurchaseRawGarlicOrderItemVM() { SpecificationName = "总计" });
        }

        /// <summary>
        /// Id and AccountType are plain auto-properties with no change notice.
        /// </summary>
        public long? Id { get; set; }

        public string AccountType { get; set; }

        public long? ShipperId { get { return shipperId; } set { if (shipperId != value) { shipperId = value; OnPropertyChanged("ShipperId"); } } }

        public string ShipperName { get { return shipperName; } set { if (shipperName != value) { shipperName = value; OnPropertyChanged("ShipperName"); } } }

        public string FarmerPhone { get { return farmerPhone; } set { if (farmerPhone != value) { farmerPhone = value; OnPropertyChanged("FarmerPhone"); } } }

        public string FarmerName { get { return farmerName; } set { if (farmerName != value) { farmerName = value; OnPropertyChanged("FarmerName"); } } }

        public long? FarmTypeId { get { return farmTypeId; } set { if (farmTypeId != value) { farmTypeId = value; OnPropertyChanged("FarmTypeId"); } } }

        public string CompanyName { get { return companyName; } set { if (companyName != value) { companyName = value; OnPropertyChanged("CompanyName"); } } }

        public string SerialNumber { get { return serialNumber; } set { if (serialNumber != value) { serialNumber = value; OnPropertyChanged("SerialNumber"); } } }

        public DateTime OrderTime { get { return orderTime; } set { if (orderTime != value) { orderTime = value; OnPropertyChanged("OrderTime"); } } }

        public ObservableCollection<FarmTypeVM> FarmTypeVMList { get; } = new ObservableCollection<FarmTypeVM>();

        public ObservableCollection<ShipperVM> ShipperVMList { get; } = new ObservableCollection<ShipperVM>();

        /// <summary>
        /// A row built with this order calls RefreshSum after it recalculates. Nothing here watches
        /// this collection, so adding or removing a row does not refresh the totals by itself.
        /// </summary>
        public ObservableCollection<PurchaseRawGarlicOrderItemVM> PurchaseRawGarlicOrderItemVmList { get; } = new ObservableCollection<PurchaseRawGarlicOrderItemVM>();

        /// <summary>
        /// 只有一行：总计
        /// </summary>
        public ObservableCollection<PurchaseRawGarlicOrderItemVM> SumOrderItemVMList { get; } = new ObservableCollection<PurchaseRawGarlicOrderItemVM>();

        /// <summary>
        /// 按明细行重算总计行
        /// </summary>
        public void RefreshSum()
        {
            // This relies on the constructor having added the total row at index 0. With that list
            // emptied, indexing throws.
            PurchaseRawGarlicOrderItemVM.Sum(SumOrderItemVMList[0], PurchaseRawGarlicOrderItemVmList);
        }
    }

    /// <summary>
    /// 原皮开票的一行（一个规格）
    /// </summary>
    internal class PurchaseRawGarlicOrderItemVM : NotifyPropertyChanged
    {
        private readonly Action refreshSum;
        private double unitPrice;
        private double roughVolume;
        private double tareVolume;
        private double poundBottom;
        private double netVolume;
        private double tonNumber;
        private double money;

        /// <summary>
        /// The parameterless constructor sets no callback, so Calculate never runs. The total row
        /// is built this way.
        /// </summary>
        public PurchaseRawGarlicOrderItemVM()
        {
        }

        /// <summary>
        /// This constructor passes the order's RefreshSum as the callback, so each recalculation of
        /// this row refreshes that order's total row.
        /// </summary>
        public PurchaseRawGarlicOrderItemVM(PurchaseRawGarlicOrderVM orderVM) : this(orderVM.RefreshSum)
        {
        }

        protected PurchaseRawGarlicOrderItemVM(Action refreshSum)
        {
            this.refreshSum = refreshSum;
        }

        /// <summary>
        /// 为 false 时改动不重算（载入已有订单时）
        /// </summary>
        public bool IsCalculate { get; set; } = true;

        public long Id { get; set; }

        public long SpecificationId { get; set; }

        public string SpecificationName { get; set; }

        /// <summary>
        /// The four inputs (UnitPrice, RoughVolume, TareVolume, PoundBottom) call Calculate after a
        /// real change. NetVolume, TonNumber and Money do not, so assigning them directly triggers
        /// nothing.
        /// </summary>
        public double UnitPrice { get { return unitPrice; } set { if (unitPrice != value) { unitPrice = value; OnPropertyChanged("UnitPrice"); Calculate(); } } }

        /// <summary>
        /// 毛重(kg)
        /// </summary>
        public double RoughVolume { get { return roughVolume; } set { if (roughVolume != value) { roughVolume = value; OnPropertyChanged("RoughVolume"); Calculate(); } } }

        /// <summary>
        /// 皮重(kg)
        /// </summary>
        public double TareVolume { get { return tareVolume; } set { if (tareVolume != value) { tareVolume = value; OnPropertyChanged("TareVolume"); Calculate(); } } }

        /// <summary>
        /// 磅底(%)
        /// </summary>
        public double PoundBottom { get { return poundBottom; } set { if (poundBottom != value) { poundBottom = value; OnPropertyChanged("PoundBottom"); Calculate(); } } }

        /// <summary>
        /// 净重(斤)
        /// </summary>
        public double NetVolume { get { return netVolume; } set { if (netVolume != value) { netVolume = value; OnPropertyChanged("NetVolume"); } } }

        public double TonNumber { get { return tonNumber; } set { if (tonNumber != value) { tonNumber = value; OnPropertyChanged("TonNumber"); } } }

        public double Money { get { return money; } set { if (money != value) { money = value; OnPropertyChanged("Money"); } } }

        /// <summary>
        /// 净重(斤) = (毛重 - 皮重)(kg) × (1 - 磅底%) × 2；吨数 = 净重 / 2000；金额 = 净重 × 单价
        /// </summary>
        private void Calculate()
        {
            if (!IsCalculate || refreshSum == null)
            {
                return;
            }
            // PoundBottom is a percent, and the net weight is doubled from kg to jin. For example,
            // rough 1000, tare 50 and pound bottom 2 give 950 × 98 / 100 × 2 = 1862.
            NetVolume = Math.Round((RoughVolume - TareVolume) * (100 - PoundBottom) / 100 * 2, 2, MidpointRounding.AwayFromZero);
            // Tons are kept to four places. For example, 1862 / 2000 = 0.931.
            TonNumber = Math.Round(NetVolume / 2000, 4, MidpointRounding.AwayFromZero);
            // Money uses the rounded NetVolume. For example, 1862 jin at a unit price of 2.5 gives
            // 4655.
            Money = Math.Round(NetVolume * UnitPrice, 2, MidpointRounding.AwayFromZero);
            // There is no IsRefreshSum switch here, so every row that has a callback refreshes the
            // totals after each recalculation.
            refreshSum();
        }

        /// <summary>
        /// 把明细行的合计写进总计行
        /// </summary>
        internal static void Sum(PurchaseRawGarlicOrderItemVM sumRow, System.Collections.Generic.IEnumerable<PurchaseRawGarlicOrderItemVM> items)
        {
            // Each sum goes through the total row's setters. Because that row has no callback, its
            // own formula never runs, so NetVolume, TonNumber and Money are plain column sums.
            // PoundBottom is not summed.
            sumRow.RoughVolume = items.Sum(vm => vm.RoughVolume);
            sumRow.TareVolume = items.Sum(vm => vm.TareVolume);
            sumRow.NetVolume = items.Sum(vm => vm.NetVolume);
            sumRow.TonNumber = items.Sum(vm => vm.TonNumber);
            sumRow.Money = items.Sum(vm => vm.Money);
            // The total unit price is a weighted average. For example, rows of 1000 jin for 2000
            // and 500 jin for 1500 give 3500 / 1500 = 2.3333. When the net weight is zero, the
            // price is 0 instead of a division by zero.
            sumRow.UnitPrice = sumRow.NetVolume != 0 ? Math.Round(sumRow.Money / sumRow.NetVolume, 4, MidpointRounding.AwayFromZero) : 0;
        }
    }
}
