/*
 * Shows the price of each product specification in one price template and saves edited prices back
 * to the settings service. Refresh loads all templates in a Staffer job, picks one, copies its
 * fields into SpecPriceTemplateVm and its specification rows into the relation list on the UI
 * thread. Saving turns the rows into DTOs, serializes them to JSON, Base64-encodes the UTF-8 bytes
 * and sends that string with the id of the template shown. The service reply decides whether a
 * success hint appears, and a successful job reloads the page. The text box handlers keep a price
 * cell from being left blank.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Settings.UnitPrice
{
    public partial class UnitPricePage : UserControl, IPage
    {
        public UnitPricePage()
        {
            InitializeComponent();
        }

        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {

        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            Refresh();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        /// <summary>
        /// Same load pattern as the volume page, but the reply is a list of templates and only one
        /// template's rows are shown.
        /// </summary>
        public void Refresh()
        {
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                var client = ServiceFactory.GetSerivce<ISettingsServicie>();
                var specificationGroupDtoList = client.GetSpecPriceTemplate();
                this.Dispatcher.Invoke(() =>
                {
                    UnitPriceVM vm = this.DataContext as UnitPriceVM;
                    // Rows are cleared before the null and empty check, so a null or empty reply
                    // leaves no rows.
                    vm.SpecPriceTemplateRelationVmList.Clear();
                    if (specificationGroupDtoList != null && specificationGroupDtoList.Count > 0)
                    {
                        // The template marked Choosed wins; with none marked, the one with the
                        // lowest Id is used. For templates with Ids 3 and 1, neither marked,
                        // template 1 is shown; if template 5 is marked, template 5 is shown
                        // whatever the other Ids are.
                        var specPriceTemplateDto = specificationGroupDtoList.FirstOrDefault(dto => dto.Choosed);
                        if (specPriceTemplateDto == null)
                        {
                            specPriceTemplateDto = specificationGroupDtoList.OrderBy(dto => dto.Id).FirstOrDefault();
                        }
                        // When no template is picked, SpecPriceTemplateVm is not replaced and
                        // keeps what it held before, while the relation rows are still cleared.
                        if(specPriceTemplateDto != null)
                        {
                            vm.SpecPriceTemplateVm = new SpecPriceTemplateVM();
                            vm.SpecPriceTemplateVm.Id = specPriceTemplateDto.Id;
                            vm.SpecPriceTemplateVm.TemplateName = specPriceTemplateDto.TemplateName;
                            vm.SpecPriceTemplateVm.TemplateType = specPriceTemplateDto.TemplateType;
                            vm.SpecPriceTemplateVm.Enabled = specPriceTemplateDto.Enabled;
                            vm.SpecPriceTemplateVm.Choosed = specPriceTemplateDto.Choosed;


                            // Each relation row keeps its own Id and SpecificationId, and the save
                            // sends both back.
                            var list = specPriceTemplateDto.SpecPriceTemplateRelationList;
                            foreach (var item in list)
                            {
                                var specPriceTemplateRelationVm = new SpecPriceTemplateRelationVM();
                                specPriceTemplateRelationVm.Id = item.Id;
                                specPriceTemplateRelationVm.SpecificationId = item.SpecificationId;
                                specPriceTemplateRelationVm.SpecificationName = item.SpecificationName;
                                specPriceTemplateRelationVm.Price = item.Price;
                                vm.SpecPriceTemplateRelationVmList.Add(specPriceTemplateRelationVm);
                            }

                        }
                      
                    }
                });
                // The full template list, not only the one shown, is passed to FromBaseDto.
                d.FromBaseDto(specificationGroupDtoList);
            };
            staffer.Start();
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            UnitPriceVM vm = this.DataContext as UnitPriceVM;
            // The template id and the row list are read when the button is clicked, so the job
            // works from values fixed at that moment.
            long templateId = vm.SpecPriceTemplateVm.Id;
            List<SpecPriceTemplateRelationDto> specPriceTemplateRelationDtoList = new List<SpecPriceTemplateRelationDto>();
            foreach (var item in vm.SpecPriceTemplateRelationVmList)
            {
                var specPriceTemplateRelationDto = new SpecPriceTemplateRelationDto();
                specPriceTemplateRelationDto.Id = item.Id;
                specPriceTemplateRelationDto.SpecificationId = item.SpecificationId;
                specPriceTemplateRelationDto.SpecificationName = item.SpecificationName;
                // A price with no value is sent as 0.
                specPriceTemplateRelationDto.Price = item.Price.GetValueOrDefault();
                specPriceTemplateRelationDtoList.Add(specPriceTemplateRelationDto);
            }

            // The rows travel as one string: Newtonsoft JSON, then UTF-8 bytes, then Base64. An
            // empty row list becomes "[]" and is sent as "W10=".
            string specPriceTemplateRelationJson = JsonConvert.SerializeObject(specPriceTemplateRelationDtoList);
            string specPriceTemplateRelationBase64 = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(specPriceTemplateRelationJson));

            Staffer staffer = new Staffer(this);
            // A successful job reloads the templates, so the grid shows the prices the service now
            // holds.
            staffer.OnSuccess += (control, o) =>
            {
                this.Refresh();
            };
            staffer.DoExecute += (o, d) =>
            {
                var client = ServiceFactory.GetSerivce<ISettingsServicie>();
                BaseDto backDto = client.SaveSpecPriceTemplateRelation(templateId,specPriceTemplateRelationBase64);
               
                // The success hint depends only on the reply's Flag and is shown through the
                // Dispatcher on the UI thread; the reply is always passed to FromBaseDto.
                if (backDto.Flag)
                {
                   
                    this.Dispatcher.Invoke(() =>
                    {
                        SyteriaAlertHost.Show(new HintBox("保存成功"));
                    });
                }

                d.FromBaseDto(backDto);
            };
            staffer.Start();
        }

        /// <summary>
        /// Selecting all the text on focus lets a typed price replace the old one.
        /// </summary>
        private void TxtbVolume_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox txb = sender as TextBox;
            txb.SelectAll();
        }

        /// <summary>
        /// Although named for volume, this handler sets the row's Price: a cell cleared and left
        /// becomes 0 instead of empty.
        /// </summary>
        private void TxtbVolume_LostFocus(object sender,RoutedEventArgs e)
        {
            TextBox txb = sender as TextBox;
            if(string.IsNullOrWhiteSpace(txb.Text))
            {
                SpecPriceTemplateRelationVM svm = txb.DataContext as SpecPriceTemplateRelationVM;
                svm.Price = 0;
            }
        }

    }
}
