/*
 * Builds paths relative to the running program. The launcher and upgrade executables sit in a root
 * folder above the base directory, and the parts folder sits inside the base directory.
 */
using System.IO;

namespace Syteria.Infrastructure
{
    public class AppHelper
    {
        /// <summary>
        /// 启动器默认名字
        /// </summary>
        public const string SYTERIA_LAUNCHER_NAME = "Syteria.Launcher.exe";

        public const string SYTERIA_LAUNCHER_UPGRADE_NAME = "Syteria.Upgrade.exe";

        /// <summary>
        /// 获取父级根目录
        /// </summary>
        public static string GetRootPath()
        {
            // With a base directory of D:\root\ver\app\, the trailing separator makes GetParent
            // return D:\root\ver\app, and the two Parent steps give D:\root.
            return Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).Parent.Parent.FullName;
        }

        /// <summary>
        /// 获取启动器的根目录
        /// </summary>
        /// <returns></returns>
        public static string GetLauncherPath()
        {
            return Path.Combine(GetRootPath(), SYTERIA_LAUNCHER_NAME);
        }

        public static string GetUpgradePath()
        {
            return Path.Combine(GetRootPath(), SYTERIA_LAUNCHER_UPGRADE_NAME);
        }

        public const string SYTERIA_PARTS_NAME = "parts";

        public static string GetPartPath()
        {
            return Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, SYTERIA_PARTS_NAME);
        }
    }
}
