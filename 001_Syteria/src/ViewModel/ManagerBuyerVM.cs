/*
 * 买货方管理：列表页的查询条件与列表，编辑对话框的表单。
 */
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 买货方列表
    /// </summary>
    public class ManagerBuyerVM : NotifyPropertyChanged
    {
        /// <summary>
        /// The search fields are plain auto-properties with no notification. The date bounds are
        /// text, not DateTime, so any parsing is left to the code that reads them.
        /// </summary>
        public string SearchKeyword { get; set; }

        public string StartDateTime { get; set; }

        public string EndDateTime { get; set; }

        public ObservableCollection<BuyerVM> BuyerVMList { get; } = new ObservableCollection<BuyerVM>();
    }

    /// <summary>
    /// 编辑买货方
    /// </summary>
    public class ManagerBuyerDetailVM : RequiredFieldsVM
    {
        /// <summary>
        /// The first array names the property "BuyerName", spelled exactly as the property below;
        /// the second gives its label. Keep this string in step with the property name.
        /// </summary>
        public ManagerBuyerDetailVM() : base(new[] { "BuyerName" }, new[] { "名称" }) { }

        private string buyerName;
        private string phone;
        private string description;

        public long Id { get; set; }

        public string BuyerName { get { return buyerName; } set { buyerName = value; OnPropertyChanged("BuyerName"); } }

        public string Phone { get { return phone; } set { phone = value; OnPropertyChanged("Phone"); } }

        public string Description { get { return description; } set { description = value; OnPropertyChanged("Description"); } }
    }
}
