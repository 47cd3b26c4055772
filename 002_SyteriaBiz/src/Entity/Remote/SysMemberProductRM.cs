namespace Syteria.Biz.Entity.Remote
{
    public class SysMemberProductRM
    {
        /// <summary>
        ///     会员产品Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        ///     会员产品名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     会员产品名称简称
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        ///     是否推荐
        /// </summary>
        public bool? Recommended { get; set; }

        /// <summary>
        ///     备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        ///     售价
        /// </summary>
        public decimal? SalePrice { get; set; }

        /// <summary>
        ///     节省金额
        /// </summary>
        public decimal? SavePrice { get; set; }

        public string AddTime { get; set; }

        public string LastUpdateTime { get; set; }
    }
}
