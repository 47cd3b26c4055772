/*
 * Lets a purchasing company view and edit its profile, with province, city and district picked
 * from three linked drop-downs. Navigating to the page starts loadCompanyInfo, which fetches the
 * saved profile, fills the region lists through LoadProvince, LoadCity and LoadDistrict, and then
 * copies the values into the CompanyInfoVM set as DataContext. Each list is refreshed from the
 * server again when its drop-down opens, using the code of the selection one level up. Picking a
 * new province or city enables the next box and blanks the code below it. BtnSave_Click checks the
 * form and the phone, then sends the fields through a Staffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Biz.Utils;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;

namespace Syteria.Pages.Settings.CompanyInfo
{
    public partial class CompanyInfoPage : UserControl,IPage
    {
        public CompanyInfoPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Nothing is sent while any bound field reports a validation error. A blank phone is
        /// allowed, but a non-blank one must pass CheckUtils.CheckPhone. The field values are
        /// copied into locals on the UI thread, so the DoExecute handler sends them as they were at
        /// click time. The success hint appears only when Flag is true, while d.FromBaseDto
        /// receives the result either way.
        /// </summary>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            var bindingErrors = GridForm.UpdateBindingSources();
            if (bindingErrors.Count > 0)
            {
                return;
            }
            var vm = DataContext as CompanyInfoVM;
            string companyName = vm.CompanyName;
            string companyContact = vm.CompanyContact;
            string companyDetailAddress = vm.CompanyDetailAddress;
            string companyPhone = vm.CompanyPhone;
            if (!string.IsNullOrWhiteSpace(companyPhone) && !CheckUtils.CheckPhone(companyPhone))
            {
                SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                return;
            }
            string provinceCode = vm.SelectProvinceCode;
            string cityCode = vm.SelectCityCode;
            string districtCode = vm.SelectDistrictCode;
            var staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                ISettingsServicie settingsServicie = ServiceFactory.GetSerivce<ISettingsServicie>();
                var baseDto = settingsServicie.SavePurchaserCompanyInfo(companyName,
                                                                        companyPhone, provinceCode,
                                                                        cityCode, districtCode, companyDetailAddress,
                                                                        companyContact);
                if (baseDto.Flag)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        SyteriaAlertHost.Show(new HintBox("保存成功"));
                    }));
                }
                d.FromBaseDto(baseDto);
            };
            staffer.Start();
        }

        #region impl of IPage interface
        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
            
        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
           
        }

        /// <summary>
        /// This is the only IPage member that does any work, so each navigation to the page reloads
        /// the profile and region lists from the server.
        /// </summary>
        public void OnNavigatedTo(NavigationEventArgs e)
        {
            loadCompanyInfo();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
           
        }

        #endregion

        private void CLBoxProvince_OnDropDown(object sender, RoutedEventArgs e)
        {
            LoadProvince();
        }

        /// <summary>
        /// The city list depends on the province, so nothing loads while no province is selected.
        /// SelectedItem is read inside Dispatcher.Invoke so the control is touched on the UI
        /// thread.
        /// </summary>
        private void CLBoxCtiy_OnDropDown(object sender, RoutedEventArgs e)
        {
            RegionVM regionVm = null;
            Dispatcher.Invoke(new Action(() =>
            {
                if (CLBoxProvince.SelectedItem != null)
                {
                    regionVm = CLBoxProvince.SelectedItem as RegionVM;
                }
            }));
            if (regionVm != null)
            {
                LoadCity(regionVm.Code);
            }
        }

        /// <summary>
        /// This works like the city handler, one level down: the districts are loaded for the
        /// selected city's code, or not at all.
        /// </summary>
        private void CLBoxDistrict_OnDropDown(object sender, RoutedEventArgs e)
        {
            RegionVM regionVm = null;
            Dispatcher.Invoke(new Action(() =>
            {
                if (CLBoxCtiy.SelectedItem != null)
                {
                    regionVm = CLBoxCtiy.SelectedItem as RegionVM;
                }
            }));
            if (regionVm != null)
            {
                LoadDistrict(regionVm.Code);
            }
        }


        /// <summary>
        /// 执行加载>>
        /// LoadCompanyInfo
        /// 终端用户公司名称
        /// </summary>
        private void loadCompanyInfo()
        {
            // The region lists are filled before the codes are assigned, so the boxes can already
            // hold the saved items when their selected codes are set. The city list loads only
            // when both the province and city codes are non-blank, and the district list only when
            // both the city and district codes are. A blank saved city therefore leaves the city
            // list untouched.
            var staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                ISettingsServicie settingsServicie = ServiceFactory.GetSerivce<ISettingsServicie>();
                PurchaserCompanyInfoDto purchaserCompanyInfoDto=settingsServicie.GetPurchaserCompanyInfo();
                string provinceCode = purchaserCompanyInfoDto.ProvinceCode;
                string cityCode = purchaserCompanyInfoDto.CityCode;
                string districtCode = purchaserCompanyInfoDto.DistrictCode;
                LoadProvince();
                if (!string.IsNullOrWhiteSpace(provinceCode) && !string.IsNullOrWhiteSpace(cityCode))
                {
                    LoadCity(provinceCode);
                }
                if (!string.IsNullOrWhiteSpace(cityCode) && !string.IsNullOrWhiteSpace(districtCode)) 
                {
                    LoadDistrict(cityCode);
                }
                // The codes are set in the order province, then city, then district. If setting
                // the province changes the province box's selection, its SelectionChanged handler
                // blanks SelectCityCode, so the city code must be assigned after it. The same
                // holds between city and district.
                Dispatcher.Invoke(new Action(() =>
                {
                    var vm = DataContext as CompanyInfoVM;
                    vm.CompanyContact = purchaserCompanyInfoDto.CompanyContact;
                    vm.CompanyName = purchaserCompanyInfoDto.CompanyName;
                    vm.CompanyPhone = purchaserCompanyInfoDto.CompanyPhone;
                    vm.CompanyDetailAddress = purchaserCompanyInfoDto.CompanyDetailAddress;
                    vm.SelectProvinceCode = purchaserCompanyInfoDto.ProvinceCode;
                    vm.SelectCityCode = purchaserCompanyInfoDto.CityCode;
                    vm.SelectDistrictCode = purchaserCompanyInfoDto.DistrictCode;
                    vm.CompanyContact = purchaserCompanyInfoDto.CompanyContact;
                }));
                d.FromBaseDto(purchaserCompanyInfoDto);
            };
            staffer.Start();
        }

        /// <summary>
        /// 加载省
        /// </summary>
        private void LoadProvince()
        {
            ICommonService commonServicie = ServiceFactory.GetSerivce<ICommonService>();
            RemoteCollection<RegionDto> regionDtoList = commonServicie.GetProvince();
            if (regionDtoList.Flag && regionDtoList.Count > 0)
            {
                // Dispatcher.Invoke makes the bound collection change on the UI thread, whichever
                // thread calls this method.
                Dispatcher.Invoke(new Action(() =>
                {
                    var vm = DataContext as CompanyInfoVM;
                    // The first pass adds only codes not already listed, so repeated drop-downs
                    // don't create duplicates and existing RegionVM objects keep their identity.
                    foreach (RegionDto regionDto in regionDtoList)
                    {
                        if (vm.ProvinceVMList.Any(regionVM => regionVM.Code == regionDto.Code))
                        {
                            continue;
                        }
                        var regionVm = new RegionVM();
                        regionVm.Code = regionDto.Code;
                        regionVm.Name = regionDto.Name;
                        vm.ProvinceVMList.Add(regionVm);
                    }
                    // The second pass removes entries whose code the server no longer sends.
                    // Example: the list holds A and B and the server returns B and C; the first
                    // pass adds C, giving A, B, C, and this pass removes A, giving B, C.
                    for (int i = 0; i < vm.ProvinceVMList.Count; i++)
                    {
                        RegionVM regionVm = vm.ProvinceVMList[i];
                        if (regionDtoList.Any(dto => dto.Code == regionVm.Code))
                        {
                            continue;
                        }
                        vm.ProvinceVMList.Remove(regionVm);
                        // After Remove, the next item shifts into slot i, so i steps back to check
                        // that slot again instead of skipping it.
                        i--;
                    }
                }));
            }
        }

        /// <summary>
        /// This is the same add-missing, remove-stale merge as LoadProvince, applied to CityVMList
        /// for one province's code. A failed or empty reply keeps the previous cities.
        /// </summary>
        private void LoadCity(string provinceCode)
        {
            ICommonService commonServicie = ServiceFactory.GetSerivce<ICommonService>();
            RemoteCollection<RegionDto> regionDtoList = commonServicie.GetCity(provinceCode);
            if (regionDtoList.Flag && regionDtoList.Count > 0)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    var vm = DataContext as CompanyInfoVM;
                    foreach (RegionDto regionDto in regionDtoList)
                    {
                        if (vm.CityVMList.Any(regionVM => regionVM.Code == regionDto.Code))
                        {
                            continue;
                        }
                        var regionVm = new RegionVM();
                        regionVm.Code = regionDto.Code;
                        regionVm.Name = regionDto.Name;
                        vm.CityVMList.Add(regionVm);
                    }
                    for (int i = 0; i < vm.CityVMList.Count; i++)
                    {
                        RegionVM regionVm = vm.CityVMList[i];
                        if (regionDtoList.Any(dto => dto.Code == regionVm.Code))
                        {
                            continue;
                        }
                        vm.CityVMList.Remove(regionVm);
                        i--;
                    }
                }));
            }
        }

        /// <summary>
        /// This is the same merge again, applied to DistrictVMList for one city's code.
        /// </summary>
        private void LoadDistrict(string cityCode)
        {
            ICommonService commonServicie = ServiceFactory.GetSerivce<ICommonService>();
            RemoteCollection<RegionDto> regionDtoList = commonServicie.GetDistrict(cityCode);
            if (regionDtoList.Flag && regionDtoList.Count > 0)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    var vm = DataContext as CompanyInfoVM;
                    foreach (RegionDto regionDto in regionDtoList)
                    {
                        if (vm.DistrictVMList.Any(regionVM => regionVM.Code == regionDto.Code))
                        {
                            continue;
                        }
                        var regionVm = new RegionVM();
                        regionVm.Code = regionDto.Code;
                        regionVm.Name = regionDto.Name;
                        vm.DistrictVMList.Add(regionVm);
                    }
                    for (int i = 0; i < vm.DistrictVMList.Count; i++)
                    {
                        RegionVM regionVm = vm.DistrictVMList[i];
                        if (regionDtoList.Any(dto => dto.Code == regionVm.Code))
                        {
                            continue;
                        }
                        vm.DistrictVMList.Remove(regionVm);
                        i--;
                    }
                }));
            }
        }

        /// <summary>
        /// The city box is usable only while a province is selected. The city code is blanked on
        /// every province change, so a city from the previous province is not kept with the new
        /// one.
        /// </summary>
        private void CLBoxProvince_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CLBoxProvince.SelectedItem != null)
            {
                CLBoxCtiy.IsEnabled = true;
            }
            else
            {
                CLBoxCtiy.IsEnabled = false;
            }
            (DataContext as CompanyInfoVM).SelectCityCode = string.Empty;
        }

        /// <summary>
        /// The district box is usable only while a city is selected. The district code is blanked
        /// on every city change, matching the province-to-city rule.
        /// </summary>
        private void CLBoxCtiy_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CLBoxCtiy.SelectedItem != null)
            {
                CLBoxDistrict.IsEnabled = true;
            }
            else
            {
                CLBoxDistrict.IsEnabled = false;
            }
            (DataContext as CompanyInfoVM).SelectDistrictCode = string.Empty;
           
        }

        private void CLBoxDistrict_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
        }
    }
}
