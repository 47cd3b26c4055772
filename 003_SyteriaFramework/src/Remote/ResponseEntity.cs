using System.Net;

namespace Syteria.Framework.Remote
{
    /// <summary>
    /// 远程请求的结果
    /// 请求超时为RequestTimeout，其它失败为ExpectationFailed，失败时Body为null
    /// </summary>
    /// <typeparam name="T">响应内容的类型</typeparam>
    public class ResponseEntity<T>
    {
        /// <summary>
        /// http状态码
        /// </summary>
        public HttpStatusCode HttpStatusCode { get; set; }

        /// <summary>
        /// 响应内容
        /// </summary>
        public T Body { get; set; }
    }
}
