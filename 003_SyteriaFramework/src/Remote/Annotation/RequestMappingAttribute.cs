/*
 * Method attributes choosing the HTTP verb, route path and content type of a remote call. The
 * abstract base fixes the verb through its protected constructor, and the GET and POST subclasses
 * each pass one enum value.
 */
using Syteria.Framework.Remote.Net;
using System;

namespace Syteria.Framework.Remote.Annotation
{
    /// <summary>
    /// 远程方法的请求注解
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public abstract class RequestMappingAttribute : Attribute
    {
        /// <summary>
        /// http请求方法
        /// </summary>
        public HttpMethod HttpMethod { get; private set; }

        /// <summary>
        /// 方法请求路径
        /// </summary>
        public string RouteName { get; set; }

        /// <summary>
        /// 请求的内容类型
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// Protected, so only subclasses choose the verb. The private setter keeps HttpMethod fixed
        /// after construction, while RouteName and ContentType come from named arguments.
        /// </summary>
        protected RequestMappingAttribute(HttpMethod httpMethod)
        {
            HttpMethod = httpMethod;
        }
    }

    /// <summary>
    /// GET请求
    /// </summary>
    public class GetMappingAttribute : RequestMappingAttribute
    {
        public GetMappingAttribute() : base(HttpMethod.GET)
        {
        }
    }

    /// <summary>
    /// POST请求
    /// </summary>
    public class PostMappingAttribute : RequestMappingAttribute
    {
        public PostMappingAttribute() : base(HttpMethod.POST)
        {
        }
    }
}
