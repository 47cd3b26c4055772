namespace Syteria.Biz.Entity.Remote
{
    public class NetGarlicPurchaserOrderListInfoRM
    {
        /// <summary>
        ///     订单Id
        /// </summary>
        public long? OrderId { get; set; }

        /// <summary>
        ///     产品明细Id
        /// </summary>
        public long? OrderItemId { get; set; }

        /// <summary>
        ///     客户姓名
        /// </summary>
        public string ShipperName { get; set; }

        /// <summary>
        ///     订单编码
        /// </summary>
        public string OrderNumber { get; set; }

        /// <summary>
        ///     农户名字
        /// </summary>
        public string FarmName { get; set; }

        /// <summary>
        ///     交易时间
        /// </summary>
        public string OrderTime { get; set; }

        /// <summary>
        ///     农户类型Id
        /// </summary>
        public long? FarmTypeId { get; set; }

        /// <summary>
        ///     农户类型名称
        /// </summary>
        public string FarmTypeName { get; set; }

        /// <summary>
        ///     规格Id
        /// </summary>
        public long? SpecificationId { get; set; }

        /// <summary>
        ///     规格名称
        /// </summary>
        public string SpecificationName { get; set; }

        /// <summary>
        ///     单件体积
        /// </summary>
        public double? SingleVolume { get; set; }

        /// <summary>
        ///     单价
        /// </summary>
        public double? UnitPrice { get; set; }

        /// <summary>
        ///     统计总体积
        /// </summary>
        public double? Volume { get; set; }

        /// <summary>
        ///     统计总金额
        /// </summary>
        public double? Price { get; set; }
    }
}
