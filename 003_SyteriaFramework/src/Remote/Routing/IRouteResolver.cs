/*
 * Contract that turns a call's routing context into its route definition.
 */
namespace Syteria.Framework.Remote.Routing
{
    /// <summary>
    /// 路由解析
    /// </summary>
    internal interface IRouteResolver
    {
        RouteDefinition Resolve(RoutingContext context);
    }
}
