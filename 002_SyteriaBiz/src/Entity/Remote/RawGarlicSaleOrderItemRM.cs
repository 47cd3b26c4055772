namespace Syteria.Biz.Entity.Remote
{
    public class RawGarlicSaleOrderItemRM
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
        ///     毛重体积
        /// </summary>
        public double? RoughVolume { get; set; }

        /// <summary>
        ///     皮重体积
        /// </summary>
        public double? TareVolume { get; set; }

        /// <summary>
        ///     规格Id
        /// </summary>
        public long? SpecificationId { get; set; }

        /// <summary>
        ///     规格名称
        /// </summary>
        public string SpecificationName { get; set; }

        /// <summary>
        ///     吨位
        /// </summary>
        public double? TonNumber { get; set; }

        /// <summary>
        ///     计价体积
        /// </summary>
        public double? NetVolume { get; set; }

        /// <summary>
        ///     单价
        /// </summary>
        public double? UnitPrice { get; set; }

        /// <summary>
        ///     磅底
        /// </summary>
        public double? PoundBottom { get; set; }
    }
}
