namespace Syteria.Biz.Entity.Remote
{
    public class OpenSaasOrderRM
    {
        /// <summary>
        ///     saas订单Id
        /// </summary>
        public long? SaasOrderId { get; set; }

        /// <summary>
        ///     saas订单编码
        /// </summary>
        public string SaasOrderNumber { get; set; }
        
        /// <summary>
        ///     saas支付地址
        /// </summary>
        public string SaasPayUrl { get; set; }
    }
}
