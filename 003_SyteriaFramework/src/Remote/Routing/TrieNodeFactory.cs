namespace Syteria.Framework.Remote.Routing
{
    /// <summary>
    /// 节点工厂
    /// </summary>
    internal class TrieNodeFactory : ITrieNodeFactory
    {
        /// <summary>
        /// 获取原始节点
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="segment"></param>
        /// <returns></returns>
        public TrieNode GetNodeForSegment(TrieNode parent, string segment)
        {
            if (parent == null)
            {
                return new TrieNode(null, null, this);
            }

            return new TrieNode(parent, segment, this);
        }
    }
}
