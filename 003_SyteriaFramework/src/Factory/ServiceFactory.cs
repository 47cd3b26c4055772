/*
 * Builds services as process-wide singletons. An interface marked [HttpMapping] becomes a Castle
 * dynamic proxy. Any other interface is matched to a class found by scanning assemblies for
 * [Service] attributes, and a class is built through its public constructor with the most
 * parameters, each parameter resolved the same way. Results are cached under the requested type,
 * and a built class also under itself, so an interface and its class share one object. All state
 * lives in static collections used under one lock.
 */
using Castle.DynamicProxy;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using Syteria.Framework.Service.Annotation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Syteria.Framework.Factory
{
    /// <summary>
    /// 服务工厂
    /// 服务是程序集中带[Service]注解的类，构造函数的参数同样由工厂提供；
    /// 带[HttpMapping]的远程接口由动态代理实现。每种类型只创建一个实例
    /// </summary>
    public static class ServiceFactory
    {
        /// <summary>
        /// This one lock guards all the collections below, and GetSerivce&lt;T&gt; holds it for the
        /// whole recursive build.
        /// </summary>
        private static readonly object syncRoot = new object();
        private static readonly ProxyGenerator proxyGenerator = new ProxyGenerator();
        private static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();
        /// <summary>
        /// Maps a [Service] interface type to its class. If two classes name the same interface,
        /// the one scanned last wins.
        /// </summary>
        private static readonly Dictionary<Type, Type> serviceTypes = new Dictionary<Type, Type>();
        /// <summary>
        /// Lets later scans skip assemblies already seen, so only newly loaded ones are examined.
        /// </summary>
        private static readonly HashSet<Assembly> scannedAssemblies = new HashSet<Assembly>();

        /// <summary>
        /// 取服务
        /// </summary>
        /// <typeparam name="T">服务接口或服务类</typeparam>
        /// <returns></returns>
        public static T GetSerivce<T>() where T : class
        {
            lock (syncRoot)
            {
                return (T)GetSerivce(typeof(T));
            }
        }

        private static object GetSerivce(Type type)
        {
            object instance;
            if (instances.TryGetValue(type, out instance))
            {
                return instance;
            }
            // Only interfaces that carry [HttpMapping] get a proxy. The proxy has no target, so
            // every call goes to the RemoteInterceptor created with it.
            if (type.IsInterface && type.GetCustomAttribute<HttpMappingAttribute>() != null)
            {
                instance = proxyGenerator.CreateInterfaceProxyWithoutTarget(type, new RemoteInterceptor());
            }
            else
            {
                Type implementType = type;
                if (type.IsInterface)
                {
                    // Scanning happens only when an interface is not yet known; requesting a class
                    // skips it.
                    ScanAssemblies();
                    if (!serviceTypes.TryGetValue(type, out implementType))
                    {
                        throw new InvalidOperationException("没有找到服务" + type.FullName + "的实现");
                    }
                }
                // The class may already exist through another interface it implements, and is then
                // reused.
                if (!instances.TryGetValue(implementType, out instance))
                {
                    // Only public constructors count. A class with none makes First throw.
                    // Dependencies must not form a cycle, because nothing is cached until
                    // construction ends.
                    var constructor = implementType.GetConstructors().OrderByDescending(s => s.GetParameters().Length).First();
                    var arguments = constructor.GetParameters().Select(s => GetSerivce(s.ParameterType)).ToArray();
                    instance = constructor.Invoke(arguments);
                    instances[implementType] = instance;
                }
            }
            instances[type] = instance;
            return instance;
        }

        /// <summary>
        /// 扫描引用了框架的程序集(包括它们引用的尚未加载的程序集)中的服务
        /// </summary>
        private static void ScanAssemblies()
        {
            var frameworkName = typeof(ServiceFactory).Assembly.GetName().Name;
            var pending = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (pending.Count > 0)
            {
                var assembly = pending.Dequeue();
                // Assemblies are marked scanned before the dynamic check, so dynamic ones are
                // skipped for good.
                if (!scannedAssemblies.Add(assembly) || assembly.IsDynamic)
                {
                    continue;
                }
                var references = assembly.GetReferencedAssemblies();
                // Only assemblies that reference the framework are searched, both for services and
                // for further references.
                if (!references.Any(s => s.Name == frameworkName))
                {
                    continue;
                }
                foreach (var reference in references)
                {
                    try
                    {
                        // Loading the references reaches assemblies that are not loaded yet; a
                        // reference that fails to load is skipped.
                        pending.Enqueue(Assembly.Load(reference));
                    }
                    catch (Exception)
                    {
                        //引用的程序集不存在时忽略
                    }
                }
                foreach (var implementType in GetTypes(assembly).Where(s => s.IsClass && !s.IsAbstract))
                {
                    foreach (var serviceAttribute in implementType.GetCustomAttributes<ServiceAttribute>())
                    {
                        serviceTypes[serviceAttribute.InterfaceType] = implementType;
                    }
                }
            }
        }

        private static IEnumerable<Type> GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // When some types fail to load, the loadable ones are still scanned.
                return e.Types.Where(s => s != null);
            }
        }
    }
}
