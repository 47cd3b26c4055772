/*
 * Builds the route description for a remote method from its attributes. It reads the single
 * request-mapping attribute on the method and requires exactly one HTTP-mapping attribute on the
 * declaring type. Their route names are joined into a path. The host comes from the class
 * attribute, then the XML configuration's default remote element, then an assembly-level
 * remote-mapping attribute. The route object is looked up in, or added to, a trie cache keyed by
 * HTTP method and path. Parameters and content type are then filled in on every call. Methods
 * without a request-mapping attribute resolve to null.
 */
using Syteria.Framework.Config;
using Syteria.Framework.Config.Elements;
using Syteria.Framework.Remote.Annotation;
using Syteria.Framework.Remote.Net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Syteria.Framework.Remote.Routing
{
    /// <summary>
    /// Resolves routes purely by reflection over attributes; the only state kept between calls is
    /// the trie cache below.
    /// </summary>
    internal class DefaultRouteResolver : IRouteResolver
    {
        /// <summary>
        /// Cache owned by this resolver instance and shared by every Resolve call on it, so routes
        /// registered by one call are found by later calls with the same method and path.
        /// </summary>
        private readonly DefaultRouteResolverTrieCache routeResolverTrieCache = new DefaultRouteResolverTrieCache();

        /// <summary>
        /// Only context.MethodInfo is read here; the call arguments in the context do not affect
        /// the route.
        /// </summary>
        public RouteDefinition Resolve(RoutingContext context)
        {
            var methodInfo = context.MethodInfo;

            // A null result means the method is not mapped as an HTTP call, so the class-level
            // attribute is never demanded for it.
            var requestMappingAttribute = parseRequestMappingAttribute(methodInfo);
            if (requestMappingAttribute != null)
            {
                // Throws when the declaring type has no HTTP-mapping attribute or more than one,
                // so past this line the class attribute is always present.
                var httpMappingAttribute = parseHttpMappingAttributes(methodInfo);

                HttpMethod httpMethod = requestMappingAttribute.HttpMethod; //http请求方法
                string classPath = ResolveClassPath(methodInfo, httpMappingAttribute);
                // Joins class and method routes, e.g. class "api/user" and method "get" give
                // "api/user/get"; a blank method route leaves "api/user".
                string methodPath = ResolveMethodPath(methodInfo, classPath, requestMappingAttribute);

                string hostName = httpMappingAttribute.HostName;
                // Host precedence: the class attribute's HostName, then the configured default
                // remote element, then the assembly attribute's RouteName.
                if (string.IsNullOrWhiteSpace(hostName))
                {
                    XmlSyteriaConfiguration xmlSyteriaConfiguration = SyteriaBootstrapper.XmlSyteriaConfiguration;
                    // When the configuration has a default remote element, its HostName is taken
                    // even if blank; the assembly attribute is read only when the configuration or
                    // its default element is null.
                    if (xmlSyteriaConfiguration != null && xmlSyteriaConfiguration.DefaultRemoteElement != null)
                    {
                        RemoteElement defaultRemoteElement = xmlSyteriaConfiguration.DefaultRemoteElement;
                        hostName = defaultRemoteElement.HostName;
                    }
                    else
                    {
                        // Read from the assembly that declares the method's type, not from the
                        // type itself; missing attribute or blank RouteName throws.
                        RemoteMappingAttribute remoteMappingAttribute = parseRemoteMappingAttribute(methodInfo);
                        if (remoteMappingAttribute == null || string.IsNullOrWhiteSpace(remoteMappingAttribute.RouteName))
                        {
                            throw new InvalidOperationException("没有指定请求的地址服务器");
                        }
                        hostName = remoteMappingAttribute.RouteName;
                    }
                }

                // On a cache hit the returned object gets the cached method info and path, but the
                // host name computed by this call.
                var routeDef = createRouteDescription(methodInfo, hostName, methodPath, httpMethod);

                //解析类其它参数
                routeDef.Parameters = ResolveUrlParameters(methodInfo);

                //解析请求头
                if (!string.IsNullOrWhiteSpace(requestMappingAttribute.ContentType))
                {
                    // The method-level content type wins over the class-level one; if both are
                    // blank the constructor's form-urlencoded default remains.
                    routeDef.HttpContentType = requestMappingAttribute.ContentType;
                }
                else if (!string.IsNullOrWhiteSpace(httpMappingAttribute.ContentType))
                {
                    routeDef.HttpContentType = httpMappingAttribute.ContentType;
                }
                return routeDef;
            }
            return null;
        }

        #region 对应特性属性解析
        /// <summary>
        /// 解析请求远程的地址特性
        /// </summary>
        /// <param name="methodInfo"></param>
        /// <returns></returns>
        private RemoteMappingAttribute parseRemoteMappingAttribute(MethodInfo methodInfo)
        {
            //先判断是否有远程的特性
            var remoteMappingAttribute = methodInfo.DeclaringType.Assembly.GetCustomAttribute<RemoteMappingAttribute>();
            return remoteMappingAttribute;
        }

        /// <summary>
        /// 解析请求相关特性
        /// </summary>
        /// <param name="methodInfo"></param>
        /// <returns></returns>
        private RequestMappingAttribute parseRequestMappingAttribute(MethodInfo methodInfo)
        {
            //获取请求相关的
            var requestAttributes = methodInfo.GetCustomAttributes<RequestMappingAttribute>().ToList();
            // More than one request-mapping attribute on a method is rejected rather than picking
            // one.
            if (requestAttributes.Count > 1)
            {
                throw new ArgumentOutOfRangeException("定义了多个的HTTP函数请求");
            }
            if (requestAttributes.Count == 1)
            {
                return requestAttributes[0];
            }
            return null;
        }

        /// <summary>
        /// 解析HTTP类特性
        /// </summary>
        /// <param name="methodInfo">方法</param>
        /// <returns></returns>
        private HttpMappingAttribute parseHttpMappingAttributes(MethodInfo methodInfo)
        {
            var httpAttributes = methodInfo.DeclaringType.GetCustomAttributes<HttpMappingAttribute>().ToList();
            if (httpAttributes == null || httpAttributes.Count == 0)
            {
                throw new InvalidOperationException($"{methodInfo.DeclaringType.Name}定义了HTTP的函数请求，却没有定义类上面的请求");
            }
            if (httpAttributes.Count != 1)
            {
                throw new ArgumentOutOfRangeException("定义了多个的HTTP类请求");
            }
            return httpAttributes[0];
        }
        #endregion

        #region 解析请求地址
        /// <summary>
        /// 解析类请求的路径
        /// </summary>
        /// <param name="methodInfo"></param>
        /// <param name="httpMappingAttribute"></param>
        /// <returns></returns>
        private string ResolveClassPath(MethodInfo methodInfo, HttpMappingAttribute httpMappingAttribute)
        {
            // The class path is the attribute's RouteName exactly as written, with no trimming or
            // normalisation.
            string classPath = httpMappingAttribute.RouteName;
            return classPath;
        }

        /// <summary>
        /// 解析方法相关路径
        /// </summary>
        /// <param name="methodInfo"></param>
        /// <param name="classPath"></param>
        /// <param name="requestMappingAttribute"></param>
        /// <returns></returns>
        private string ResolveMethodPath(MethodInfo methodInfo, string classPath, RequestMappingAttribute requestMappingAttribute)
        {
            // Whitespace-only route names count as absent, so such a method maps to the bare class
            // path.
            if (!string.IsNullOrWhiteSpace(requestMappingAttribute.RouteName))
            {
                return string.Join("/", classPath, requestMappingAttribute.RouteName);
            }
            return classPath;
        }
        #endregion

        #region 生成路由描述
        /// <summary>
        /// 创建路由描述
        /// </summary>
        /// <param name="methodInfo"></param>
        /// <param name="path"></param>
        /// <param name="hostName"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        private RouteDefinition createRouteDescription(MethodInfo methodInfo, string hostName, string path, HttpMethod method)
        {
            //先从缓存中进行查询
            var match = routeResolverTrieCache.GetMatch(method, path);
            // A hit means some earlier call registered this method and path; a miss falls through
            // and registers the route.
            if (match.Match)
            {
                var nodeData = match.NodeData;
                // Builds a fresh definition from the cached node data, so callers never share a
                // RouteDefinition instance through the cache.
                var routeDef = new RouteDefinition(nodeData.MethodInfo, hostName, nodeData.Method, nodeData.Path);
                return routeDef;
            }

            //使用字典树进行存储
            //添加描述
            var routeDescription = new RouteDefinition(methodInfo, hostName, method, path);
            //添加缓存
            routeResolverTrieCache.BuildTrieCache(routeDescription);
            // BuildTrieCache has already stored this route, so a later lookup with the same method
            // and path hits the cache.
            return routeDescription;
        }

        /// <summary>
        /// 解析请求参数
        /// </summary>
        /// <param name="methodInfo">请求方法</param>
        /// <returns></returns>
        private List<ParamDataDefinition> ResolveUrlParameters(MethodInfo methodInfo)
        {
            // Produces one entry per declared parameter, in declaration order, each keeping its
            // zero-based Position.
            var parameters = new List<ParamDataDefinition>();

            var arguments = methodInfo.GetParameters();
            if (arguments != null && arguments.Length > 0)
            {
                //解析当前方法参数
                foreach (var argument in arguments)
                {
                    //获取参数特性
                    var paramMappingAttribute = argument.GetCustomAttribute<ParamMappingAttribute>();

                    //如果有定义要提交的参数名称
                    var parameter = new ParamDataDefinition();
                    // An attribute with a non-blank ParamName renames the form field and alone
                    // decides whether the parameter is sent as a file.
                    if (paramMappingAttribute != null && !string.IsNullOrWhiteSpace(paramMappingAttribute.ParamName))
                    {
                        parameter.Position = argument.Position;
                        parameter.FormDataName = paramMappingAttribute.ParamName;
                        parameter.FormDefaultValue = paramMappingAttribute.DefaultValue;
                        parameter.ContentType = paramMappingAttribute.ContentType;
                        if (paramMappingAttribute.IsFile)
                            parameter.ParamDataType = ParamDataType.File;
                        else
                            parameter.ParamDataType = ParamDataType.Normal;
                    }
                    else
                    {
                        // Otherwise the C# parameter name is the field name and the type is always
                        // Normal, though an attribute with a blank name still supplies default
                        // value and content type.
                        parameter.Position = argument.Position;
                        parameter.FormDataName = argument.Name;
                        parameter.ParamDataType = ParamDataType.Normal;
                        if (paramMappingAttribute != null)
                        {
                            parameter.FormDefaultValue = paramMappingAttribute.DefaultValue;
                            parameter.ContentType = paramMappingAttribute.ContentType;
                        }
                    }

                    parameters.Add(parameter);
                }
            }
            // Returns an empty list, never null, for a method with no parameters.
            return parameters;
        }
        #endregion
    }
}
