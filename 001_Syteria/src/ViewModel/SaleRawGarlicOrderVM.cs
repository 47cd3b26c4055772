/*
 * 原皮出售开票：表头（出售方、买货方）、各规格的明细行与一行总计；明细行的算法同原皮收购开票。
 */
using Syteria.Skin.Presentation;
using System;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 原皮出售开票
    /// </summary>
    internal class SaleRawGarlicOrderVM : RequiredFieldsVM
    {
        /// <summary>
        /// Backing fields for the properties below; each setter assigns and raises
        /// OnPropertyChanged only when the new value differs, so assigning the same value again
        /// sends nothing.
        /// </summary>
        private long? shipperId;
        private string buyerPhone;
        private string buyerName;
        private long? farmTypeId;
        private string companyName;
        private string serialNumber;
        /// <summary>
        /// Defaults to the time the view model is constructed, so a new ticket is dated now until
        /// OrderTime is set.
        /// </summary>
        private DateTime orderTime = DateTime.Now;

        /// <summary>
        /// The two arrays are given in matching order: BuyerName with 买货方, FarmTypeId with 类型.
        /// </summary>
        public SaleRawGarlicOrderVM() : base(new[] { "BuyerName", "FarmTypeId" }, new[] { "买货方", "类型" })
        {
            // The total row is added here and nowhere else in this class, so SumOrderItemVmList[0]
            // exists when RefreshSum runs; clearing that collection would make RefreshSum index
            // past its end.
            SumOrderItemVmList.Add(new SaleRawGarlicOrderItemVM() { SpecificationName = "总计" });
        }

        public long? Id { get; set; }

        public string AccountType { get; set; }

        public long? ShipperId { get { return shipperId; } set { if (shipperId != value) { shipperId = value; OnPropertyChanged("ShipperId"); } } }

        public string BuyerPhone { get { return buyerPhone; } set { if (buyerPhone != value) { buyerPhone = value; OnPropertyChanged("BuyerPhone"); } } }

        public string BuyerName { get { return buyerName; } set { if (buyerName != value) { buyerName = value; OnPropertyChanged("BuyerName"); } } }

        public long? FarmTypeId { get { return farmTypeId; } set { if (farmTypeId != value) { farmTypeId = value; OnPropertyChanged("FarmTypeId"); } } }

        public string CompanyName { get { return companyName; } set { if (companyName != value) { companyName = value; OnPropertyChanged("CompanyName"); } } }

        public string SerialNumber { get { return serialNumber; } set { if (serialNumber != value) { serialNumber = value; OnPropertyChanged("SerialNumber"); } } }

        public DateTime OrderTime { get { return orderTime; } set { if (orderTime != value) { orderTime = value; OnPropertyChanged("OrderTime"); } } }

        public ObservableCollection<FarmTypeVM> FarmTypeVMList { get; } = new ObservableCollection<FarmTypeVM>();

        public ObservableCollection<ShipperVM> ShipperVMList { get; } = new ObservableCollection<ShipperVM>();

        public ObservableCollection<ShipperVM> ShipperVMTimeList { get; } = new ObservableCollection<ShipperVM>();

        public ObservableCollection<SaleRawGarlicOrderItemVM> SaleRawGarlicOrderItemVmList { get; } = new ObservableCollection<SaleRawGarlicOrderItemVM>();

        /// <summary>
        /// 只有一行：总计
        /// </summary>
        public ObservableCollection<SaleRawGarlicOrderItemVM> SumOrderItemVmList { get; } = new ObservableCollection<SaleRawGarlicOrderItemVM>();

        /// <summary>
        /// 按明细行重算总计行
        /// </summary>
        public void RefreshSum()
        {
            // Hands the existing total row object, not a new one, together with the detail rows to
            // PurchaseRawGarlicOrderItemVM.Sum, so the collection keeps its single row.
            PurchaseRawGarlicOrderItemVM.Sum(SumOrderItemVmList[0], SaleRawGarlicOrderItemVmList);
        }
    }

    /// <summary>
    /// 原皮出售开票的一行（一个规格）
    /// </summary>
    internal class SaleRawGarlicOrderItemVM : PurchaseRawGarlicOrderItemVM
    {
        /// <summary>
        /// Used for the total row, which has no order to call back.
        /// </summary>
        public SaleRawGarlicOrderItemVM()
        {
        }

        /// <summary>
        /// Passes the order's RefreshSum to the base constructor as a delegate bound to that order,
        /// so the detail row keeps a reference to it.
        /// </summary>
        public SaleRawGarlicOrderItemVM(SaleRawGarlicOrderVM orderVM) : base(orderVM.RefreshSum)
        {
        }
    }
}
