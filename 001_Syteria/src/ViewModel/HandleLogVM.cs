/*
 * 操作日志对话框：查询条件（日期、类型）、页码和日志列表。
 */
using Syteria.Skin.Presentation;
using System;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 操作日志
    /// </summary>
    public class HandleLogVM : NotifyPropertyChanged
    {
        private DateTime? addTime;
        private string typeCode;

        /// <summary>
        /// AddTime is nullable. The lifted != treats two nulls as equal, so clearing an already
        /// empty date raises no notification.
        /// </summary>
        public DateTime? AddTime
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

        public string TypeCode
        {
            get { return typeCode; }
            set
            {
                if (typeCode != value)
                {
                    typeCode = value;
                    OnPropertyChanged("TypeCode");
                }
            }
        }

        /// <summary>
        /// PageIndex starts at 1. As a plain auto-property, it raises no notification when changed.
        /// </summary>
        public int PageIndex { get; set; } = 1;

        /// <summary>
        /// The log list is get-only and built once, so paging refills this same collection.
        /// </summary>
        public ObservableCollection<HandleLogInfoVM> HandleLogInfoVmList { get; } = new ObservableCollection<HandleLogInfoVM>();
    }
}
