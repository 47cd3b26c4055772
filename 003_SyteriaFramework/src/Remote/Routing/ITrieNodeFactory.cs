/*
 * Contract that supplies the trie node for one path segment under a given parent.
 */
namespace Syteria.Framework.Remote.Routing
{
    /// <summary>
    /// 节点工厂
    /// </summary>
    internal interface ITrieNodeFactory
    {
        TrieNode GetNodeForSegment(TrieNode parent, string segment);
    }
}
