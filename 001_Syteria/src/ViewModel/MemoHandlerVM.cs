/*
 * 备忘录列表。
 */
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 备忘录列表
    /// </summary>
    public class MemoHandlerVM : NotifyPropertyChanged
    {
        /// <summary>
        /// The list is get-only and created once, so reloading means clearing and refilling this
        /// collection.
        /// </summary>
        public ObservableCollection<MemoInfoVM> MemoInfoVmList { get; } = new ObservableCollection<MemoInfoVM>();
    }

    /// <summary>
    /// 一条备忘
    /// </summary>
    public class MemoInfoVM : NotifyPropertyChanged
    {
        public long Id { get; set; }

        public string Content { get; set; }

        /// <summary>
        /// AlertDate and AlertTime are display strings here, unlike the DateTime? and hour/minute
        /// fields of MemoDetailVM. No property on this row notifies.
        /// </summary>
        public string AlertDate { get; set; }

        public string AlertTime { get; set; }

        public bool IsAlert { get; set; }

        public string AddTime { get; set; }
    }
}
