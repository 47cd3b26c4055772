namespace Syteria.Biz.Entity.Remote
{
    public class NetGarlicSaleOrderListRootRM
    {
        /// <summary>
        ///     列表分页数据
        /// </summary>
        public ListPageRM<NetGarlicSaleOrderRM> ListPage { get; set; }

        /// <summary>
        ///     统计总体积
        /// </summary>
        public double? SumVolume { get; set; }

        /// <summary>
        ///     统计总吨数
        /// </summary>
        public double? SumTunnage { get; set; }

        /// <summary>
        ///     统计总金额
        /// </summary>
        public double? SumPrice { get; set; }

        /// <summary>
        ///     统计平均价格
        /// </summary>
        public double? SumAvgPrice { get; set; }

        /// <summary>
        ///     统计总订单数
        /// </summary>
        public int? SumOrderCount { get; set; }
    }
}
