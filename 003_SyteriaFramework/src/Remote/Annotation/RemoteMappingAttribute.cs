/*
 * Assembly-level attribute carrying a remote host address, used when no default host is
 * configured.
 */
using System;

namespace Syteria.Framework.Remote.Annotation
{
    /// <summary>
    /// 程序集的远程主机(没有配置默认主机时使用)
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class RemoteMappingAttribute : Attribute
    {
        /// <summary>
        /// 远程主机地址
        /// </summary>
        public string RouteName { get; set; }

        /// <summary>
        /// Despite its name, RouteName holds the host address.
        /// </summary>
        public RemoteMappingAttribute(string routeName)
        {
            RouteName = routeName;
        }
    }
}
