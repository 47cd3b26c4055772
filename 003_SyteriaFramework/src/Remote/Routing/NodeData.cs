using Syteria.Framework.Remote.Net;
using System.Collections.Generic;
using System.Reflection;

namespace Syteria.Framework.Remote.Routing
{
    /// <summary>
    /// 节点
    /// </summary>
    internal class NodeData
    {
        /// <summary>
        /// 请求方法
        /// </summary>
        public HttpMethod Method { get; set; }

        /// <summary>
        /// 方法路径
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 请求头信息
        /// </summary>
        public Dictionary<string, string> Headers { get; set; }

        /// <summary>
        /// 方法信息
        /// </summary>
        public MethodInfo MethodInfo { get; set; }
    }
}
