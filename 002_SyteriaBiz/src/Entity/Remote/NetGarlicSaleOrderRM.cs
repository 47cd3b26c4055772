using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class NetGarlicSaleOrderRM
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
        ///     蒜薹订单编号
        /// </summary>
        public string OrderNumber { get; set; }

        /// <summary>
        ///     订单状态，0未审核1已审核2已失效
        /// </summary>
        public int? Status { get; set; }

        /// <summary>
        ///     蒜薹总体积
        /// </summary>
        public double? TotalVolume { get; set; }

        /// <summary>
        ///     蔬菜总金额
        /// </summary>
        public double? TotalPrice { get; set; }

        /// <summary>
        ///     买家姓名
        /// </summary>
        public string BuyerName { get; set; }

        /// <summary>
        ///     买家电话
        /// </summary>
        public string BuyerPhone { get; set; }

        /// <summary>
        ///     农户类型Id
        /// </summary>
        public long? FarmTypeId { get; set; }

        /// <summary>
        ///     农户类型名称
        /// </summary>
        public string FarmTypeName { get; set; }

        /// <summary>
        ///     采购商ID
        /// </summary>
        public long? PurchaserId { get; set; }

        /// <summary>
        ///     蒜薹订单来源，0 系统交易
        /// </summary>
        public int? Source { get; set; }

        /// <summary>
        ///     交易时间
        /// </summary>
        public string OrderTime { get; set; }

        /// <summary>
        ///     游客序列号，当允许游客支出时，采购商无需登录，提交当前序列号即可
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        ///     添加时间
        /// </summary>
        public string AddTime { get; set; }

        public List<NetGarlicSaleOrderItemRM> NetGarlicSaleOrderItemList { get; set; }
    }
}
