/*
 * Method attribute pairing a header name with a value. Several can be stacked, and
 * RemoteInterceptor sets each one on that method's request after the global headers.
 */
using System;

namespace Syteria.Framework.Remote.Annotation
{
    /// <summary>
    /// 远程方法的请求头
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class HeaderMappingAttribute : Attribute
    {
        public string Name { get; private set; }

        public string Value { get; private set; }

        public HeaderMappingAttribute(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
