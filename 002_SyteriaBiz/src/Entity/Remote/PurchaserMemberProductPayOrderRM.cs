namespace Syteria.Biz.Entity.Remote
{
    public class PurchaserMemberProductPayOrderRM
    {
        /// <summary>
        ///     Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        ///     订单编号
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        ///     会员产品Id
        /// </summary>
        public string MemberProductId { get; set; }

        /// <summary>
        ///     会员产品名称
        /// </summary>
        public string MemberProductName { get; set; }

        /// <summary>
        ///     会员产品名称简称
        /// </summary>
        public string MemberProductShortName { get; set; }

        /// <summary>
        ///     销售金额
        /// </summary>
        public decimal? SalePrice { get; set; }

        /// <summary>
        ///     节省金额
        /// </summary>
        public decimal? SavePrice { get; set; }

        /// <summary>
        ///     支付渠道
        /// </summary>
        public string PayChannel { get; set; }

        /// <summary>
        ///     支付地址
        /// </summary>
        public string PayUrl { get; set; }
    }
}
