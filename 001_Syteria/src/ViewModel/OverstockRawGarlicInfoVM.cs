/*
 * 余货列表的一行：收购、出售与余货的重量、金额、均价（原皮与净蒜同形）。
 */
using Syteria.Skin.Presentation;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 原皮余货列表行
    /// </summary>
    public class OverstockRawGarlicInfoVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Every member is a plain auto-property. Even though the class derives from
        /// NotifyPropertyChanged, changing a value after binding raises no notice.
        /// </summary>
        public long Id { get; set; }

        public long ShipperId { get; set; }

        public string ShipperName { get; set; }

        public long SpecificationId { get; set; }

        public string SpecificationName { get; set; }

        public long FarmTypeId { get; set; }

        public string FarmTypeName { get; set; }

        public string AddTime { get; set; }

        public string LastUpdateTime { get; set; }

        /// <summary>
        /// Unlike the detail row, this list row has no OverMoney. The leftover part carries only
        /// tunnage, volume and average price, and none of these numbers is computed here.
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
    }

    /// <summary>
    /// 净蒜余货列表行
    /// </summary>
    public class OverstockNetGarlicInfoVM : OverstockRawGarlicInfoVM
    {
    }
}
