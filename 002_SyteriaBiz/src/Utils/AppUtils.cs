/*
 * Finds the install root two folders above the running version folder.
 */
using System;
using System.IO;

namespace Syteria.Biz.Utils
{
    public class AppUtils
    {
        /*
         * 获取根目录：程序运行于 根目录/Main/app.<版本号>/ 下，根目录放启动器、升级程序和本地数据
         */
        public static string GetRoot()
        {
            // BaseDirectory ends with a separator, so GetParent yields the version folder itself.
            return Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).Parent.Parent.FullName;
        }
    }
}
