/*
 * Resets an account password inside a dialog. On load it fetches the purchaser's username into the
 * view model's phone number. The code button checks the phone field, requests a code and starts a
 * countdown shown in TimeNumber. OK validates the whole form, hashes both passwords and submits
 * them with the code. Remote calls run through Staffer, off the UI thread. The countdown timer and
 * counter are shared by the timer callback, the code button and Unloaded, and the timer is guarded
 * by timerLock.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Syteria.Biz.Utils;

namespace Syteria.Pages.Common
{
    public partial class SafeSetupDialog : UserControl
    {
        /// <summary>
        /// Created on the first successful code request and reused after that; null means no
        /// countdown is live.
        /// </summary>
        private Timer validTimer;
        private readonly object timerLock = new object();

        public SafeSetupDialog()
        {
            InitializeComponent();
            this.Unloaded += SafeSetupDialog_Unloaded;
        }

        /// <summary>
        /// Disposing the timer, resetting the counter to 60 and clearing the display make a
        /// reopened dialog start fresh.
        /// </summary>
        private void SafeSetupDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            lock (timerLock)
            {
                if (validTimer != null)
                {
                    validTimer.Dispose();
                    validTimer = null;
                }
                validCodeTimeValue = 60;
            }
            SafeSetupVM safeSetupVm = this.DataContext as SafeSetupVM;
            if (safeSetupVm != null)
            {
                safeSetupVm.TimeNumber = string.Empty;
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Any binding error under GridForm ends the click here without a message.
            formValidationErrors = GridForm.UpdateControlBindingSources();
            if (formValidationErrors != null && formValidationErrors.Count > 0)
            {
                return;
            }
            SafeSetupVM safeSetupVm = this.DataContext as SafeSetupVM;
            string phoneNumber = safeSetupVm.PhoneNumber;
            string password = safeSetupVm.Password;
            string confirmPassword = safeSetupVm.ConfirmPassword;
            string valideCode = safeSetupVm.ValidationCode;

            // Equal inputs give equal hashes, so the comparison matches a plain-text comparison,
            // and only the hashes are submitted.
            password = CommonUtils.GenerateSha256(password);
            confirmPassword = CommonUtils.GenerateSha256(confirmPassword);
            if (password != confirmPassword)
            {
                SyteriaDialogHost.Show(null, new AlertBox("俩次密码不相等"));
                return;
            }



            // The lambda uses locals read before the thread starts, so the worker thread does not
            // read the view model for its inputs.
            Staffer staffer1 = new Staffer(this);

            staffer1.DoExecute += (o, d) =>
            {
                IAuthenticationService authenticationService = ServiceFactory.GetSerivce<IAuthenticationService>();
                FindPasswordDto findPasswordDto = authenticationService.FindPassword(phoneNumber, valideCode, password, confirmPassword);
                if (findPasswordDto.Flag)
                {
                    // On success the dialog is closed through the Dispatcher, before Staffer
                    // raises its events.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
                    }));
                }
                // A failed result flows into Staffer's error dialogs through the report.
                d.FromBaseDto(findPasswordDto);
            };
            staffer1.Start();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SafeSetupVM safeSetupVm = this.DataContext as SafeSetupVM;
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                IPurchaserService purchaserService = ServiceFactory.GetSerivce<IPurchaserService>();
                PurchaserDto purchaserDto = purchaserService.GetPurchasernfo();
                if (purchaserDto.Flag)
                {
                    safeSetupVm.PhoneNumber = purchaserDto.Username;
                }
                d.FromBaseDto(purchaserDto);
            };
            staffer.Start();
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        /// <summary>
        /// 文本框改变
        /// </summary>
        private void Text_OnTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// 发送验证码
        /// </summary>
        private void BtnValidCode_Click(object sender, RoutedEventArgs e)
        {
            // Validates only the phone text box, since the tree walk includes its root, so empty
            // password fields do not block sending a code.
            formValidationErrors = TxtPhoneNumber.UpdateControlBindingSources();
            if (formValidationErrors != null && formValidationErrors.Count > 0)
            {
                return;
            }
            SafeSetupVM safeSetupVm = this.DataContext as SafeSetupVM;
            string phoneNumber = safeSetupVm.PhoneNumber;
            if (string.IsNullOrWhiteSpace(phoneNumber))
            {
                SyteriaDialogHost.Show(null, new AlertBox("手机号不能为空"));
                return;
            }

            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                IPurchaserService purchaserService = ServiceFactory.GetSerivce<IPurchaserService>();
                BaseDto baseDto = purchaserService.GetForgetPasswordValidCode(phoneNumber);
                if (baseDto.Flag)
                {
                    lock (timerLock)
                    {
                        if (validTimer == null)
                        {
                            // The first tick comes after 1000 ms and then every 1000 ms. A
                            // repeated request resets the counter to 60 and reschedules the
                            // existing timer.
                            validTimer = new Timer(CalcValidCodeTime, null, 1000, 1000);
                        }
                        else
                        {
                            validCodeTimeValue = 60;
                            validTimer.Change(1000, 1000);
                        }
                    }
                }
                d.FromBaseDto(baseDto);
            };
            staffer.Start();
        }
        /// <summary>
        /// Seconds left in the countdown, counted down by CalcValidCodeTime.
        /// </summary>
        int validCodeTimeValue = 60;
        private System.Collections.Generic.Dictionary<DependencyObject, ValidationError> formValidationErrors;

        /// <summary>
        /// Each tick pauses the timer so ticks cannot overlap during the blocking UI update, then
        /// decrements and displays the counter. From 60 the first tick shows "59s". At 0 the
        /// display clears and the timer is rescheduled once more, and at -1 it stops.
        /// </summary>
        private void CalcValidCodeTime(object state)
        {
            lock (timerLock)
            {
                if (validTimer == null)
                {
                    return;
                }
                // Change(-1, -1) is Timeout.Infinite for both values and halts callbacks until the
                // timer is rescheduled.
                validTimer.Change(-1, -1);
            }
            validCodeTimeValue--;
            this.Dispatcher.Invoke(new Action(() =>
            {
                SafeSetupVM safeSetupVm = this.DataContext as SafeSetupVM;
                if (validCodeTimeValue > 0)
                {
                    safeSetupVm.TimeNumber = validCodeTimeValue.ToString() + "s";
                }
                else
                {
                    safeSetupVm.TimeNumber = string.Empty;
                }
            }));
            lock (timerLock)
            {
                // Unloaded may have disposed the timer and set it to null during the UI update.
                // The check avoids calling Change on a disposed timer, which throws.
                if (validTimer == null)
                {
                    return;
                }
                if (validCodeTimeValue < 0)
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
