/*
 * 原皮收购单列表的一行（"全部"行时 OrderItemId 为 -100）。
 */
using Syteria.Skin.Presentation;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 原皮收购单列表行
    /// </summary>
    public class PurchaseRawGarlicInfoVM : NotifyPropertyChanged
    {
        /// <summary>
        /// All members are plain auto-properties, so changing them after binding raises no notice.
        /// </summary>
        public long OrderId { get; set; }

        public long OrderItemId { get; set; }

        public long SpecificationId { get; set; }

        public string SpecificationName { get; set; }

        public string FarmerName { get; set; }

        public long FarmTypeId { get; set; }

        public string FarmTypeName { get; set; }

        public string PurchaseTime { get; set; }

        public string OrderNumber { get; set; }

        /// <summary>
        /// TonNumber is stored beside Volume as its own value. Nothing in this row derives one from
        /// the other, and neither is recomputed from UnitPrice or Money.
        /// </summary>
        public double TonNumber { get; set; }

        public string ShipperName { get; set; }

        public double UnitPrice { get; set; }

        public double Volume { get; set; }

        public double Money { get; set; }

        public string AddTime { get; set; }
    }
}
