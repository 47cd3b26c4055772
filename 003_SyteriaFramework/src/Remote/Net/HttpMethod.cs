namespace Syteria.Framework.Remote.Net
{
    /// <summary>
    /// http请求方法
    /// </summary>
    public enum HttpMethod
    {
        GET,
        POST
    }
}
