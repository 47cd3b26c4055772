/*
 * Runs the password-reset form. It asks the purchaser service for a reset code, counts the resend
 * time down once a second, checks the form and sends the reset to the authentication service on a
 * background thread. The view model in DataContext holds both the inputs and the error text for
 * each field, and editing a field clears that field's error through ClearMistake. validTimer,
 * validCodeTimeValue and validTimerLock are shared by three paths: the send-code handler starts
 * the countdown, the timer callback runs it, and a successful reset cuts it short.
 */
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Infrastructure;
using Syteria.Pages.Common;
using Syteria.ViewModel;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Login
{
    /// <summary>
    /// FindPasswordPage.xaml 的交互逻辑
    /// </summary>
    public partial class FindPasswordPage : UserControl
    {
        #region Constructors
        public FindPasswordPage()
        {
            InitializeComponent();
        }
        #endregion

        #region Constants and Fields

        /// <summary>
        /// Created on the first successful code request and reused after that; CalcValidCodeTime
        /// re-arms it one tick at a time.
        /// </summary>
        private Timer validTimer;
        /// <summary>
        /// Seconds left on the countdown that is shown through TimeNumber; set back to 60 on each
        /// later successful request and forced to 0 after a successful reset.
        /// </summary>
        private int validCodeTimeValue = 60;
        /// <summary>
        /// Guards validTimer.Change and validCodeTimeValue, which the timer thread and the UI
        /// thread both touch.
        /// </summary>
        private readonly object validTimerLock = new object();
        #endregion Constants and Fields

        #region Methods

        private void BtnPasswrodLogin_Click(object sender, RoutedEventArgs e)
        {
            PagesHelper.RedirectToPage("LoginFrame", "/Pages/Login/PasswordLoginPage.xaml", this);
        }

        private void BtnRegisterUser_Click(object sender, RoutedEventArgs e)
        {
            PagesHelper.RedirectToPage("LoginFrame", "/Pages/Login/RegisterUserPage.xaml", this);
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Sets every field error first and lets vm.IsValid decide, so several messages can show at
        /// once; the service call then runs on a new thread and its results come back to the UI
        /// through Dispatcher.Invoke.
        /// </summary>
        private void BtnFindPassword_Click(object sender, RoutedEventArgs e)
        {
            FindPasswordVM vm = this.DataContext as FindPasswordVM;
            vm.ClearMistake("");
            var phoneNumber = vm.PhoneNumber;
            var password = vm.Password;
            var confirmPassword = vm.ConfirmPassword;
            var valideCode = vm.ValidationCode;

            // The code field is checked only when a phone number is present, so an empty phone
            // with an empty code reports just the phone error.
            if (string.IsNullOrWhiteSpace(phoneNumber))
            {
                vm.PhoneNumberMistake = "手机号不能为空";
            }
            else if (string.IsNullOrWhiteSpace(valideCode))
            {
                vm.ValidationCodeMistake = "验证码不能为空";
            }

            if (string.IsNullOrWhiteSpace(password))
            {
                vm.PasswordMistake = "密码不能为空";
            }

            if (string.IsNullOrWhiteSpace(confirmPassword))
            {
                vm.ConfirmPasswordMistake = "确定密码不能为空";
            }

            // Both entries are hashed before they are compared; equal text gives equal hashes, so
            // the mismatch check works on the same hashed values that are sent to the service.
            password = Syteria.Biz.Utils.CommonUtils.GenerateSha256(password);
            confirmPassword = Syteria.Biz.Utils.CommonUtils.GenerateSha256(confirmPassword);

            if (password != confirmPassword)
            {
                vm.Mistake = "俩次密码不相等";
            }

            // Returning here leaves IsLogining false, so nothing is sent while the view model
            // reports invalid input.
            if (vm.IsValid == false)
            {
                return;
            }
            // Set before the thread starts and cleared on both result paths inside the dispatcher.
            vm.IsLogining = true;
            Thread threadLogin = new Thread(() =>
            {

                // Runs on the background thread, so the service call does not block the UI thread.
                IAuthenticationService authenticationService = ServiceFactory.GetSerivce<IAuthenticationService>();

                var result = authenticationService.FindPassword(phoneNumber, valideCode, password, confirmPassword);
                if (result.Flag == true)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        vm.IsLogining = false;
                        // validTimer is null when no code was sent from this page; otherwise the
                        // count is set to zero and the timer is stopped, so the countdown text
                        // disappears.
                        if (validTimer != null)
                        {
                            lock (validTimerLock)
                            {
                                validCodeTimeValue = 0;
                                validTimer.Change(-1, -1);
                            }
                            vm.TimeNumber = string.Empty;
                        }

                        //提示框
                        AlertWindow wd = new AlertWindow();
                        wd.HintText = "修改成功";
                        wd.Owner = Window.GetWindow(this);
                        // ShowDialog blocks until the alert closes, so the redirect to the login
                        // page happens only after the user dismisses it.
                        wd.ShowDialog();
                        PagesHelper.RedirectToPage("LoginFrame", "/Pages/Login/PasswordLoginPage.xaml", this);
                    });
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        vm.IsLogining = false;
                        // The service's message goes into the general error, and the button state
                        // is restored first.
                        vm.Mistake = result.Mistake;
                    });
                }
            });
            threadLogin.Start();
        }

        /// <summary>
        /// A null parameter is ignored; otherwise the string key names the field whose error is
        /// cleared, for example "PhoneNumber" from PhoneNumber_TextChanged.
        /// </summary>
        public void ClearMistake(object commandParameter)
        {
            if (commandParameter != null)
            {
                FindPasswordVM vm = this.DataContext as FindPasswordVM;
                string key = Convert.ToString(commandParameter);
                vm.ClearMistake(key);
            }
        }



        private void BtnHideMistake_Click(object sender, RoutedEventArgs e)
        {
            // The button's CommandParameter carries the field key, so one handler can serve the
            // hide buttons of different fields.
            ClearMistake((sender as Button).CommandParameter);
        }

        private void PhoneNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            ClearMistake("PhoneNumber");
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ClearMistake("Password");
        }

        private void ConfirmPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ClearMistake("ConfirmPassword");
        }

        private void ValidationCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            ClearMistake("ValidationCode");
        }

        /// <summary>
        /// Blanks all four inputs each time the control loads, so coming back to this page starts
        /// from an empty form.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            FindPasswordVM vm = this.DataContext as FindPasswordVM;
            vm.PhoneNumber = string.Empty;
            vm.Password = string.Empty;
            vm.ConfirmPassword = string.Empty;
            vm.ValidationCode = string.Empty;

        }
        /// <summary>
        /// Only the phone number is required. The request runs through a Staffer, whose DoExecute
        /// handler calls the service and hands the result to the handler's second argument through
        /// FromBaseDto.
        /// </summary>
        private void BtnSendCode_Click(object sender, RoutedEventArgs e)
        {
            FindPasswordVM vm = this.DataContext as FindPasswordVM;
            vm.PhoneNumberMistake = string.Empty;
            var phoneNumber = vm.PhoneNumber;

            if (string.IsNullOrWhiteSpace(phoneNumber))
            {
                vm.PhoneNumberMistake = "手机号不能为空";
                return;
            }
            Staffer humanResource = new Staffer(this);
            humanResource.DoExecute += (o, d) =>
            {
                IPurchaserService purchaserService = ServiceFactory.GetSerivce<IPurchaserService>();
                var flag = purchaserService.GetForgetPasswordValidCode(phoneNumber);
                if (flag.Flag)
                {
                    // A successful request starts the countdown: the first time it creates the
                    // timer with a 1-second due time, and later times it resets the count to 60
                    // and re-arms the timer.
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
                d.FromBaseDto(flag);

            };
            humanResource.Start();


        }
        /// <summary>
        /// Each tick first disarms the timer so that ticks cannot overlap while Invoke waits on the
        /// UI thread, then lowers the count, updates TimeNumber, and either re-arms for another
        /// second or stops. Example: with a count of 60 the tick shows "59s"; with a count of 1 it
        /// drops to 0, TimeNumber becomes empty and the timer stays stopped.
        /// </summary>
        private void CalcValidCodeTime(object state)
        {
            lock (validTimerLock)
            {
                validTimer.Change(-1, -1);
                validCodeTimeValue--;
            }
            this.Dispatcher.Invoke(() =>
           {
               FindPasswordVM vm = this.DataContext as FindPasswordVM;
               if (validCodeTimeValue > 0)
               {
                   vm.TimeNumber = validCodeTimeValue.ToString() + "s";
               }
               else
               {
                   vm.TimeNumber = string.Empty;
               }
           });

            // Checked again under the lock because a successful reset may have set the count to 0
            // during the UI update.
            lock (validTimerLock)
            {
                if (validCodeTimeValue <= 0)
                {
                    validTimer.Change(-1, -1);
                    return;
                }
                validTimer.Change(1000, 1000);
            }
        }
        #endregion Methods
    }
}
