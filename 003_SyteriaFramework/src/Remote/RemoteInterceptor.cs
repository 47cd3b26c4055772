/*
 * A Castle DynamicProxy interceptor that turns calls on remote interface methods into HTTP
 * requests. Intercept resolves a route from the method and its arguments through a shared
 * resolver. Send builds the URL, headers and body and returns the response text, which Intercept
 * deserializes into the generic argument of the method's return type. The result is wrapped in a
 * new instance of that return type through its HttpStatusCode and Body properties. Failures are
 * reported as a status code with a null body instead of an exception.
 */
using Castle.DynamicProxy;
using Newtonsoft.Json;
using Syteria.Framework.Config;
using Syteria.Framework.Remote.Annotation;
using Syteria.Framework.Remote.Routing;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using HttpMethod = Syteria.Framework.Remote.Net.HttpMethod;

namespace Syteria.Framework.Remote
{
    /// <summary>
    /// 远程接口的拦截器：按路由发送HTTP请求，结果填入方法返回的ResponseEntity
    /// </summary>
    internal class RemoteInterceptor : IInterceptor
    {
        /// <summary>
        /// Shared by all proxies. Intercept locks on it, so only one route resolution runs at a
        /// time.
        /// </summary>
        private static readonly DefaultRouteResolver routeResolver = new DefaultRouteResolver();

        public void Intercept(IInvocation invocation)
        {
            var context = new RoutingContext { MethodInfo = invocation.Method, Arguments = invocation.Arguments };
            Type returnType = invocation.Method.ReturnType;
            object body = null;
            // Assigned on every path that reaches the end of the method: by Send on success, or by
            // one of the catch blocks.
            HttpStatusCode httpStatusCode;
            try
            {
                RouteDefinition routeDefinition;
                lock (routeResolver)
                {
                    routeDefinition = routeResolver.Resolve(context);
                }
                if (routeDefinition == null)
                {
                    // With no matching route, nothing is sent and no response entity is built.
                    return;
                }
                //结果类型取调用方法自己的返回类型(有路径相同而返回类型不同的方法)
                string text = Send(routeDefinition, context, out httpStatusCode);
                // T comes from the return type, so ResponseEntity<User> deserializes into User. A
                // non-generic return type throws here and is reported as ExpectationFailed.
                body = JsonConvert.DeserializeObject(text, returnType.GetGenericArguments()[0]);
            }
            catch (WebException e) when (e.Status == WebExceptionStatus.Timeout)
            {
                // Only timeouts map to RequestTimeout. Every other error, including a WebException
                // from GetResponse for an error status, falls to the general catch below.
                httpStatusCode = HttpStatusCode.RequestTimeout;
            }
            catch (Exception)
            {
                httpStatusCode = HttpStatusCode.ExpectationFailed;
            }
            // The return type needs a public parameterless constructor.
            var responseEntity = Activator.CreateInstance(returnType);
            // The properties are found by name. A return type without HttpStatusCode or Body makes
            // GetProperty return null, and this line then throws.
            returnType.GetProperty("HttpStatusCode").SetValue(responseEntity, httpStatusCode);
            returnType.GetProperty("Body").SetValue(responseEntity, body);
            invocation.ReturnValue = responseEntity;
        }

        /// <summary>
        /// 发送请求，返回响应的文本
        /// </summary>
        private static string Send(RouteDefinition routeDefinition, RoutingContext context, out HttpStatusCode httpStatusCode)
        {
            // Collects the non-file arguments as name and text pairs. Below, these become the
            // query string, the form body, the JSON object or the multipart fields.
            var content = new ParamHttpContent();
            ParamDataDefinition fileParameter = null;
            foreach (var parameter in routeDefinition.Parameters)
            {
                // A null argument falls back to the parameter's default value. If that is also
                // null, the field is left out entirely. Invariant culture keeps formatting the
                // same on every machine, so 1.5 stays "1.5" and never becomes "1,5".
                var value = context.Arguments[parameter.Position] ?? parameter.FormDefaultValue;
                // If several parameters are files, the last one wins. Its path is read from the
                // raw argument later, so the default value does not apply to files.
                if (parameter.ParamDataType == ParamDataType.File)
                    fileParameter = parameter;
                else if (value != null)
                    content[parameter.FormDataName] = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            // Keys and values are both URL-encoded: the name "a b" with the value "x&y" gives
            // "a+b=x%26y".
            string query = string.Join("&", content.Select(s => WebUtility.UrlEncode(s.Key) + "=" + WebUtility.UrlEncode((string)s.Value)));

            string url = routeDefinition.HostName.TrimEnd('/') + "/" + routeDefinition.Path.TrimStart('/');
            // GET carries the parameters in the URL. POST sends them in the body built below.
            if (routeDefinition.Method == HttpMethod.GET && query.Length > 0)
            {
                url += "?" + query;
            }
            var request = (HttpWebRequest)WebRequest.Create(url);
            // The enum member names GET and POST are exactly the HTTP verb strings.
            request.Method = routeDefinition.Method.ToString();
            var remoteElement = SyteriaBootstrapper.XmlSyteriaConfiguration?.DefaultRemoteElement;
            // The configured timeout covers both connecting and reading. Without configuration,
            // both are 30000 ms.
            request.Timeout = request.ReadWriteTimeout = remoteElement != null ? remoteElement.Timeout : 30000;
            foreach (var header in RemoteHeader.GlobalHeaders)
            {
                // Global headers are set first, so a HeaderMapping on the method replaces a global
                // header with the same name.
                request.Headers[header.Key] = header.Value;
            }
            foreach (var header in context.MethodInfo.GetCustomAttributes<HeaderMappingAttribute>())
            {
                request.Headers[header.Name] = header.Value;
            }

            if (routeDefinition.Method == HttpMethod.POST)
            {
                byte[] data;
                if (fileParameter != null)
                {
                    // A GUID without dashes makes a boundary that the field values are unlikely to
                    // contain.
                    string boundary = Guid.NewGuid().ToString("N");
                    request.ContentType = "multipart/form-data; boundary=" + boundary;
                    // A file parameter forces multipart, whatever content type the route declares.
                    data = CreateMultipart(boundary, content, fileParameter.FormDataName, (string)context.Arguments[fileParameter.Position]);
                }
                else if (routeDefinition.HttpContentType.StartsWith("application/json", StringComparison.OrdinalIgnoreCase))
                {
                    // Any content type starting with application/json, in any letter case, takes
                    // this branch, including ones with a charset suffix.
                    request.ContentType = routeDefinition.HttpContentType;
                    // A method with exactly one argument sends that argument itself as the JSON
                    // body. With any other count, the collected name and value pairs are
                    // serialized instead.
                    object json = context.Arguments.Length == 1 ? context.Arguments[0] : content;
                    data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(json));
                }
                else
                {
                    request.ContentType = routeDefinition.HttpContentType;
                    // Other content types receive the URL-encoded query string as the body.
                    data = Encoding.UTF8.GetBytes(query);
                }
                // This is the byte count of the UTF-8 data, which differs from the string length
                // for non-ASCII text.
                request.ContentLength = data.Length;
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }

            // GetResponse throws a WebException for error statuses, so httpStatusCode is set here
            // only for responses that do not throw.
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                httpStatusCode = response.StatusCode;
                // The body is decoded as UTF-8 whatever charset the response declares.
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// multipart/form-data的请求体，文件路径为空时不带文件
        /// </summary>
        private static byte[] CreateMultipart(string boundary, ParamHttpContent content, string fileName, string filePath)
        {
            // Text fields come first. Each one is a boundary line, a Content-Disposition header, a
            // blank line and then the value.
            var builder = new StringBuilder();
            foreach (var item in content)
            {
                builder.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + item.Key + "\"\r\n\r\n" + item.Value + "\r\n");
            }
            using (var stream = new MemoryStream())
            {
                // Without a file path, the body holds only the text fields and the closing
                // boundary.
                if (!string.IsNullOrEmpty(filePath))
                {
                    builder.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fileName + "\"; filename=\"" + Path.GetFileName(filePath) + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                    // The text built so far is written as bytes before the raw file bytes, so the
                    // file content never passes through string encoding.
                    var head = Encoding.UTF8.GetBytes(builder.ToString());
                    stream.Write(head, 0, head.Length);
                    // The whole file is loaded into memory. A missing file throws, and Intercept
                    // reports it as ExpectationFailed.
                    var file = File.ReadAllBytes(filePath);
                    stream.Write(file, 0, file.Length);
                    // After the clear, the builder holds only the CRLF that ends the file part,
                    // ahead of the closing boundary.
                    builder.Clear().Append("\r\n");
                }
                // The closing boundary ends with two dashes, such as "--abc--", which marks the
                // end of the body.
                var tail = Encoding.UTF8.GetBytes(builder.Append("--" + boundary + "--\r\n").ToString());
                stream.Write(tail, 0, tail.Length);
                return stream.ToArray();
            }
        }
    }
}
