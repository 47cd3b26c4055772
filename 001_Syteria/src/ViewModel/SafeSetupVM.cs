/*
 * 安全设置：手机号、验证码与新密码。
 */
using Syteria.Skin.Presentation;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 安全设置
    /// </summary>
    public class SafeSetupVM : NotifyPropertyChanged
    {
        private string phoneNumber;
        private string validationCode;
        private string password;
        private string confirmPassword;
        private string timeNumber;

        public string PhoneNumber
        {
            get { return phoneNumber; }
            set
            {
                if (phoneNumber != value)
                {
                    phoneNumber = value;
                    OnPropertyChanged("PhoneNumber");
                }
            }
        }

        public string ValidationCode
        {
            get { return validationCode; }
            set
            {
                if (validationCode != value)
                {
                    validationCode = value;
                    OnPropertyChanged("ValidationCode");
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

        public string TimeNumber
        {
            get { return timeNumber; }
            set
            {
                if (timeNumber != value)
                {
                    timeNumber = value;
                    OnPropertyChanged("TimeNumber");
                }
            }
        }
    }
}
