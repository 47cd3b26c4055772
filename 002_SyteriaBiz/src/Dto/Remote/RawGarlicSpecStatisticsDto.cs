using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    public class RawGarlicSpecStatisticsDto : BaseDto
    {
        /// <summary>
        /// 规格Id
        /// </summary>
        public long SpecificationId { get; set; }

        /// <summary>
        /// 规格名称
        /// </summary>
        public string SpecificationName { get; set; }

        /// <summary>
        /// 收购总体积
        /// </summary>
        public double TotalVolume { get; set; }

        public double TotalValumeTunnage { get; set; }

        /// <summary>
        /// 收购总价格
        /// </summary>
        public double TotalPrice { get; set; }

        /// <summary>
        /// 平均价格
        /// </summary>
        public double AvgPrice { get; set; }

        /// <summary>
        /// 收购统计条数量
        /// </summary>
        public long OrderCount { get; set; }
    }

    public class RawGarlicStatisticsDto : BaseDto
    {
        /// <summary>
        /// 收购商规格统计
        /// </summary>
        public List<RawGarlicSpecStatisticsDto> PurchaserSpecStatisticsList { get; set; }

        /// <summary>
        /// 供货商规格统计
        /// </summary>
        public List<RawGarlicSpecStatisticsDto> SaleSpecStatisticsList { get; set; }
    }
}
