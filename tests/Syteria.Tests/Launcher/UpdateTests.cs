using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Utils;
using Syteria.Tests.Server;
using Xunit;

namespace Syteria.Tests.Launcher
{
    /// <summary>
    /// 检查更新：UpdateUtils.CheckUpdate向服务器要最新版本，比入口程序集(客户端)新时启动根目录下的升级程序。
    /// 测试的应用程序域没有入口程序集，所以检查在测试输出目录里一个版本为1.0.0.0的小入口程序中进行(根目录在其上两级)；
    /// 这里的升级程序只记下参数
    /// </summary>
    [Collection(StandIn.Collection)]
    public class UpdateTests
    {
        private static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

        [Fact]
        public void NewerVersionOnTheServerStartsTheUpgrader()
        {
            // The script appends with >>, so a start on the equal version would leave a second
            // line in the file.
            string upgrader = Path.Combine(Dir, "..", "..", UpdateUtils.UPGRADE_PROCESS_NAME), mark = upgrader + ".args";
            string client = Path.Combine(Dir, "update-check.exe");
            File.WriteAllText(upgrader, "#!/bin/sh\necho \"$1\" >> '" + mark + "'\n");
            // This AssemblyVersion is the client version that CheckUpdate compares with the
            // server's.
            File.WriteAllText(client + ".cs", "[assembly: System.Reflection.AssemblyVersion(\"1.0.0.0\")] class C { static void Main(string[] a) { "
                + "Syteria.Framework.Config.SyteriaBootstrapper.Start(a[0]); Syteria.Biz.Utils.UpdateUtils.CheckUpdate(); } }");
            Run("chmod", "+x '" + upgrader + "'");
            // Run uses the output directory as its working directory, so these relative DLL names
            // resolve there.
            Run("mcs", "-nologo -r:Syteria.Biz.dll -r:Syteria.Framework.dll -out:'" + client + "' '" + client + ".cs'");
            try
            {
                foreach (var latest in new[] { "1.0.0.0", "1.0.1" })
                {
                    StandIn.Server.LatestVersion = latest;
                    Run("mono", "'" + client + "' '" + StandIn.ConfigFile + "'");
                }
                // The upgrader runs as its own process and may finish after the client has exited,
                // hence the polling.
                for (int i = 0; i < 100 && !File.Exists(mark); i++) Thread.Sleep(100);
                Thread.Sleep(200);
                var asked = File.ReadAllLines(mark).Select(s => JsonConvert.DeserializeObject<SoftwareVersionDto>(Encoding.UTF8.GetString(Convert.FromBase64String(s))).Version);
                Assert.Equal(new[] { "1.0.1" }, asked);
            }
            finally
            {
                StandIn.Server.LatestVersion = null;
                foreach (var file in new[] { upgrader, mark, client, client + ".cs" }) File.Delete(file);
            }
        }

        private static void Run(string file, string args)
        {
            // Only an exit within 30 seconds is asserted, not the exit code.
            Assert.True(Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, WorkingDirectory = Dir }).WaitForExit(30000));
        }
    }
}
