/*
 * 备忘录详情：内容、提醒的日期和时间、是否提醒、提前多久与重复频率。
 */
using Syteria.Skin.Presentation;
using System;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 备忘录详情
    /// </summary>
    public class MemoDetailVM : NotifyPropertyChanged
    {
        /// <summary>
        /// These are the backing fields for nine properties, each with a compare-then-notify
        /// setter. The alert time is split into a nullable date and separate hour and minute
        /// strings.
        /// </summary>
        private long id;
        private string contentText;
        private DateTime? alertDate;
        private string alertHour;
        private string alertMinute;
        private bool isAlert;
        private double aheadTime;
        private int frequency;
        private string addTime;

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

        public string ContentText
        {
            get { return contentText; }
            set
            {
                if (contentText != value)
                {
                    contentText = value;
                    OnPropertyChanged("ContentText");
                }
            }
        }

        /// <summary>
        /// DateTime equality compares ticks only. Assigning the same instant with a different Kind
        /// is treated as unchanged, so the stored Kind stays as it was. Null against null is also
        /// equal.
        /// </summary>
        public DateTime? AlertDate
        {
            get { return alertDate; }
            set
            {
                if (alertDate != value)
                {
                    alertDate = value;
                    OnPropertyChanged("AlertDate");
                }
            }
        }

        /// <summary>
        /// Hour and minute are strings, so no range is checked here. Any text, including empty, is
        /// accepted and notified.
        /// </summary>
        public string AlertHour
        {
            get { return alertHour; }
            set
            {
                if (alertHour != value)
                {
                    alertHour = value;
                    OnPropertyChanged("AlertHour");
                }
            }
        }

        public string AlertMinute
        {
            get { return alertMinute; }
            set
            {
                if (alertMinute != value)
                {
                    alertMinute = value;
                    OnPropertyChanged("AlertMinute");
                }
            }
        }

        /// <summary>
        /// IsAlert is a separate flag. The date and time fields keep their values when it is turned
        /// off.
        /// </summary>
        public bool IsAlert
        {
            get { return isAlert; }
            set
            {
                if (isAlert != value)
                {
                    isAlert = value;
                    OnPropertyChanged("IsAlert");
                }
            }
        }

        /// <summary>
        /// AheadTime is a double compared with !=. NaN never equals itself, so assigning NaN
        /// notifies every time, even when NaN is already stored.
        /// </summary>
        public double AheadTime
        {
            get { return aheadTime; }
            set
            {
                if (aheadTime != value)
                {
                    aheadTime = value;
                    OnPropertyChanged("AheadTime");
                }
            }
        }

        /// <summary>
        /// Frequency is an int that defaults to 0; this class attaches no mapping to its values.
        /// </summary>
        public int Frequency
        {
            get { return frequency; }
            set
            {
                if (frequency != value)
                {
                    frequency = value;
                    OnPropertyChanged("Frequency");
                }
            }
        }

        /// <summary>
        /// AddTime is text, unlike AlertDate, so it is shown exactly as supplied.
        /// </summary>
        public string AddTime
        {
            get { return addTime; }
            set
            {
                if (addTime != value)
                {
                    addTime = value;
                    OnPropertyChanged("AddTime");
                }
            }
        }
    }
}
