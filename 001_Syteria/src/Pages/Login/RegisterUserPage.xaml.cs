/*
 * Runs the registration page: it checks the phone number, verification code and both password
 * fields, and sends the registration to the purchaser service on a background thread. On success
 * it shows a modal alert, then moves the login frame to the password login page. Requesting a code
 * also starts a countdown. It counts down from 60 seconds and shows the time left through the view
 * model's TimeNumber. The send handler, the timer callback and the registration success path all
 * share validTimer and validCodeTimeValue, guarded by validTimerLock.
 */
using System;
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
    /// RegisterUserPage.xaml 的交互逻辑
    /// </summary>
    public partial class RegisterUserPage : UserControl
    {
        public RegisterUserPage()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Countdown timer, created on the first successful code request and reused for later
        /// requests. It is paused and stopped with Change(-1, -1) instead of being disposed.
        /// </summary>
        private Timer validTimer;
        /// <summary>
        /// Seconds left in the countdown. Each successful code request resets it to 60, each tick
        /// lowers it by one, and a successful registration forces it to 0.
        /// </summary>
        private int validCodeTimeValue = 60;
        /// <summary>
        /// Makes the timer callback's decrement and re-arm atomic with the registration path's
        /// forced stop.
        /// </summary>
        private readonly object validTimerLock = new object();

        private void BtnFindPassword_Click(object sender, RoutedEventArgs e)
        {
            PagesHelper.RedirectToPage("LoginFrame", "/Pages/Login/FindPasswordPage.xaml", this);
        }

        private void BtnPasswrodLogin_Click(object sender, RoutedEventArgs e)
        {
            PagesHelper.RedirectToPage("LoginFrame", "/Pages/Login/PasswordLoginPage.xaml", this);
        }

        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRegister_Click(object sender, RoutedEventArgs e)
        {
            // Each empty field writes its own message into the view model. When the phone number
            // is empty, the code check is skipped, so only the phone message appears for that
            // pair.
            var viewModel = DataContext as RegisterUserVM;
            viewModel.ClearMistake(null);

             var phoneNumber = viewModel.PhoneNumber;
            var password = viewModel.Password;
            var confirmPassword = viewModel.ConfirmPassword;
            var valideCode = viewModel.ValidationCode;
            if (string.IsNullOrWhiteSpace(phoneNumber))
            {
                viewModel.PhoneNumberMistake = "手机号不能为空";
            }
            else
            {
                if (string.IsNullOrWhiteSpace(valideCode))
                {
                    viewModel.ValidationCodeMistake = "验证码不能为空";
                }
            }
            if (string.IsNullOrWhiteSpace(password))
            {
                viewModel.PasswordMistake = "密码不能为空";
            }
            if (string.IsNullOrWhiteSpace(confirmPassword))
            {
                viewModel.ConfirmPasswordMistake = "确定密码不能为空";
            }
            // Both passwords are hashed before the comparison. The equality check therefore
            // compares digests, and the service receives only the hashes.
            password = CommonUtils.GenerateSha256(password);
            confirmPassword = CommonUtils.GenerateSha256(confirmPassword);
            if (password != confirmPassword)
            {
                viewModel.Mistake = "俩次密码不相等";
            }
            // All checks run before this return, so every failing field shows its message at the
            // same time.
            if (!viewModel.IsValid) return;

            // IsLogining is raised before the worker starts and is lowered on the UI thread in
            // both outcomes.
            viewModel.IsLogining = true;
            // The service call runs on its own thread to keep the UI responsive. The worker uses
            // the values captured above rather than rereading the view model.
            var registerThread = new Thread(() =>
            {
                var purchaserService = ServiceFactory.GetSerivce<IPurchaserService>();
                var registerDto = purchaserService.Register(phoneNumber, valideCode, password, confirmPassword);
                if (registerDto.Flag)
                {
                    // The view model, the timer and the alert window are touched from the worker
                    // thread, so this work is marshalled back to the UI thread.
                    this.Dispatcher.Invoke(() =>
                    {
                        viewModel.IsLogining = false;
                        if (validTimer != null)
                        {
                            // Setting the count to 0 under the lock means a tick already in
                            // progress sees a value of 0 or less and leaves the timer stopped.
                            lock (validTimerLock)
                            {
                                validCodeTimeValue = 0;
                                validTimer.Change(-1, -1);
                            }
                            viewModel.TimeNumber = string.Empty;
                        }
                        // ShowDialog blocks, so the redirect runs only after the user closes the
                        // alert.
                        var window = new AlertWindow();
                        window.HintText = "注册成功";
                        window.Owner = Window.GetWindow(this);
                        window.ShowDialog();
                        PagesHelper.RedirectToPage("LoginFrame", "/Pages/Login/PasswordLoginPage.xaml", this);
                    });
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                   {
                       viewModel.IsLogining = false;
                       viewModel.Mistake = registerDto.Mistake;
                   });
                }
            });
            registerThread.Start();
        }

        /// <summary>
        /// A null parameter does nothing here. Any other value is turned into the field name whose
        /// mistake the view model clears.
        /// </summary>
        public void ClearMistake(object commandParameter)
        {
            if (commandParameter != null)
            {
                var viewModel = DataContext as RegisterUserVM;
                var accessName = Convert.ToString(commandParameter);
                viewModel.ClearMistake(accessName);
            }
        }

        private void BtnHideMistake_Click(object sender, RoutedEventArgs e)
        {
            this.ClearMistake((sender as Button).CommandParameter);
        }

        private void PhoneNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.ClearMistake("PhoneNumber");
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            this.ClearMistake("Password");
        }

        private void ConfirmPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            this.ClearMistake("ConfirmPassword");
        }

        private void ValidationCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.ClearMistake("ValidationCode");
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Clears every input each time the control loads, so values typed on an earlier visit
            // do not carry over.
            var viewModel = DataContext as RegisterUserVM;
            viewModel.PhoneNumber = string.Empty;
            viewModel.Password = string.Empty;
            viewModel.ConfirmPassword = string.Empty;
            viewModel.ValidationCode = string.Empty;
        }

        /// <summary>
        /// 发送验证码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSendCode_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as RegisterUserVM;
            viewModel.PhoneNumberMistake = string.Empty;
            var phoneNumber = viewModel.PhoneNumber;
            if (string.IsNullOrWhiteSpace(phoneNumber))
            {
                viewModel.PhoneNumberMistake = "手机号不能为空";
                return;
            }
            // Staffer runs the DoExecute handler. The handler copies the service result into the
            // report with FromBaseDto.
            var staffer = new Staffer(this);
            staffer.DoExecute += (o, report) =>
            {
                var authenticationService = ServiceFactory.GetSerivce<IPurchaserService>();
                var validDto = authenticationService.GetRegisterValidCode(phoneNumber);
                if (validDto.Flag)
                {
                    // The countdown starts only after the service confirms the code was sent. A
                    // second request resets the count to 60 and restarts the existing timer.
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
        /// Runs once per second. Starting from 60, the first tick shows "59s". The sixtieth tick
        /// reaches 0, clears TimeNumber and leaves the timer stopped.
        /// </summary>
        private void CalcValidCodeTime(object state)
        {
            lock (validTimerLock)
            {
                // Pausing the timer before the work stops the next tick from running while
                // Dispatcher.Invoke is still waiting on the UI thread.
                validTimer.Change(-1, -1);
                validCodeTimeValue--;
            }
            this.Dispatcher.Invoke(() =>
            {
                var viewModel = DataContext as RegisterUserVM;
                if (validCodeTimeValue > 0)
                {
                    viewModel.TimeNumber = validCodeTimeValue + "s";
                }
                else
                {
                    viewModel.TimeNumber = string.Empty;
                }
            });
            // The count is rechecked under the lock because the registration success path may have
            // forced it to 0 during the UI update.
            lock (validTimerLock)
            {
                if (validCodeTimeValue <= 0)
                {
                    validTimer.Change(-1, -1);
                }
                else
                {
                    validTimer.Change(1000, 1000);
                }
            }
        }
    }
}
