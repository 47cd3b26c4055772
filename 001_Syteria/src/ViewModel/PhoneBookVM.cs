/*
 * 通讯录：分组、联系人与它们的编辑。
 */
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 通讯录
    /// </summary>
    public class PhoneBookVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Both lists are get-only and created once. Refill them in place so bindings keep the same
        /// collection.
        /// </summary>
        public ObservableCollection<PhoneBookGroupVM> GroupVmList { get; } = new ObservableCollection<PhoneBookGroupVM>();

        public ObservableCollection<PhoneBookUserVM> UserVmList { get; } = new ObservableCollection<PhoneBookUserVM>();

        private long phoneBookGroupId;
        /// <summary>
        /// Unlike the other forms' setters, this one raises PropertyChanged on every assignment,
        /// even when the value is unchanged.
        /// </summary>
        public long PhoneBookGroupId
        {
            get { return phoneBookGroupId; }
            set { phoneBookGroupId = value; OnPropertyChanged("PhoneBookGroupId"); }
        }

        /// <summary>
        /// Keyword is a plain auto-property, so setting it raises no notice.
        /// </summary>
        public string Keyword { get; set; }
    }

    /// <summary>
    /// 通讯录分组
    /// </summary>
    public class PhoneBookGroupVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Group and contact rows are plain auto-properties with no change notice. Edits made after
        /// binding do not appear in the view.
        /// </summary>
        public long GroupId { get; set; }

        public string GroupName { get; set; }
    }

    /// <summary>
    /// 联系人
    /// </summary>
    public class PhoneBookUserVM : NotifyPropertyChanged
    {
        public long Id { get; set; }

        public string Username { get; set; }

        public string Phone { get; set; }

        /// <summary>
        /// A contact carries both GroupId and GroupName. Nothing here keeps the name in step with
        /// the id.
        /// </summary>
        public long GroupId { get; set; }

        public string GroupName { get; set; }
    }

    /// <summary>
    /// 分组的新建与修改
    /// </summary>
    public class PhoneBookGroupDetailVM : RequiredFieldsVM
    {
        /// <summary>
        /// Only GroupName is required. When it is null, empty or only spaces, the base class
        /// reports "分组名称不能为空" for it.
        /// </summary>
        public PhoneBookGroupDetailVM() : base(new[] { "GroupName" }, new[] { "分组名称" }) { }

        private long groupId;
        public long GroupId
        {
            get { return groupId; }
            set { groupId = value; OnPropertyChanged("GroupId"); }
        }

        private string groupName;
        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; OnPropertyChanged("GroupName"); }
        }
    }

    /// <summary>
    /// 联系人的新建与修改
    /// </summary>
    public class PhoneBookUserDetailVM : NotifyPropertyChanged
    {
        /// <summary>
        /// This class derives from NotifyPropertyChanged, not RequiredFieldsVM, so it gets none of
        /// the required-field messages. Like the group form, its setters notify on every
        /// assignment.
        /// </summary>
        private long id;
        public long Id
        {
            get { return id; }
            set { id = value; OnPropertyChanged("Id"); }
        }

        private string username;
        public string Username
        {
            get { return username; }
            set { username = value; OnPropertyChanged("Username"); }
        }

        private string phone;
        public string Phone
        {
            get { return phone; }
            set { phone = value; OnPropertyChanged("Phone"); }
        }

        private long groupId;
        public long GroupId
        {
            get { return groupId; }
            set { groupId = value; OnPropertyChanged("GroupId"); }
        }

        /// <summary>
        /// This is its own group list, separate from PhoneBookVM.GroupVmList, so it has to be
        /// filled separately.
        /// </summary>
        public ObservableCollection<PhoneBookGroupVM> GroupVmList { get; } = new ObservableCollection<PhoneBookGroupVM>();
    }
}
