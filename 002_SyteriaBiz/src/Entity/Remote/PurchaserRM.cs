namespace Syteria.Biz.Entity.Remote
{
    public class PurchaserRM
    {
        /// <summary>
        ///     Id
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        ///     用户账号
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        ///     用户密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        ///     昵称
        /// </summary>
        public string Nickname { get; set; }

        /// <summary>
        ///     公司照片，存储的是GUID
        /// </summary>
        public string CompanyPhoto { get; set; }

        /// <summary>
        ///     公司所在省市
        /// </summary>
        public string CompanyAddress { get; set; }

        /// <summary>
        ///     公司详细地址，如XX街道
        /// </summary>
        public string CompanyDetailAddress { get; set; }

        /// <summary>
        ///     公司电话，热线
        /// </summary>
        public string CompanyPhone { get; set; }

        /// <summary>
        ///     联系人
        /// </summary>
        public string Contact { get; set; }

        /// <summary>
        ///     会员生效开始日期
        /// </summary>
        public string EffectiveStartTime;

        /// <summary>
        ///     会员生效结束日期
        /// </summary>
        public string EffectiveEndTime;

        /// <summary>
        ///     最近一次登录时间
        /// </summary>
        public string LastLoginTime { get; set; }

        /// <summary>
        ///     注册时间
        /// </summary>
        public string RegisterTime { get; set; }

        /// <summary>
        ///     是否启用
        /// </summary>
        public bool? Enabled { get; set; }

        /// <summary>
        ///     是否逻辑删除
        /// </summary>
        public bool? IsDeleted { get; set; }

        /// <summary>
        ///     加入时间
        /// </summary>
        public string AddTime { get; set; }

        public int? MemberType;
    }
}
