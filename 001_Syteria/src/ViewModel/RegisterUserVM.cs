/*
 * 注册用户的表单。
 */

namespace Syteria.ViewModel
{
    /// <summary>
    /// 注册用户
    /// </summary>
    public class RegisterUserVM : LoginFormVM
    {
        private string phoneNumber;
        private string password;
        private string confirmPassword;
        private string validationCode;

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

        public string PhoneNumberMistake
        {
            get { return GetMistake("PhoneNumber"); }
            set { SetMistake("PhoneNumber", value); }
        }

        public string PasswordMistake
        {
            get { return GetMistake("Password"); }
            set { SetMistake("Password", value); }
        }

        public string ConfirmPasswordMistake
        {
            get { return GetMistake("ConfirmPassword"); }
            set { SetMistake("ConfirmPassword", value); }
        }

        public string ValidationCodeMistake
        {
            get { return GetMistake("ValidationCode"); }
            set { SetMistake("ValidationCode", value); }
        }
    }
}
