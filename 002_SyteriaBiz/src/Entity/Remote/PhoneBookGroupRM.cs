namespace Syteria.Biz.Entity.Remote
{
    public class PhoneBookGroupRM
    {
        /// <summary>
        ///     Id
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        ///     分组名称
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        ///     加入时间
        /// </summary>
        public string AddTime { get; set; }
    }
}
