/*
 * 公司信息：名称、联系人、电话、省市区与详细地址。
 */
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 公司信息
    /// </summary>
    public class CompanyInfoVM : NotifyPropertyChanged
    {
        private string companyName;
        private string companyContact;
        private string companyPhone;
        private string companyDetailAddress;
        private string selectProvinceCode;
        private string selectCityCode;
        private string selectDistrictCode;

        /// <summary>
        /// These setters call OnPropertyChanged on every assignment, even when the new value equals
        /// the old one. The string passed must stay identical to the property name, or bindings to
        /// it are not told of the change.
        /// </summary>
        public string CompanyName { get { return companyName; } set { companyName = value; OnPropertyChanged("CompanyName"); } }

        public string CompanyContact { get { return companyContact; } set { companyContact = value; OnPropertyChanged("CompanyContact"); } }

        public string CompanyPhone { get { return companyPhone; } set { companyPhone = value; OnPropertyChanged("CompanyPhone"); } }

        public string CompanyDetailAddress { get { return companyDetailAddress; } set { companyDetailAddress = value; OnPropertyChanged("CompanyDetailAddress"); } }

        /// <summary>
        /// The three Select…Code properties hold codes as strings. Nothing in this class ties them
        /// to the region lists below, so keeping a selected code consistent with those lists is up
        /// to the caller.
        /// </summary>
        public string SelectProvinceCode { get { return selectProvinceCode; } set { selectProvinceCode = value; OnPropertyChanged("SelectProvinceCode"); } }

        public string SelectCityCode { get { return selectCityCode; } set { selectCityCode = value; OnPropertyChanged("SelectCityCode"); } }

        public string SelectDistrictCode { get { return selectDistrictCode; } set { selectDistrictCode = value; OnPropertyChanged("SelectDistrictCode"); } }

        /// <summary>
        /// Each region list is get-only and created once with the object, so it is refilled in
        /// place rather than replaced.
        /// </summary>
        public ObservableCollection<RegionVM> ProvinceVMList { get; } = new ObservableCollection<RegionVM>();

        public ObservableCollection<RegionVM> CityVMList { get; } = new ObservableCollection<RegionVM>();

        public ObservableCollection<RegionVM> DistrictVMList { get; } = new ObservableCollection<RegionVM>();
    }
}
