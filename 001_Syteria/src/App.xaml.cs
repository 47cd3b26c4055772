using System.Windows;
using System.Windows.Markup;
using System.Xaml;
using System.Windows;
using Syteria.Skin.Windows.Theme;
using Syteria.Infrastructure;
using Syteria.Framework.MVVM;
using System.Security.Policy;
using System.Windows.Threading;
using Syteria.Skin.Windows.SysWindow;
using System.Windows.Controls;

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
		}
	}
}
