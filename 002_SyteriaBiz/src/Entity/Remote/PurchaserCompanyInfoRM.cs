namespace Syteria.Biz.Entity.Remote
{
    public class PurchaserCompanyInfoRM
    {
        /// <summary>
        ///     企业名称
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        ///     企业照片，这里存储的是文件的GUID
        /// </summary>
        public string CompanyPhoto { get; set; }

        /// <summary>
        ///     企业所在省市区
        /// </summary>
        public string CompanyAddress { get; set; }

        /// <summary>
        ///     企业所在详细地址，如街道等
        /// </summary>
        public string CompanyDetailAddress { get; set; }

        /// <summary>
        ///     企业热线电话
        /// </summary>
        public string CompanyPhone { get; set; }

        /// <summary>
        ///     企业的联系人
        /// </summary>
        public string CompanyContact { get; set; }
    }
}
