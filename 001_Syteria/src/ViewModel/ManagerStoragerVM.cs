/*
 * 冷库客户管理：列表页的查询条件与列表，编辑对话框的表单。
 */
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 客户列表
    /// </summary>
    public class ManagerStoragerVM : NotifyPropertyChanged
    {
        /// <summary>
        /// This is the search state for the list. None of these auto-properties notify, and
        /// PageIndex starts at 1.
        /// </summary>
        public int PageIndex { get; set; } = 1;

        public string SearchKeyword { get; set; }

        public string StartDateTime { get; set; }

        public string EndDateTime { get; set; }

        /// <summary>
        /// 入库次数区间，形如 "1-10"
        /// </summary>
        public string BizCountValue { get; set; }

        /// <summary>
        /// The list is built once and get-only, so each query refills this collection.
        /// </summary>
        public ObservableCollection<StorageCustomerVM> StorageCustomerVMList { get; } = new ObservableCollection<StorageCustomerVM>();
    }

    /// <summary>
    /// 客户
    /// </summary>
    public class StorageCustomerVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Each object is one list row. No property notifies, so later edits to a shown row do not
        /// refresh it.
        /// </summary>
        public long Id { get; set; }

        public string CustomName { get; set; }

        public string CustomPhone { get; set; }

        /// <summary>
        /// ObtainCount is a long count, while ObtainVolume and ObtainTunnage are double.
        /// </summary>
        public long ObtainCount { get; set; }

        public double ObtainVolume { get; set; }

        public double ObtainTunnage { get; set; }

        public string ObtainLastTime { get; set; }
    }

    /// <summary>
    /// 编辑客户
    /// </summary>
    public class ManagerStoragerDetailVM : RequiredFieldsVM
    {
        /// <summary>
        /// Registers "CustomName" with its label. Only this field is passed as required, and the
        /// string must match the property name below.
        /// </summary>
        public ManagerStoragerDetailVM() : base(new[] { "CustomName" }, new[] { "姓名" }) { }

        private string customName;
        private string customPhone;
        private string description;

        public long Id { get; set; }

        /// <summary>
        /// These setters notify on every assignment without comparing values.
        /// </summary>
        public string CustomName { get { return customName; } set { customName = value; OnPropertyChanged("CustomName"); } }

        public string CustomPhone { get { return customPhone; } set { customPhone = value; OnPropertyChanged("CustomPhone"); } }

        public string Description { get { return description; } set { description = value; OnPropertyChanged("Description"); } }
    }
}
