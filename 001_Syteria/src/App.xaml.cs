/*
 * Starts the application by loading the XML configuration file that sits next to the executable,
 * logging the configured default server host, then showing the login window.
 */
using System.Windows;
using System.Windows.Markup;
using System.Xaml;
using System.Windows;
using Syteria.Infrastructure;
using System.Security.Policy;
using System.Windows.Threading;
using System.Windows.Controls;
using System;
using System.IO;
using NLog;
using Syteria.Framework.Config;

namespace Syteria
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);
			//配置文件在Syteria.exe旁边；日志按NLog.config记录
			SyteriaBootstrapper.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Syteria.config.xml"));
			// Reads configuration filled in by the Start call above, so it must stay after it.
			LogManager.GetCurrentClassLogger().Info("启动，服务器：" + SyteriaBootstrapper.XmlSyteriaConfiguration.DefaultRemoteElement.HostName);
			new LoginWindow().Show();
		}
	}
}
