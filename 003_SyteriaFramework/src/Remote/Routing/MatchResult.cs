namespace Syteria.Framework.Remote.Routing
{
    /// <summary>
    /// 匹配结果
    /// </summary>
    internal class MatchResult
    {
        public static readonly MatchResult NoMatch = new MatchResult(false);

        /// <summary>
        /// 是否要匹配
        /// </summary>
        public bool Match { get; set; }

        /// <summary>
        /// 节点数据
        /// </summary>
        public NodeData NodeData { get; set; }

        /// <summary>
        /// 匹配结果
        /// </summary>
        /// <param name="match"></param>
        /// <param name="nodeData"></param>
        public MatchResult(bool match, NodeData nodeData)
        {
            this.Match = match;
            this.NodeData = nodeData;
        }

        /// <summary>
        /// 匹配结果
        /// </summary>
        /// <param name="match"></param>
        public MatchResult(bool match)
        {
            this.Match = match;
        }

    }
}
