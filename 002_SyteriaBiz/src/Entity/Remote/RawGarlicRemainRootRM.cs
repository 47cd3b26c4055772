namespace Syteria.Biz.Entity.Remote
{
    public class RawGarlicRemainRootRM
    {
        /// <summary>
        ///     余蒜统计列表
        /// </summary>
        public ListPageRM<ShipperProductRM> ListPage { get; set; }

        /// <summary>
        ///     统计剩余体积
        /// </summary>
        public double? SumRemainVolume { get; set; }

        /// <summary>
        ///     统计剩余吨
        /// </summary>
        public double? SumRemainTunnage { get; set; }

        /// <summary>
        ///     统计剩余平均价格
        /// </summary>
        public double? SumRemainAvgPrice { get; set; }
    }
}
