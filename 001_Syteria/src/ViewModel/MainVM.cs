/*
 * 主窗口：登录的用户与采购商信息。
 */
using Syteria.Skin.Presentation;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 主窗口的数据
    /// </summary>
    public class MainVM : NotifyPropertyChanged
    {
        /// <summary>
        /// These are three text fields with change-only notification. EffectiveEndTime is a string,
        /// so it is shown as assigned, with no date parsing or formatting here.
        /// </summary>
        private string username;
        private string nickname;
        private string effectiveEndTime;

        public string Username
        {
            get { return username; }
            set
            {
                // Comparing before assigning avoids redundant notifications. String != is ordinal,
                // so a change of letter case alone still notifies.
                if (username != value)
                {
                    username = value;
                    OnPropertyChanged("Username");
                }
            }
        }

        public string Nickname
        {
            get { return nickname; }
            set
            {
                if (nickname != value)
                {
                    nickname = value;
                    OnPropertyChanged("Nickname");
                }
            }
        }

        /// <summary>
        /// Null and empty are different values here, so switching between them notifies.
        /// </summary>
        public string EffectiveEndTime
        {
            get { return effectiveEndTime; }
            set
            {
                if (effectiveEndTime != value)
                {
                    effectiveEndTime = value;
                    OnPropertyChanged("EffectiveEndTime");
                }
            }
        }
    }
}
