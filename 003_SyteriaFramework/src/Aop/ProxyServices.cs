/*
 * Decides whether a type comes from a runtime-generated proxy assembly by matching its assembly's
 * full name against two fixed prefixes, ordinally.
 */
using System;

namespace Syteria.Framework.Aop
{
    /// <summary>
    /// 动态代理的服务
    /// </summary>
    public static class ProxyServices
    {
        public static bool IsDynamicProxy(Type type)
        {
            return type.Assembly.FullName.StartsWith("DynamicAssemblyProxyGen", StringComparison.Ordinal)
                   || type.Assembly.FullName.StartsWith("DynamicProxyGenAssembly2", StringComparison.Ordinal);
        }
    }
}
