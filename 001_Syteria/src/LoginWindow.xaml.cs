/*
 * Hosts the login UI in a window that can be dragged by its border and whose frame loads the page
 * URL given to the constructor, the password login page by default. On load it navigates the frame
 * and starts the update checks. CheckAppUpdate runs on a worker thread: it compares the product
 * versions of the installed launcher and upgrade executables with copies in a part folder,
 * overwrites each installed one whose part copy is newer, and shows a busy indicator through the
 * dispatcher meanwhile. Closing through the close button also aborts MainWindow's static thread.
 */
using Syteria.Biz;
using Syteria.Biz.Utils;
using Syteria.Framework.Utils;
using Syteria.Infrastructure;
using Syteria.Skin.Windows.Controls;
using NLog;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Cursors = System.Windows.Input.Cursors;
using Image = System.Drawing.Image;

namespace Syteria
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWindow : Window
    {
        /// <summary>
        /// Page URL that the frame navigates to on Loaded, relative or absolute.
        /// </summary>
        private string defaultUrl;
        /// <summary>
        /// Set true only by the close button, so OnClosing can tell that close apart from others;
        /// reset on each load.
        /// </summary>
        private bool IsRealClosed { get; set; } = false;

        /// <summary>
        /// Used by App; chains to the URL constructor with the password login page.
        /// </summary>
        public LoginWindow() : this("/Pages/Login/PasswordLoginPage.xaml")
        {
            InitializeComponent();

        }
        public static readonly DependencyProperty ContentSourceProperty = DependencyProperty.Register("ContentSource", typeof(Uri), typeof(LoginWindow));

        public Uri ContentSource
        {
            get { return (Uri)GetValue(ContentSourceProperty); }
            set { SetValue(ContentSourceProperty, value); }
        }
        /// <summary>
        /// Static so the preference below is set once, by the first window built.
        /// </summary>
        public static bool IsFirstReader = true;
        public LoginWindow(string defaultUrl)
        {
            if (IsFirstReader)
            {
                // WPF rejects changes to these preferences once they are in use, so this runs
                // before InitializeComponent creates any TextBox.
                FrameworkCompatibilityPreferences.KeepTextBoxDisplaySynchronizedWithTextProperty = false;
                IsFirstReader = false;
            }

            this.defaultUrl = defaultUrl;
            
            InitializeComponent();
        }

       

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IsRealClosed = false;
            // Navigation waits until Loaded, after the frame exists.
            LoginFrame.Source = new Uri(defaultUrl,UriKind.RelativeOrAbsolute);

            UpdateUtils.CheckUpdate();
            // Returns at once; the work runs on its own thread.
            CheckAppUpdate();
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            IsRealClosed = true;
            this.Close();
        }

        private void LoginWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (IsRealClosed)
            {
                if (MainWindow.thread != null)
                {
                    // Only an explicit close aborts it; clearing the field avoids aborting twice.
                    MainWindow.thread.Abort();
                    MainWindow.thread = null;
                }
            }
        }

        public void CheckAppUpdate()
        {
            new Thread(new ThreadStart(
                () =>
                {
                    string launcherPath = AppHelper.GetLauncherPath();

                    string upgradePath =AppHelper.GetUpgradePath();
                    string partPath = AppHelper.GetPartPath();
                    // Both installed executables must exist, since their versions are read
                    // unconditionally.
                    FileVersionInfo p1 = FileVersionInfo.GetVersionInfo(launcherPath);
                    FileVersionInfo p2 = FileVersionInfo.GetVersionInfo(upgradePath);
                    // With no part folder nothing is compared, copied or shown.
                    if (Directory.Exists(partPath))
                    {
                        string launcherP = Path.Combine(partPath, "Syteria.Launcher.exe");
                        string upgradeP = Path.Combine(partPath, "Syteria.Upgrade.exe");
                        FileVersionInfo plsNewer = null;
                        FileVersionInfo p2New = null;
                        if (File.Exists(launcherP))
                        {
                            plsNewer = FileVersionInfo.GetVersionInfo(launcherP);
                        }
                        if (File.Exists(upgradeP))
                        {
                            p2New = FileVersionInfo.GetVersionInfo(upgradeP);
                        }
                        var pl = plsNewer==null? new Version(0,0,0,0): new Version(plsNewer.ProductVersion);
                        var p22 = p2New == null ? new Version(0, 0, 0, 0) : new Version(p2New.ProductVersion);
                        var sl = new Version(p1.ProductVersion);
                        var s2 = new Version(p2.ProductVersion);
                        if(sl<pl ||s2<p22)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                Indicator.BusyContent = "正在升级应用程组件.....";
                                Indicator.IsBusy = true;
                            }));
                        }

                        // IO and access errors are swallowed so the indicator below still gets
                        // cleared.
                        try
                        {
                        if(sl < pl)
                        {
                            if (File.Exists(launcherP))
                            {
                                // Overwrite is true, replacing the installed launcher in place.
                                File.Copy(launcherP, launcherPath,true);
                                
                            }
                        }
                        if(s2 < p22)
                        {
                            if (File.Exists(upgradeP))
                            {
                                File.Copy(upgradeP, upgradePath,true);
                              
                            }
                        }
                        
                        }
                        catch (IOException)
                        {
                        }
                        catch (UnauthorizedAccessException)
                        {
                        }

                        // Runs whenever the part folder exists, even if nothing was copied.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            Indicator.IsBusy = false;
                        }));

                    }
                })).Start();
        }
    }
}
