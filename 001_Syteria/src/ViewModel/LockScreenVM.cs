/*
 * 锁屏对话框：解锁时输入的密码。
 */
using Syteria.Skin.Presentation;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 锁屏
    /// </summary>
    public class LockScreenVM : NotifyPropertyChanged
    {
        private string password;

        public string Password
        {
            get { return password; }
            set
            {
                // The setter notifies only on a real change. The password stays in a plain string
                // field for as long as this object lives.
                if (password != value)
                {
                    password = value;
                    OnPropertyChanged("Password");
                }
            }
        }
    }
}
