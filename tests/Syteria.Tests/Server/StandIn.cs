using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Syteria.Biz.Service;
using Syteria.Framework.Config;
using Syteria.Framework.Factory;
using Syteria.Stubs.Server;

namespace Syteria.Tests.Server
{
    /// <summary>
    /// 测试用：在进程内启动一次业务服务器替身(本机空闲端口)，并把客户端的配置指向它。
    /// token是全局请求头，用到它的测试类都加 [Collection(StandIn.Collection)]
    /// </summary>
    public static class StandIn
    {
        public const string Collection = "StandIn";

        /// <summary>
        /// Counter behind NewPhone, advanced with Interlocked.
        /// </summary>
        private static int phones;
        private static string config;

        /// <summary>
        /// 指向替身的客户端配置文件(另一个进程里的客户端也可用它)
        /// </summary>
        public static string ConfigFile => config;

        /// <summary>
        /// 已启动的替身(第一次用到StandIn时启动)
        /// </summary>
        public static readonly SyteriaServer Server = Start();

        private static SyteriaServer Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var started = new SyteriaServer(port);
            started.Start();
            // The port in the file name keeps the config files of separate runs apart.
            config = Path.Combine(Path.GetTempPath(), "Syteria.config." + port + ".xml");
            File.WriteAllText(config, "<syteria><remote hostName=\"http://127.0.0.1:" + port + "\" timeout=\"10000\"/></syteria>");
            return started;
        }

        /// <summary>
        /// 把客户端的配置指向替身(别的测试可能指向了别处)
        /// </summary>
        public static void Use()
        {
            SyteriaBootstrapper.Start(config);
        }

        /// <summary>
        /// 还没用过的手机号(同时把客户端指向替身)
        /// </summary>
        public static string NewPhone()
        {
            Use();
            // The counter yields 1, 2, … padded to eight digits, so the first number is
            // 13900000001.
            return "139" + Interlocked.Increment(ref phones).ToString("D8");
        }

        /// <summary>
        /// 经客户端的服务注册一个新账户，返回手机号
        /// </summary>
        public static string Register(string password)
        {
            string phone = NewPhone();
            var purchaser = ServiceFactory.GetSerivce<IPurchaserService>();
            purchaser.GetRegisterValidCode(phone);
            purchaser.Register(phone, Server.CodeOf(phone), password, password);
            return phone;
        }

        /// <summary>
        /// 注册一个新账户并用密码登录(token成为全局请求头)，返回手机号；每个账户的数据各自独立
        /// </summary>
        public static string Login()
        {
            string phone = Register("pw");
            ServiceFactory.GetSerivce<IAuthenticationService>().Login(phone, "pw");
            return phone;
        }
    }
}
