using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class ModifyRawGarlicPurchaseOrderRM
    {
        /// <summary>
        ///     Id
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        ///     委托客户Id
        /// </summary>
        public long? ShipperId { get; set; }

        /// <summary>
        ///     委托客户名称
        /// </summary>
        public string ShipperName { get; set; }

        /// <summary>
        ///     交易时间
        /// </summary>
        public string OrderTime { get; set; }

        /// <summary>
        ///     农户电话
        /// </summary>
        public string FarmerPhone { get; set; }

        /// <summary>
        ///     农户姓名
        /// </summary>
        public string FarmerName { get; set; }

        /// <summary>
        ///     农户类型Id
        /// </summary>
        public long? FarmTypeId { get; set; }

        /// <summary>
        ///     农户类型名称
        /// </summary>
        public string FarmTypeName { get; set; }

        /// <summary>
        ///     原蒜订单明细
        /// </summary>
        public List<ModifyRawGarlicPurchaseOrderItemRM> RawGarlicPurchaseOrderItemList { get; set; }

        public ModifyRawGarlicPurchaseOrderRM()
        {
            RawGarlicPurchaseOrderItemList = new List<ModifyRawGarlicPurchaseOrderItemRM>();
        }
    }
}
