/*
 * Handles username and password sign-in. It checks both fields, hashes the password with
 * GenerateSha256 and calls Login on a background thread. On success it caches common data, records
 * the username in DataConstants and stores or clears the remembered user. It then opens MainWindow
 * on the UI thread and closes the window that hosts this page. Other buttons send LoginFrame to
 * the code, scan, register and find-password pages, and Loaded restores a remembered username.
 */
using Syteria.Biz.Service;
using Syteria.Biz.Utils;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Infrastructure;
using Syteria.ViewModel;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Login
{
    /// <summary>
    /// PasswordLoginPage.xaml 的交互逻辑
    /// </summary>
    public partial class PasswordLoginPage : UserControl
    {
        #region Constructors
        public PasswordLoginPage()
        {
            InitializeComponent();
        }
        #endregion

        #region Constants and Fields

        /// <summary>
        /// Used with vm.IsLogining so that a second click during a login returns without starting
        /// another thread.
        /// </summary>
        private object loginLock = new object();
        #endregion Constants and Fields

        #region Methods
        private void BtnRedirectValidationCodePage_Click(object sender, RoutedEventArgs e)
        {
            PagesHelper.RedirectToPage("LoginFrame", "/Pages/Login/CodeLoginPage.xaml", this);
        }

        private void BtnFindPassword_Click(object sender, RoutedEventArgs e)
        {
            PagesHelper.RedirectToPage("LoginFrame", "/Pages/Login/FindPasswordPage.xaml", this);
        }

        private void BtnRegisterUser_Click(object sender, RoutedEventArgs e)
        {
            PagesHelper.RedirectToPage("LoginFrame", "/Pages/Login/RegisterUserPage.xaml", this);
        }

        private void BtnScanCodeLogin_Click(object sender, RoutedEventArgs e)
        {
            PagesHelper.RedirectToPage("LoginFrame", "/Pages/Login/ScanCodeLoginPage.xaml", this);
        }

        /// <summary>
        /// Errors are set first and vm.IsValid decides; the username, hash and remember flag are
        /// copied into locals, so the background thread works from these values and touches the
        /// view model only through the dispatcher.
        /// </summary>
        private void BtnLogin_Click(object sender, RoutedEventArgs e)
        {
            PasswordLoginVM vm = this.DataContext as PasswordLoginVM;
            vm.ClearMistake(null);
            if (string.IsNullOrWhiteSpace(vm.Username))
            {
                vm.UsernameMistake = "用户名不能为空";
            }
            if (string.IsNullOrWhiteSpace(vm.Password))
            {
                vm.PasswordMistake = "密码不能为空";
            }

            if (vm.IsValid == false)
            {
                return;
            }
            string username = vm.Username;
            string md5Password = CommonUtils.GenerateSha256(vm.Password);
            bool isRememberMe = vm.IsRememberMe;
            lock (loginLock)
            {
                //防止重复登录
                if(vm.IsLogining)
                {
                    return;
                }

                // Set while the lock is held and cleared on the UI thread in both outcomes, which
                // lets the user try again after a failure.
                vm.IsLogining = true;
                Thread threadLogin = new Thread(() =>
                {

                    IAuthenticationService authenticationService = ServiceFactory.GetSerivce<IAuthenticationService>();

                    var loginDto = authenticationService.Login(username, md5Password);
                    //登录成功
                    if (loginDto.Flag == true)
                    {
                        // Common data is cached and DataConstants.Username is set on this thread
                        // before the window switch is queued, so both are in place before
                        // MainWindow is created.
                        ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
                        commonService.CacheCommonData();
                        DataConstants.Username = username;
                        //记住用户名
                        if (isRememberMe)
                        {
                            authenticationService.RememberUser(username);
                        }
                        else
                        {
                            authenticationService.ClearRememberUser();
                        }
                        // InvokeAsync queues the window switch without making the login thread
                        // wait for it.
                        this.Dispatcher.InvokeAsync(() =>
                        {
                            vm.IsLogining = false;
                            MainWindow mainWindow = new MainWindow();
                            (mainWindow.DataContext as MainVM).Username = username;
                            // The new window becomes Application.Current.MainWindow before the
                            // hosting window closes, so the closing window no longer holds that
                            // role.
                            Application.Current.MainWindow = mainWindow;
                            mainWindow.Show();
                            Window.GetWindow(this).Close();
                        });
                    }
                    else
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            vm.IsLogining = false;
                            vm.Mistake = loginDto.Mistake;
                        });
                    }
                });
                threadLogin.Start();
            }
        }

        private void TxbUsername_TextChanged(object sender, TextChangedEventArgs e)
        {
            ClearMistake("Username");
        }

        //PasswordPox的方法
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ClearMistake("Password");
        }

        private void BtnHidenMistake_Click(object sender, RoutedEventArgs e)
        {
            ClearMistake((sender as Button).CommandParameter);
        }

        /// <summary>
        /// A null parameter is not filtered out here; Convert.ToString turns it into an empty
        /// string before it reaches vm.ClearMistake.
        /// </summary>
        public void ClearMistake(object commandParameter)
        {
            PasswordLoginVM vm = this.DataContext as PasswordLoginVM;
            var key = Convert.ToString(commandParameter);
            vm.ClearMistake(key);
        }

        /// <summary>
        /// A stored user fills in the username and ticks remember-me; when there is none, the
        /// fields keep their current values.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            IAuthenticationService authenticationService = ServiceFactory.GetSerivce<IAuthenticationService>();
            var rememberUser = authenticationService.GetRememberUser();
            if (rememberUser != null)
            {
                PasswordLoginVM vm = this.DataContext as PasswordLoginVM;
                vm.Username = rememberUser.Username;
                vm.IsRememberMe = true;
            }
        }
        #endregion Methods
    }
}
