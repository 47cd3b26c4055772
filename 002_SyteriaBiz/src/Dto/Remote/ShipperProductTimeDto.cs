
namespace Syteria.Biz.Dto.Remote
{
    public class ShipperProductTimeDto : BaseDto
    {
        /// <summary>
        ///唯一标识Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 货主Id
        /// </summary>
        public long ShipperId { get; set; }

        /// <summary>
        /// 货主名称
        /// </summary>
        public string ShipperName { get; set; }

        /// <summary>
        /// 规格Id
        /// </summary>
        public long SpecificationId { get; set; }

        /// <summary>
        /// 规格名称
        /// </summary>
        public string SpecificationName { get; set; }

        /// <summary>
        /// 剩余体积
        /// </summary>
        public double RemainVolume { get; set; }

        /// <summary>
        /// 剩余体积吨数
        /// </summary>
        public double RemainTunnage { get; set; }

        /// <summary>
        /// 剩余平均单价
        /// </summary>
        public double RemainAvgPrice { get; set; }

        /// <summary>
        /// 剩余总价格
        /// </summary>
        public double RemainTotalPrice { get; set; }
    }
}
