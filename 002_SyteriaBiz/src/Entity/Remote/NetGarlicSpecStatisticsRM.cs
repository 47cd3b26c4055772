namespace Syteria.Biz.Entity.Remote
{
    public class NetGarlicSpecStatisticsRM
    {
        /// <summary>
        ///     规格Id
        /// </summary>
        public long? SpecificationId { get; set; }

        /// <summary>
        ///     规格名称
        /// </summary>
        public string SpecificationName { get; set; }

        /// <summary>
        ///     统计总体积
        /// </summary>
        public double? TotalVolume { get; set; }

        /// <summary>
        ///     统计总吨位
        /// </summary>
        public double? TotalValumeTunnage { get; set; }

        /// <summary>
        ///     统计总金额
        /// </summary>
        public double? TotalPrice { get; set; }

        /// <summary>
        ///     统计平均价格
        /// </summary>
        public double? AvgPrice { get; set; }

        /// <summary>
        ///     统计总数量
        /// </summary>
        public long? Amount { get; set; }

        /// <summary>
        ///     统计总订单数
        /// </summary>
        public long? OrderCount { get; set; }

        /// <summary>
        ///     统计总剩余体积
        /// </summary>
        public double? RemainVolume { get; set; }
    }
}
