/*
 * Reads the host address and timeout from one remote element of the XML config.
 */
using System.Xml.Linq;

namespace Syteria.Framework.Config.Elements
{
    /// <summary>
    /// 远程主机配置
    /// </summary>
    public class RemoteElement
    {
        /// <summary>
        /// 主机地址，eg：http://127.0.0.1:8080
        /// </summary>
        public string HostName { get; private set; }

        /// <summary>
        /// 请求超时(毫秒)，默认30秒
        /// </summary>
        public int Timeout { get; private set; }

        internal RemoteElement(XElement element)
        {
            HostName = (string)element.Attribute("hostName");
            // A missing timeout gives 30000, and a non-integer value throws FormatException. A
            // missing hostName leaves HostName null.
            Timeout = (int?)element.Attribute("timeout") ?? 30000;
        }
    }
}
