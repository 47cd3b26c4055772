/*
 * Contract for a route cache: route definitions are added into a trie and later matched by HTTP
 * method and path.
 */
using Syteria.Framework.Remote.Net;

namespace Syteria.Framework.Remote.Routing
{
    /// <summary>
    /// 路由缓存
    /// </summary>
    internal interface IRouteResolverTrieCache
    {
        void BuildTrieCache(RouteDefinition routeDefinition);

        MatchResult GetMatch(HttpMethod method, string path);
    }
}
