/*
 * 净蒜出售开票：表头（出售方、买货方）、各规格的明细行与一行总计；明细行的算法同净蒜收购开票。
 */
using Syteria.Skin.Presentation;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 净蒜出售开票
    /// </summary>
    internal class SaleNetGarlicOrderVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Unlike the raw-garlic purchase form, shipperId and farmTypeId are plain longs that
        /// default to 0. This class is not a RequiredFieldsVM, so it raises no required-field
        /// messages.
        /// </summary>
        private long shipperId;
        private string buyerPhone;
        private string buyerName;
        private long farmTypeId;
        private string companyName;
        private string serialNumber;
        private DateTime orderTime = DateTime.Now;

        public SaleNetGarlicOrderVM()
        {
            // The total row comes from the parameterless constructor, so it has no callback and
            // its Calculate returns at once. IsRefreshSum is set false as well, so the row can
            // never call back into RefreshSum.
            SumItemVmList.Add(new SaleNetGarlicOrderItemVM() { SpecificationName = "总计", IsRefreshSum = false });
        }

        /// <summary>
        /// Id and AccountType are plain auto-properties with no change notice.
        /// </summary>
        public long Id { get; set; }

        public string AccountType { get; set; }

        public long ShipperId { get { return shipperId; } set { if (shipperId != value) { shipperId = value; OnPropertyChanged("ShipperId"); } } }

        public string BuyerPhone { get { return buyerPhone; } set { if (buyerPhone != value) { buyerPhone = value; OnPropertyChanged("BuyerPhone"); } } }

        public string BuyerName { get { return buyerName; } set { if (buyerName != value) { buyerName = value; OnPropertyChanged("BuyerName"); } } }

        public long FarmTypeId { get { return farmTypeId; } set { if (farmTypeId != value) { farmTypeId = value; OnPropertyChanged("FarmTypeId"); } } }

        public string CompanyName { get { return companyName; } set { if (companyName != value) { companyName = value; OnPropertyChanged("CompanyName"); } } }

        public string SerialNumber { get { return serialNumber; } set { if (serialNumber != value) { serialNumber = value; OnPropertyChanged("SerialNumber"); } } }

        public DateTime OrderTime { get { return orderTime; } set { if (orderTime != value) { orderTime = value; OnPropertyChanged("OrderTime"); } } }

        public ObservableCollection<FarmTypeVM> FarmTypeVMList { get; } = new ObservableCollection<FarmTypeVM>();

        public ObservableCollection<ShipperVM> ShipperVMList { get; } = new ObservableCollection<ShipperVM>();

        /// <summary>
        /// Rows built with this order call RefreshSum after they recalculate. Nothing watches this
        /// collection, so adding or removing a row does not refresh the totals by itself.
        /// </summary>
        public ObservableCollection<SaleNetGarlicOrderItemVM> SaleNetGarlicOrderItemVmList { get; } = new ObservableCollection<SaleNetGarlicOrderItemVM>();

        /// <summary>
        /// 只有一行：总计
        /// </summary>
        public ObservableCollection<SaleNetGarlicOrderItemVM> SumItemVmList { get; } = new ObservableCollection<SaleNetGarlicOrderItemVM>();

        /// <summary>
        /// 按明细行重算总计行
        /// </summary>
        public void RefreshSum()
        {
            // This relies on the constructor having added the total row. If SumItemVmList is
            // empty, indexing throws.
            var sumRow = SumItemVmList[0];
            // Amount, Money, RemainVolume and TotalVolume are summed. UnitVolume is not summed, so
            // the total row keeps its own value for it.
            sumRow.Amount = SaleNetGarlicOrderItemVmList.Sum(vm => vm.Amount);
            sumRow.Money = SaleNetGarlicOrderItemVmList.Sum(vm => vm.Money);
            sumRow.RemainVolume = SaleNetGarlicOrderItemVmList.Sum(vm => vm.RemainVolume);
            sumRow.TotalVolume = SaleNetGarlicOrderItemVmList.Sum(vm => vm.TotalVolume);
            // The total unit price is a weighted average. For example, 258.2 jin for 1123.17 plus
            // 100 jin for 500 gives 1623.17 / 358.2 = 4.5315. A zero total weight gives 0.
            sumRow.UnitPrice = sumRow.TotalVolume != 0 ? Math.Round(sumRow.Money / sumRow.TotalVolume, 4, MidpointRounding.AwayFromZero) : 0;
        }
    }

    /// <summary>
    /// 净蒜出售开票的一行
    /// </summary>
    internal class SaleNetGarlicOrderItemVM : PurchaseNetGarlicOrderItemVM
    {
        public SaleNetGarlicOrderItemVM()
        {
        }

        /// <summary>
        /// This passes this order's RefreshSum to the protected base constructor, so a sale row
        /// recalculates with the purchase-row formula and refreshes this order's totals.
        /// </summary>
        public SaleNetGarlicOrderItemVM(SaleNetGarlicOrderVM orderVM) : base(orderVM.RefreshSum)
        {
        }
    }
}
