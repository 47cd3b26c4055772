namespace Syteria.Biz.Entity.Remote
{
    public class ModifyNetGarlicPurchaseOrderItemRM
    {
        /// <summary>
        /// 蒜票购买单子单编号，非new时必填
        /// </summary>
        public long? Id { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public long? Amount { get; set; }

        /// <summary>
        /// 单笔体积
        /// </summary>
        public double? SingleVolume { get; set; }

        /// <summary>
        /// 规格id,
        /// </summary>
        public long? SpecificationId { get; set; }

        /// <summary>
        /// 规格名,
        /// </summary>
        public string SpecificationName { get; set; }

        /// <summary>
        /// 剩余量,
        /// </summary>
        public double? RemnantVolume { get; set; }

        /// <summary>
        /// 收购单价,
        /// </summary>
        public double? UnitPrice { get; set; }
    }
}
