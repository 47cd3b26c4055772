/*
 * 农户管理：列表页的查询条件与列表，编辑对话框的表单。
 */
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 农户列表
    /// </summary>
    public class ManagerFarmerVM : NotifyPropertyChanged
    {
        /// <summary>
        /// PageIndex starts at 1. Like the other search fields, it raises no notification.
        /// </summary>
        public int PageIndex { get; set; } = 1;

        public string SearchKeyword { get; set; }

        public string StartDateTime { get; set; }

        public string EndDateTime { get; set; }

        /// <summary>
        /// 交易次数区间，形如 "1-10"
        /// </summary>
        public string BizCountValue { get; set; }

        /// <summary>
        /// This list is get-only and built once, so a new query refills it in place.
        /// </summary>
        public ObservableCollection<FarmerVM> FarmerVMList { get; } = new ObservableCollection<FarmerVM>();
    }

    /// <summary>
    /// 农户
    /// </summary>
    public class FarmerVM : NotifyPropertyChanged
    {
        /// <summary>
        /// This is row data only. None of these auto-properties notify, so a row already shown does
        /// not refresh when one of them changes. BizCount is a long, while volume and money are
        /// double.
        /// </summary>
        public long Id { get; set; }

        public string Name { get; set; }

        public string PhoneNumber { get; set; }

        public long BizCount { get; set; }

        public double BizVolume { get; set; }

        public double BizMoney { get; set; }

        public string BizLastTime { get; set; }

        public bool Enabled { get; set; }
    }

    /// <summary>
    /// 编辑农户
    /// </summary>
    public class ManagerFarmerDetailVM : RequiredFieldsVM
    {
        /// <summary>
        /// Registers "FarmerName" with its label. The string must match the property name below.
        /// </summary>
        public ManagerFarmerDetailVM() : base(new[] { "FarmerName" }, new[] { "姓名" }) { }

        private string farmerName;
        private string phone;
        private string description;

        /// <summary>
        /// Id is not in the required list and raises no notification.
        /// </summary>
        public long Id { get; set; }

        public string FarmerName { get { return farmerName; } set { farmerName = value; OnPropertyChanged("FarmerName"); } }

        public string Phone { get { return phone; } set { phone = value; OnPropertyChanged("Phone"); } }

        public string Description { get { return description; } set { description = value; OnPropertyChanged("Description"); } }
    }
}
