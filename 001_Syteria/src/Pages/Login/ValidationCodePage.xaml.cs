/*
 * Runs the verification-code login page: it requests a login code for a phone number and starts a
 * 60-second countdown shown through TimeNumber. It then logs in with the phone number and code on
 * a background thread. A successful login caches common data and records the username. It then
 * opens MainWindow and closes the window that hosts this page. The link buttons move the login
 * frame to the password login, find password or registration pages.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Biz.Utils;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Infrastructure;
using Syteria.Pages.Common;
using Syteria.ViewModel;

namespace Syteria.Pages.Login
{
    /// <summary>
    /// ValidationCodePage.xaml 的交互逻辑
    /// </summary>
    public partial class ValidationCodePage : UserControl
    {
        public ValidationCodePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Countdown timer, created after the first successful code request and reused afterwards.
        /// Unlike the registration page, no lock guards it.
        /// </summary>
        private Timer validTimer;
        /// <summary>
        /// Seconds left before another code request. It resets to 60 on each successful send.
        /// </summary>
        private int validCodeTimeValue = 60;

        /// <summary>
        /// 账户密码登陆
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPasswrodLogin_Click(object sender, RoutedEventArgs e)
        {
            PagesHelper.RedirectToPage("LoginFrame", "/Pages/Login/PasswordLoginPage.xaml", this);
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
            // Goes to the same password login page as BtnPasswrodLogin_Click.
            PagesHelper.RedirectToPage("LoginFrame", "/Pages/Login/PasswordLoginPage.xaml", this);
        }

        /// <summary>
        /// 发送登陆验证码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSendValidCode_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as ValidationCodeVM;
            viewModel.PhoneNumberMistake = string.Empty;
            
            var phoneNumber = viewModel.PhoneNumber;
            if (string.IsNullOrWhiteSpace(phoneNumber))
            {
                viewModel.PhoneNumberMistake = "手机号不能为空";
                return;
            }
            // The service call runs inside Staffer's DoExecute. The countdown starts or restarts
            // only when the result's Flag is set.
            var staffer = new Staffer(this);
            staffer.DoExecute += (o, report) =>
            {
                var authenticationService = ServiceFactory.GetSerivce<IAuthenticationService>();
                var validDto = authenticationService.GetLoginValidCode(phoneNumber);
                if (validDto.Flag)
                {
                    if (validTimer == null)
                    {
                        validTimer = new Timer(CalcValidCodeTime, null, 1000, 1000);
                    }
                    else
                    {
                        validCodeTimeValue = 60;
                        validTimer.Change(1000, 1000);
                    }
                }
                report.FromBaseDto(validDto);
            };
            staffer.Start();
        }
        /// <summary>
        /// Guards the IsLogining check and set in BtnCodeLogin_Click, so a second login thread is
        /// not started while one is pending.
        /// </summary>
        object loginLock = new object();
        /// <summary>
        /// 验证码登陆
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCodeLogin_Click(object sender, RoutedEventArgs e)
        {
            var validationCodeVm = DataContext as ValidationCodeVM;
            // When the phone number is empty, the code check is skipped, so only one of these two
            // messages appears.
            validationCodeVm.ClearMistake(null);
            if (string.IsNullOrWhiteSpace(validationCodeVm.PhoneNumber))
            {
                validationCodeVm.PhoneNumberMistake = "手机号不能为空";
            }
            else
            {
                if (string.IsNullOrWhiteSpace(validationCodeVm.ValidationCode))
                {
                    validationCodeVm.ValidationCodeMistake = "验证码不能为空";
                }
            }
            if (!validationCodeVm.IsValid) return;

            var phoneNumber = validationCodeVm.PhoneNumber;
            var validationCode = validationCodeVm.ValidationCode;
            // Phone number and code are copied to locals first, so the worker thread does not read
            // the view model.
            lock (loginLock)
            {
                if (validationCodeVm.IsLogining) return;
                validationCodeVm.IsLogining = true;
                var validationCodeThread = new Thread(() =>
                {
                    var authenticationService = ServiceFactory.GetSerivce<IAuthenticationService>();
                    var loginDto = authenticationService.LoginByCode(phoneNumber, validationCode);

                    if (loginDto.Flag)
                    {

                        // Caching and recording the username happen on the worker thread, before
                        // any UI work is queued.
                        var commonService = ServiceFactory.GetSerivce<ICommonService>();
                        commonService.CacheCommonData();
                        DataConstants.Username = phoneNumber;
                        // InvokeAsync queues the window switch without blocking the worker. The
                        // failure branch uses Invoke, which waits.
                        this.Dispatcher.InvokeAsync(() =>
                        {
                            validationCodeVm.IsLogining = false;
                            var mainWindow = new MainWindow();
                            // MainWindow is assigned and shown before this page's window is
                            // closed, so the window being closed is no longer
                            // Application.Current.MainWindow.
                            Application.Current.MainWindow = mainWindow;
                            mainWindow.Show();
                            Window.GetWindow(this).Close();
                        });
                    }
                    else
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            validationCodeVm.IsLogining = false;
                            validationCodeVm.Mistake = loginDto.Mistake;
                        });
                    }
                });
                validationCodeThread.Start();
            }
        }
        /// <summary>
        /// Each tick pauses the timer, lowers the count and updates TimeNumber. The timer stops
        /// only once the count goes below zero. From 60, tick 60 reaches 0 and clears the text but
        /// re-arms the timer. Tick 61 gives -1, clears the text again and then leaves the timer
        /// stopped.
        /// </summary>
        private void CalcValidCodeTime(object state)
        {
            validTimer.Change(-1, -1);
            validCodeTimeValue--;
            this.Dispatcher.Invoke(() =>
            {
                var viewModel = DataContext as ValidationCodeVM;
                if (validCodeTimeValue > 0)
                {
                    viewModel.TimeNumber = validCodeTimeValue + "s";
                }
                else
                {
                    viewModel.TimeNumber = string.Empty;
                }
            });
            if (validCodeTimeValue < 0)
            {
                validTimer.Change(-1, -1);
            }
            else
            {
                validTimer.Change(1000, 1000);
            }
        }

        /// <summary>
        /// Clears only the phone number message and leaves the other mistake fields as they are.
        /// </summary>
        private void BtnClearPhoneNumberMistake_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as ValidationCodeVM;
            viewModel.PhoneNumberMistake = string.Empty;
        }

        private void BtnClearValidationCode_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as ValidationCodeVM;
            viewModel.ValidationCodeMistake = string.Empty;
        }
    }
}
