/*
 * Describes one resolved remote call: HTTP method, path, host, target method, content type,
 * headers and parameters, with the return type read from the target method.
 */
using Syteria.Framework.Remote.Net;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Syteria.Framework.Remote.Routing
{
    /// <summary>
    /// 路由描述定义
    /// </summary>
    internal class RouteDefinition
    {
        /// <summary>
        /// 请求参数
        /// </summary>
        public List<ParamDataDefinition> Parameters { get; set; }

        /// <summary>
        /// 返回结果类型
        /// </summary>
        public Type ReturnType => MethodInfo.ReturnType;

        /// <summary>
        /// 请求方法：GET,POST,PUT,DELETE
        /// </summary>
        public HttpMethod Method { get; set; }

        /// <summary>
        /// 请求的地址路径
        /// eg：limp/xxx/ooo
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 请求主机名
        /// </summary>
        public string HostName { get; set; }

        /// <summary>
        /// 请求执行的方法详细
        /// </summary>
        public MethodInfo MethodInfo { get; set; }

        /// <summary>
        /// 请求的内容类型
        /// </summary>
        public string HttpContentType { get; set; }

        /// <summary>
        /// 请求头
        /// </summary>
        public Dictionary<string, string> Headers { get; set; }

        /// <summary>
        /// Sets identity fields; content type, headers and parameters get defaults that the
        /// resolver may overwrite.
        /// </summary>
        public RouteDefinition(MethodInfo methodInfo, string hostName, HttpMethod method, string path)
        {
            this.MethodInfo = methodInfo;
            this.Method = method;
            this.Path = path;
            this.HostName = hostName;
            // Form-urlencoded is kept unless an attribute supplies a non-blank content type.
            this.HttpContentType = "application/x-www-form-urlencoded";
            // Headers and parameters start empty rather than null, so callers can add to them
            // directly.
            this.Headers = new Dictionary<string, string>();
            this.Parameters = new List<ParamDataDefinition>();
        }
    }
}
