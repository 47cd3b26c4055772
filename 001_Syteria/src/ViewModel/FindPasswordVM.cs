/*
 * 找回密码的表单：验证码登录的字段（手机号、验证码）加上新密码与确认密码。
 */

namespace Syteria.ViewModel
{
    /// <summary>
    /// 找回密码
    /// </summary>
    public class FindPasswordVM : ValidationCodeVM
    {
        private string password;
        private string confirmPassword;

        public string Password
        {
            get { return password; }
            set
            {
                // The setter compares first, so assigning the same text again raises no
                // notification.
                if (password != value)
                {
                    password = value;
                    OnPropertyChanged("Password");
                }
            }
        }

        public string ConfirmPassword
        {
            get { return confirmPassword; }
            set
            {
                if (confirmPassword != value)
                {
                    confirmPassword = value;
                    OnPropertyChanged("ConfirmPassword");
                }
            }
        }

        /// <summary>
        /// The mistake is stored under the bare field name "Password". LoginFormVM.SetMistake
        /// notifies key + "Mistake", which for this key gives "PasswordMistake", this property's
        /// own name, so any new key must keep that pairing.
        /// </summary>
        public string PasswordMistake
        {
            get { return GetMistake("Password"); }
            set { SetMistake("Password", value); }
        }

        /// <summary>
        /// The same pairing applies here: key "ConfirmPassword" is notified as
        /// "ConfirmPasswordMistake".
        /// </summary>
        public string ConfirmPasswordMistake
        {
            get { return GetMistake("ConfirmPassword"); }
            set { SetMistake("ConfirmPassword", value); }
        }
    }
}
