namespace Syteria.Biz.Entity.Remote
{
    public class CreateRawGarlicSaleOrderItemRM
    {
        /// <summary>
        /// 毛重,
        /// </summary>
        public double? RoughVolume { get; set; }

        /// <summary>
        /// 皮重,
        /// </summary>
        public double? TareVolume { get; set; }

        /// <summary>
        /// 规格id,
        /// </summary>
        public long? SpecificationId { get; set; }

        /// <summary>
        /// 规格名,
        /// </summary>
        public string SpecificationName { get; set; }

        /// <summary>
        /// 净重,
        /// </summary>
        public double? NetVolume { get; set; }

        /// <summary>
        /// 收购单价,
        /// </summary>
        public double? UnitPrice { get; set; }

        /// <summary>
        /// 磅底
        /// </summary>
        public double? PoundBottom { get; set; }
    }
}
