namespace Syteria.Biz.Entity.Remote
{
    public class RegionRM
    {
        /// <summary>
        ///     地区编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        ///     地区名称
        /// </summary>
        public string Name { get; set; }
    }
}
