// 升级程序的替身(stand-in)：不是真正的升级程序，什么也不下载、不安装。
// 客户端发现服务器上有更新的版本时(UpdateUtils.StartUpgradeWPF)启动它，参数是SoftwareVersionDto的JSON(UTF-8)的Base64；
// 它解码参数，在窗口里(也在控制台上)显示要它安装的版本和安装包的地址。
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace Syteria.Stubs.Upgrade
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            var software = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(Encoding.UTF8.GetString(Convert.FromBase64String(args[0])));
            string text = "要安装的版本：" + software["Version"] + "\r\n安装包地址：" + software["FileUrl"] + "\r\n(替身：不下载、不安装)";
            Console.WriteLine(text);
            Application.Run(new Form { Text = "Syteria.Upgrade", Width = 480, Height = 160, Controls = { new Label { Text = text, Dock = DockStyle.Fill } } });
        }
    }
}
