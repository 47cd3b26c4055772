/*
 * Caches routes in one trie per HTTP method, created on first use. Paths are split on '/' with
 * empty pieces dropped, so "/api/user/" and "api/user" follow the same nodes. BuildTrieCache
 * inserts under the method's root; GetMatch splits the same way and tries the root's children in
 * turn, returning the first complete match.
 */
using Syteria.Framework.Remote.Net;
using System;
using System.Collections.Generic;

namespace Syteria.Framework.Remote.Routing
{
    /// <summary>
    /// 使用字典树的缓存实现
    /// </summary>
    internal class DefaultRouteResolverTrieCache : IRouteResolverTrieCache
    {
        private readonly IDictionary<HttpMethod, TrieNode> routeTries = new Dictionary<HttpMethod, TrieNode>();
        private readonly ITrieNodeFactory nodeFactory = new TrieNodeFactory();

        /// <summary>
        /// Shared by insert and lookup so both split paths identically.
        /// </summary>
        private static char[] splitSeparators = new char[] { '/' };

        /// <summary>
        /// 构建缓存
        /// </summary>
        /// <param name="routeDefinition"></param>
        public void BuildTrieCache(RouteDefinition routeDefinition)
        {
            var method = routeDefinition.Method;
            var path = routeDefinition.Path;
            TrieNode root;
            // First route for a method creates that method's root node, whose segment is null.
            if (!routeTries.TryGetValue(method, out root))
            {
                root = nodeFactory.GetNodeForSegment(null, null);
                routeTries.Add(method, root);
            }
            // Adding a path that already holds data under the same method throws from
            // TrieNode.Add.
            root.Add(path.Split(splitSeparators, StringSplitOptions.RemoveEmptyEntries), routeDefinition);
        }

        /// <summary>
        /// 进行分割
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public IEnumerable<string> Extract(string path)
        {
            // Splits character by character, yielding each non-empty run between slashes; "/a/bc"
            // yields "a" then "bc".
            string currentSegment = string.Empty;

            for (var index = 0; index < path.Length; index++)
            {
                var token = path[index];
                if (!token.Equals('/'))
                {
                    currentSegment += token;
                }
                if ((token.Equals('/') || index == path.Length - 1) && currentSegment.Length > 0)
                {
                    yield return currentSegment;
                    currentSegment = string.Empty;
                }
            }
        }

        /// <summary>
        /// 进行匹配
        /// </summary>
        /// <param name="method"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public MatchResult GetMatch(HttpMethod method, string path)
        {
            // A method with no registered routes cannot match anything.
            if (!routeTries.ContainsKey(method))
            {
                return MatchResult.NoMatch;
            }
            var root = routeTries[method];
            // Segment comparison is case-insensitive; the first child whose subtree matches wins.
            foreach (var child in root.Children.Values)
            {
                var match = child.GetMatch(path.Split(splitSeparators, StringSplitOptions.RemoveEmptyEntries));
                if (match.Match)
                {
                    return match;
                }
            }
            return MatchResult.NoMatch;
        }
    }
}
