/*
 * Interface-level attribute holding the host name, route prefix and content type shared by the
 * methods of a remote API.
 */
using System;

namespace Syteria.Framework.Remote.Annotation
{
    /// <summary>
    /// 远程接口的类请求注解
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public class HttpMappingAttribute : Attribute
    {
        /// <summary>
        /// 请求的主机名，为空时使用配置文件中的默认主机
        /// </summary>
        public string HostName { get; set; }

        /// <summary>
        /// 类请求路径，eg：/api/Common
        /// </summary>
        public string RouteName { get; set; }

        /// <summary>
        /// 请求的内容类型
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// The single-argument form leaves HostName null, so the configured default host applies.
        /// </summary>
        public HttpMappingAttribute(string routeName) : this(null, routeName)
        {
        }

        /// <summary>
        /// ContentType is not set here and stays null unless it is given as a named argument.
        /// </summary>
        public HttpMappingAttribute(string hostName, string routeName)
        {
            HostName = hostName;
            RouteName = routeName;
        }
    }
}
