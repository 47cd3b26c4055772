/*
 * 收购商管理：列表页的查询条件与列表，编辑对话框的表单。
 */
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 收购商列表
    /// </summary>
    public class ManagerShipperVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Only the two search fields notify; PageIndex is a plain auto-property starting at 1.
        /// </summary>
        private string searchShipperName;
        private string searchEnabled;

        public int PageIndex { get; set; } = 1;

        /// <summary>
        /// These setters notify on every assignment, even when the value is unchanged.
        /// </summary>
        public string SearchShipperName { get { return searchShipperName; } set { searchShipperName = value; OnPropertyChanged("SearchShipperName"); } }

        /// <summary>
        /// ""：全部，"True"：启用，"False"：禁止
        /// </summary>
        public string SearchEnabled { get { return searchEnabled; } set { searchEnabled = value; OnPropertyChanged("SearchEnabled"); } }

        /// <summary>
        /// The list is created once and get-only, so results are reloaded into this same
        /// collection.
        /// </summary>
        public ObservableCollection<ShipperVM> ShipperVMList { get; } = new ObservableCollection<ShipperVM>();
    }

    /// <summary>
    /// 编辑收购商
    /// </summary>
    public class ManagerShipperDetailVM : RequiredFieldsVM
    {
        /// <summary>
        /// Only "ShipperName" is passed as required, with its label. Phone and Address are not
        /// listed, and the string must match the property name below.
        /// </summary>
        public ManagerShipperDetailVM() : base(new[] { "ShipperName" }, new[] { "配送员名称" }) { }

        private string shipperName;
        private string phone;
        private string address;

        /// <summary>
        /// Id, like Enabled, is a plain auto-property and raises no notification.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// These setters call OnPropertyChanged without comparing old and new values.
        /// </summary>
        public string ShipperName { get { return shipperName; } set { shipperName = value; OnPropertyChanged("ShipperName"); } }

        public string Phone { get { return phone; } set { phone = value; OnPropertyChanged("Phone"); } }

        public string Address { get { return address; } set { address = value; OnPropertyChanged("Address"); } }

        /// <summary>
        /// 与表单上默认选中的“启用”一致
        /// </summary>
        public bool Enabled { get; set; } = true;
    }
}
