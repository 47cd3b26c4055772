using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class ModifyNetGarlicPurchaseOrderRM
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
        ///     游客序列号，当允许游客采购时，采购商无需登录，提交当前序列号即可
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        ///     蒜薹订单明细
        /// </summary>
        public List<ModifyNetGarlicPurchaseOrderItemRM> NetGarlicPurchaseOrderItemList { get; set; }

        public ModifyNetGarlicPurchaseOrderRM()
        {
            NetGarlicPurchaseOrderItemList = new List<ModifyNetGarlicPurchaseOrderItemRM>();
        }
    }

    public class ModifyNetGarlicSaleOrderItemRM
    {
        /// <summary>
        ///     明细Id
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        ///     数量
        /// </summary>
        public long? Amount { get; set; }

        /// <summary>
        ///     单件体积
        /// </summary>
        public double? SingleVolume { get; set; }

        /// <summary>
        ///     规格Id
        /// </summary>
        public long? SpecificationId { get; set; }

        /// <summary>
        ///     规格名称
        /// </summary>
        public string SpecificationName { get; set; }

        /// <summary>
        ///     剩余体积
        /// </summary>
        public double? RemnantVolume { get; set; }

        /// <summary>
        ///     单价
        /// </summary>
        public double? UnitPrice { get; set; }
    }

    public class ModifyNetGarlicSaleOrderRM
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
        ///     买家电话
        /// </summary>
        public string BuyerPhone { get; set; }

        /// <summary>
        ///     买家姓名
        /// </summary>
        public string BuyerName { get; set; }

        /// <summary>
        ///     农户类型Id
        /// </summary>
        public long? FarmTypeId { get; set; }

        /// <summary>
        ///     农户类型名称
        /// </summary>
        public string FarmTypeName { get; set; }

        /// <summary>
        ///     游客序列号，当允许游客支出时，采购商无需登录，提交当前序列号即可
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        ///     蒜薹订单明细
        /// </summary>
        public List<ModifyNetGarlicSaleOrderItemRM> NetGarlicSaleOrderItemList { get; set; }

        public ModifyNetGarlicSaleOrderRM()
        {
            NetGarlicSaleOrderItemList = new List<ModifyNetGarlicSaleOrderItemRM>();
        }
    }
}
