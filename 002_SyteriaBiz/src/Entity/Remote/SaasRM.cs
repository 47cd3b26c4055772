namespace Syteria.Biz.Entity.Remote
{
    public class SaasRM
    {
        /// <summary>
        ///     Id
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        ///     SAAS平台名称，用于展示
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     saas平台标识，作为平台唯一标识，如web,app,tablet等
        /// </summary>
        public string SaasCode { get; set; }

        /// <summary>
        ///     Saas平台类型Id
        /// </summary>
        public long? SaasTypeId { get; set; }

        /// <summary>
        ///     saas平台配置，对应saas类型的值，如保证金，年费等，需要在业务层进行解析
        /// </summary>
        public string SaasConfigValue { get; set; }

        /// <summary>
        ///     saasMoney，冗余字段，用于计价
        /// </summary>
        public double? SaasMoney { get; set; }

        /// <summary>
        ///     生效时间
        /// </summary>
        public double? EffectiveTime { get; set; }

        /// <summary>
        ///     是否生效
        /// </summary>
        public bool? Enabled { get; set; }

        /// <summary>
        ///     添加时间
        /// </summary>
        public string AddTime { get; set; }
    }
}
