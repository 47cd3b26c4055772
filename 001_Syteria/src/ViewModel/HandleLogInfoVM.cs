/*
 * 操作日志的一行。
 */
using Syteria.Skin.Presentation;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 操作日志
    /// </summary>
    public class HandleLogInfoVM : NotifyPropertyChanged
    {
        /// <summary>
        /// These are the backing fields for four properties. Each setter assigns and notifies only
        /// when the value differs, so repeated identical assignments cause no refresh.
        /// </summary>
        private long id;
        private string typeCodeName;
        private string handleTime;
        private string description;

        public long Id
        {
            get { return id; }
            set
            {
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// String != is ordinal, so a change in letter case alone still counts as a change and
        /// notifies.
        /// </summary>
        public string TypeCodeName
        {
            get { return typeCodeName; }
            set
            {
                if (typeCodeName != value)
                {
                    typeCodeName = value;
                    OnPropertyChanged("TypeCodeName");
                }
            }
        }

        /// <summary>
        /// HandleTime is kept as text, so it is shown exactly as supplied; no parsing or formatting
        /// happens here.
        /// </summary>
        public string HandleTime
        {
            get { return handleTime; }
            set
            {
                if (handleTime != value)
                {
                    handleTime = value;
                    OnPropertyChanged("HandleTime");
                }
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                if (description != value)
                {
                    description = value;
                    OnPropertyChanged("Description");
                }
            }
        }
    }
}
