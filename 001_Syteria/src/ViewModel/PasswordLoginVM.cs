/*
 * 账号密码登录的表单。
 */

namespace Syteria.ViewModel
{
    /// <summary>
    /// 账号密码登录
    /// </summary>
    public class PasswordLoginVM : LoginFormVM
    {
        /// <summary>
        /// These are the backing fields for the three inputs. Each setter below skips equal values,
        /// so PropertyChanged fires only on a real change.
        /// </summary>
        private string username;
        private string password;
        private bool isRememberMe;

        public string Username
        {
            get { return username; }
            set
            {
                if (username != value)
                {
                    username = value;
                    OnPropertyChanged("Username");
                }
            }
        }

        public string Password
        {
            get { return password; }
            set
            {
                if (password != value)
                {
                    password = value;
                    OnPropertyChanged("Password");
                }
            }
        }

        public bool IsRememberMe
        {
            get { return isRememberMe; }
            set
            {
                if (isRememberMe != value)
                {
                    isRememberMe = value;
                    OnPropertyChanged("IsRememberMe");
                }
            }
        }

        /// <summary>
        /// The mistake text is not stored in this class. It is read and written through the
        /// inherited GetMistake and SetMistake under the key "Username", the same text as the
        /// property name.
        /// </summary>
        public string UsernameMistake
        {
            get { return GetMistake("Username"); }
            set { SetMistake("Username", value); }
        }

        /// <summary>
        /// This works the same way as UsernameMistake, under the key "Password".
        /// </summary>
        public string PasswordMistake
        {
            get { return GetMistake("Password"); }
            set { SetMistake("Password", value); }
        }
    }
}
