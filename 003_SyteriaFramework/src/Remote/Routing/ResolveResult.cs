namespace Syteria.Framework.Remote.Routing
{
    /// <summary>
    /// 解析结果
    /// </summary>
    internal class ResolveResult
    {
        /// <summary>
        /// 路由描述
        /// </summary>
        public RouteDefinition RouteDescription { get; set; }
    }
}
