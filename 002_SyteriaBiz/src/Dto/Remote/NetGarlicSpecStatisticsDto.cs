using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    public class NetGarlicSpecStatisticsDto : BaseDto
    {
        public long SpecificationId { get; set; }

        public string SpecificationName { get; set; }

        /// <summary>
        /// 总斤重
        /// </summary>
        public double TotalVolume { get; set; }

        /// <summary>
        /// 总吨位
        /// </summary>
        public double TotalValumeTunnage { get; set; }

        /// <summary>
        /// 总金额
        /// </summary>
        public double TotalPrice { get; set; }

        /// <summary>
        /// 平均价格
        /// </summary>
        public double AvgPrice { get; set; }

        /// <summary>
        /// 总捆数
        /// </summary>
        public long Amount { get; set; }

        /// <summary>
        /// 单据数
        /// </summary>
        public long OrderCount { get; set; }

        /// <summary>
        /// 剩余斤重
        /// </summary>
        public double RemainVolume { get; set; }
    }

    public class NetGarlicStatisticsDto : BaseDto
    {
        /// <summary>
        /// 蒜农式 进货规格统计
        /// </summary>
        public List<NetGarlicSpecStatisticsDto> PurchaserSpecStatisticsList { get; set; }

        /// <summary>
        /// 蒜农式 销售规格统计
        /// </summary>
        public List<NetGarlicSpecStatisticsDto> SaleSpecStatisticsList { get; set; }
    }
}
