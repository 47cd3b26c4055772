namespace Syteria.Biz.Entity.Remote
{
    public class NetGarlicSaleOrderItemRM
    {
        /// <summary>
        ///     Id
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        ///     金额
        /// </summary>
        public double? Price { get; set; }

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
        ///     总计体积
        /// </summary>
        public double? Volume { get; set; }

        /// <summary>
        ///     剩余体积
        /// </summary>
        public double? RemnantVolume { get; set; }

        /// <summary>
        ///     单价
        /// </summary>
        public double? UnitPrice { get; set; }
    }
}
