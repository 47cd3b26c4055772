/*
 * Parses an XML config file into a static property that stays null until Start runs.
 */
namespace Syteria.Framework.Config
{
    /// <summary>
    /// 框架启动：加载客户端的XML配置文件(程序目录下的Syteria.config.xml)
    /// </summary>
    public static class SyteriaBootstrapper
    {
        /// <summary>
        /// 当前的配置，启动前为null
        /// </summary>
        public static XmlSyteriaConfiguration XmlSyteriaConfiguration { get; private set; }

        /// <summary>
        /// 从指定的配置文件启动
        /// </summary>
        /// <param name="configFile">配置文件路径</param>
        public static void Start(string configFile)
        {
            // Each call replaces the previous configuration. Load errors, such as a missing file,
            // propagate and leave the old value in place.
            XmlSyteriaConfiguration = new XmlSyteriaConfiguration(configFile);
        }
    }
}
