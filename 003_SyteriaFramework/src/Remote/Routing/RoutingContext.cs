/*
 * Carries the invoked method and its call arguments into route resolution.
 */
using System.Reflection;

namespace Syteria.Framework.Remote.Routing
{
    /// <summary>
    /// 路由上下文
    /// </summary>
    public class RoutingContext
    {
        public object[] Arguments { get; set; }
        public MethodInfo MethodInfo { get; set; }
    }
}
