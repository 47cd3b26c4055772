/*
 * One node of a path trie, keyed by a single segment, with children held in a case-insensitive
 * dictionary. Add starts at index -1 on the root and creates missing children through the factory.
 * It stores the route's data on the node for the last segment, throwing if that node already has
 * data. GetMatch compares this node's segment with the current one and recurses depth-first into
 * the children. It succeeds only when the final segment lands on a node that holds data.
 */
using Syteria.Framework.Remote.Net;
using System;
using System.Collections.Generic;

namespace Syteria.Framework.Remote.Routing
{
    /// <summary>
    /// 字典树
    /// </summary>
    internal class TrieNode
    {
        /// <summary>
        /// Used by Add to create child nodes; the parameterless constructor leaves it unset.
        /// </summary>
        private readonly ITrieNodeFactory nodeFactory;

        /// <summary>
        /// 进行匹配的URL分段路径
        /// </summary>
        public string RouteDefinitionSegment { get; set; }

        /// <summary>
        /// 子节点
        /// </summary>
        public IDictionary<string, TrieNode> Children { get; protected set; }

        /// <summary>
        /// 节点数据
        /// </summary>
        public NodeData NodeData { get; protected set; }

        /// <summary>
        /// 父节点
        /// </summary>
        public TrieNode Parent { get; protected set; }

        /// <summary>
        /// 缺省构造
        /// </summary>
        public TrieNode()
        {
            // Case-insensitive keys make "API" and "api" the same child.
            Children = new Dictionary<string, TrieNode>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 实例化TrieNode类
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="segment"></param>
        /// <param name="nodeFactory"></param>
        public TrieNode(TrieNode parent, string segment, ITrieNodeFactory nodeFactory)
        {
            this.nodeFactory = nodeFactory;
            Parent = parent;
            RouteDefinitionSegment = segment;
            Children = new Dictionary<string, TrieNode>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 获取匹配
        /// </summary>
        /// <param name="segments"></param>
        /// <returns></returns>
        public MatchResult GetMatch(string[] segments)
        {
            // Called on first-level children, so index 0 is compared with this node's own segment.
            return GetMatch(segments, 0);
        }

        private MatchResult GetMatch(string[] segments, int currentIndex)
        {
            // A differing segment prunes this whole subtree.
            if (!string.Equals(RouteDefinitionSegment, segments[currentIndex], StringComparison.OrdinalIgnoreCase))
            {
                return MatchResult.NoMatch;
            }
            currentIndex = currentIndex + 1;
            // Running out of segments here means the path ends at this node; e.g. stored
            // "api/user/get" queried as "api/user" stops at "user", which has no data, so no
            // match.
            if (currentIndex == segments.Length)
            {
                if (this.NodeData == null)
                {
                    return MatchResult.NoMatch;
                }
                return new MatchResult(true)
                {
                    NodeData = this.NodeData,
                };
            }
            return GetMatchingChildren(segments, currentIndex);
        }

        private MatchResult GetMatchingChildren(string[] segments, int currentIndex)
        {
            // Children are tried in dictionary enumeration order; the first successful match is
            // returned.
            foreach (var child in Children.Values)
            {
                var match = child.GetMatch(segments, currentIndex);
                if (match.Match) return match;
            }
            return MatchResult.NoMatch;
        }

        /// <summary>
        /// 添加匹配缓存
        /// </summary>
        /// <param name="segments"></param>
        /// <param name="routeDefinition"></param>
        public void Add(string[] segments, RouteDefinition routeDefinition)
        {
            // Starts at -1 because the root has no segment of its own; the first step moves to
            // index 0 and descends into the child for segments[0].
            Add(segments, -1, routeDefinition);
        }

        public virtual void Add(string[] segments, int currentIndex, RouteDefinition routeDefinition)
        {
            // Reaching the last index stores the data here; e.g. ["api","get"]: root at -1, "api"
            // at 0, "get" at 1, and 1 >= 1 stores.
            if (currentIndex >= segments.Length - 1)
            {
                if (this.NodeData != null)
                {
                    throw new InvalidOperationException("请求路径" + this.NodeData.Path + "已经存在过了");
                }
                this.NodeData = new NodeData();
                this.NodeData.Method = routeDefinition.Method;
                this.NodeData.MethodInfo = routeDefinition.MethodInfo;
                this.NodeData.Path = routeDefinition.Path;
                // Assigns the route definition's headers dictionary itself, so the node and that
                // definition refer to the same dictionary.
                this.NodeData.Headers = routeDefinition.Headers;
            }
            else
            {
                currentIndex = currentIndex + 1;
                TrieNode child;
                // Reuses an existing child for this segment, so routes with a shared prefix share
                // nodes.
                if (!Children.TryGetValue(segments[currentIndex], out child))
                {
                    child = nodeFactory.GetNodeForSegment(this, segments[currentIndex]);
                    Children.Add(segments[currentIndex], child);
                }
                child.Add(segments, currentIndex, routeDefinition);
            }
        }
    }
}
