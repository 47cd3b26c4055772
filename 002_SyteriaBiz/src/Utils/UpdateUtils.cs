/*
 * Checks in the background whether the server offers a newer build than the running program. If
 * so, it hands the version record to a separate upgrade executable and closes this process. The
 * check runs on its own thread so the caller is not blocked by the HTTP call. The record travels
 * to the upgrader as Base64-encoded UTF-8 JSON on the command line.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Service;
using Syteria.Framework.Factory;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Syteria.Biz.Utils
{
    public class UpdateUtils
    {

        /* 升级标记文件 */
        public const string UPDATE_FILE_LOCK_NAME = "upgrade.lock.lem";

        /* 待启动的升级文件 */
        public const string UPDATE_FILE_UPDATE_NAME = "upgrade.update.lem";
        /* 升级进程名称 */
        public const string UPGRADE_PROCESS_NAME = "Syteria.Upgrade.exe";
        /*
         * 检查更新
         */
        public static void CheckUpdate()
        {
            // A new Thread is a foreground thread by default, so the process stays alive until the
            // check and any upgrader launch finish.
            Thread thread = new Thread(DoCheckSoftwareRemote);
            thread.Start();
        }

        private static void DoCheckSoftwareRemote()
        {
            ISoftwareService iSoftwareService = ServiceFactory.GetSerivce<ISoftwareService>();
            SoftwareVersionDto softwareVersion = iSoftwareService.getLatest();
            if (softwareVersion.Flag)
            {
                string version = softwareVersion.Version;
                if (!string.IsNullOrWhiteSpace(version))
                {
                    // Compares with the entry assembly's version; a server version of 1.2.0
                    // against a running 1.1.5 gives v > nowVersion and starts the upgrade, while
                    // an equal or older version does nothing.
                    var nowVersion = Assembly.GetEntryAssembly().GetName().Version;
                    // A string that Version cannot parse throws here, on the worker thread.
                    Version v = new Version(version);

                    if (v > nowVersion)
                    {
                        string contentFile = JsonConvert.SerializeObject(softwareVersion);
                        // Base64 output has no spaces or quotes, so the whole JSON record survives
                        // as a single command-line argument.
                        string args = Convert.ToBase64String(Encoding.UTF8.GetBytes(contentFile));

                        StartUpgradeWPF(args);
                    }
                }
            }
        }


        public static void StartUpgradeWPF(string args)
        {
            // 升级程序路径
            string upgradeProcessPath = Path.Combine(AppUtils.GetRoot(), UPGRADE_PROCESS_NAME);

            // 启动升级程序
            ProcessStartInfo startInfo = new ProcessStartInfo(upgradeProcessPath);
            startInfo.Arguments = args;
            // With UseShellExecute off the path must name the executable itself, which the
            // Path.Combine above supplies.
            startInfo.UseShellExecute = false;
            Process process = Process.Start(startInfo);
            // 等待升级程序启动
            if (process.WaitForInputIdle(3000))
            {
                Environment.Exit(0);
            }
        }

        public static void RefreshUpgrade(string lockfile, string updatefile)
        {
            // Renames lockfile to updatefile; File.Move throws if lockfile is missing or
            // updatefile already exists.
            File.Move(lockfile, updatefile);
        }

        /*
         * 创建目标Bin目录
         */
        private static string MakeBinDirByVersion(Version verion)
        {
            string binDir = Path.Combine(AppUtils.GetRoot(), "Main", "app." + verion.ToString());
            if (!Directory.Exists(binDir))
            {
                Directory.CreateDirectory(binDir);
            }
            return binDir;
        }
    }
}
