using System;

namespace Syteria.Framework.Service.Annotation
{
    /// <summary>
    /// 声明服务注解
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
        /// <summary>
        /// 如果不存在多于一种服务类型的实现，那么可以不指定别名
        /// </summary>
        public string AliasName { get; set; }

        /// <summary>
        /// 服务类型（接口）
        /// </summary>
        public Type InterfaceType { get; set; }

        /// <summary>
        /// 简单注解
        /// </summary>
        /// <param name="interfaceType"></param>
        public ServiceAttribute(Type interfaceType) : this(null, interfaceType)
        {
            
        }
        /// <summary>
        /// 详细注解
        /// </summary>
        /// <param name="aliasName"></param>
        /// <param name="interfaceType"></param>
        public ServiceAttribute(string aliasName, Type interfaceType)
        {
            AliasName = aliasName;
            InterfaceType = interfaceType;
        }
    }
}
