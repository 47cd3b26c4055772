/*
 * Parameter attribute that names the form field a method argument is sent as. It also records
 * whether the argument is a local file path, the value to use when the argument is null, and a
 * per-parameter content type.
 */
using System;

namespace Syteria.Framework.Remote.Annotation
{
    /// <summary>
    /// 远程方法的参数注解
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class ParamMappingAttribute : Attribute
    {
        /// <summary>
        /// 参数名称
        /// </summary>
        public string ParamName { get; set; }

        /// <summary>
        /// 是否是文件(参数值是本地文件路径)
        /// </summary>
        public bool IsFile { get; set; }

        /// <summary>
        /// 参数为空时的默认值
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// 参数的ContentType
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// Marks an ordinary value parameter, with IsFile set to false.
        /// </summary>
        public ParamMappingAttribute(string paramName) : this(paramName, false)
        {
        }

        /// <summary>
        /// DefaultValue and ContentType stay unset unless they are given as named arguments in the
        /// attribute usage.
        /// </summary>
        public ParamMappingAttribute(string paramName, bool isFile)
        {
            ParamName = paramName;
            IsFile = isFile;
        }
    }
}
