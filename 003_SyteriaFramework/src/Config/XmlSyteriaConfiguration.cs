/*
 * Parses the config file and keeps its first remote element as the default host settings.
 */
using Syteria.Framework.Config.Elements;
using System.Linq;
using System.Xml.Linq;

namespace Syteria.Framework.Config
{
    /// <summary>
    /// XML配置，格式：
    /// &lt;syteria&gt;&lt;remote hostName="http://127.0.0.1:8080" timeout="30000"/&gt;&lt;/syteria&gt;
    /// </summary>
    public class XmlSyteriaConfiguration
    {
        /// <summary>
        /// 默认的远程主机(第一个remote元素)
        /// </summary>
        public RemoteElement DefaultRemoteElement { get; private set; }

        internal XmlSyteriaConfiguration(string configFile)
        {
            // Only direct remote children of the root are read, and only the first is kept; with
            // none, DefaultRemoteElement stays null. The root's name is not checked.
            var remote = XDocument.Load(configFile).Root.Elements("remote").FirstOrDefault();
            if (remote != null)
            {
                DefaultRemoteElement = new RemoteElement(remote);
            }
        }
    }
}
