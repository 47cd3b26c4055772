/*
 * 验证码登录的表单。
 */

namespace Syteria.ViewModel
{
    /// <summary>
    /// 验证码登录
    /// </summary>
    public class ValidationCodeVM : LoginFormVM
    {
        private string phoneNumber;
        private string validationCode;

        public string PhoneNumber
        {
            get { return phoneNumber; }
            set
            {
                // Compares by string value before storing, so assigning the same text, or null
                // over null, raises no event.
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

        /// <summary>
        /// The key is the literal "PhoneNumber", the same text the PhoneNumber setter notifies
        /// with. The compiler does not tie the two strings together.
        /// </summary>
        public string PhoneNumberMistake
        {
            get { return GetMistake("PhoneNumber"); }
            set { SetMistake("PhoneNumber", value); }
        }

        /// <summary>
        /// Uses the same pattern, keyed by the literal "ValidationCode".
        /// </summary>
        public string ValidationCodeMistake
        {
            get { return GetMistake("ValidationCode"); }
            set { SetMistake("ValidationCode", value); }
        }
    }
}
