namespace Syteria.Biz.Entity.Remote
{
    public class PhoneBookRM
    {
        /// <summary>
        ///     Id
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        ///     昵称备注名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     手机号
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        ///     用户分组ID
        /// </summary>
        public long? PhoneBookGroupId { get; set; }

        /// <summary>
        ///     分组名称
        /// </summary>
        public string PhoneBookGroupName { get; set; }

        /// <summary>
        ///     最后更新时间
        /// </summary>
        public string LastUpdateTime { get; set; }

        /// <summary>
        ///     加入时间
        /// </summary>
        public string AddTime { get; set; }
    }
}
