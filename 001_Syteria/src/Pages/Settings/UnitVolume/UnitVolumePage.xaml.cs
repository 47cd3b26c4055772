/*
 * Lists every product specification with its volume, lets the user edit the volumes in place and
 * sends the whole list back to the settings service. Refresh fetches the list in a Staffer job and
 * rebuilds the UnitVolumeVM collection on the UI thread. The save button copies that collection
 * into DTOs, posts them, shows a hint when the service reports success and then calls Refresh so
 * the grid shows what the service stored. The two text box handlers keep a volume cell from being
 * left blank.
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
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Settings.UnitVolume
{
    public partial class UnitVolumePage : UserControl, IPage
    {
        public UnitVolumePage()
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
        /// Called on every navigation to the page. The collection is cleared before the null and
        /// empty check, so a null or empty reply leaves an empty grid rather than the rows from the
        /// last load.
        /// </summary>
        public void Refresh()
        {
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                var client = ServiceFactory.GetSerivce<ISettingsServicie>();
                var specificationVolumeDtoList = client.GetUnitSpecificationVolume();
                // Changes to the bound collection go through the page's Dispatcher so they run on
                // the UI thread that owns the grid.
                this.Dispatcher.Invoke(() =>
                {
                    UnitVolumeVM vm = this.DataContext as UnitVolumeVM;
                    vm.SpecificationVolumeVmList.Clear();
                    if (specificationVolumeDtoList != null && specificationVolumeDtoList.Count > 0)
                    {
                        foreach (var item in specificationVolumeDtoList)
                        {
                            var specificationVolumeVm = new SpecificationVolumeVM();
                            specificationVolumeVm.SpecificationId = item.SpecificationId;
                            specificationVolumeVm.SpecificationName = item.SpecificationName;
                            specificationVolumeVm.Volume = item.Volume;

                            vm.SpecificationVolumeVmList.Add(specificationVolumeVm);
                        }
                    }
                });
                // The fetched list is passed to FromBaseDto after the view model has been rebuilt.
                d.FromBaseDto(specificationVolumeDtoList);
            };
            staffer.Start();
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            UnitVolumeVM vm = this.DataContext as UnitVolumeVM;
            // The DTO list is built here, before the job starts, so the job sends a snapshot of
            // the grid and never reads the bound collection itself.
            List<SpecificationVolumeDto> specificationVolumeDtoList = new List<SpecificationVolumeDto>();
            foreach (var item in vm.SpecificationVolumeVmList)
            {
                var specificationVolumeDto = new SpecificationVolumeDto();
                specificationVolumeDto.SpecificationId = item.SpecificationId;
                specificationVolumeDto.SpecificationName = item.SpecificationName;
                // A row whose volume has no value is sent as 0.
                specificationVolumeDto.Volume = item.Volume.GetValueOrDefault();
                specificationVolumeDtoList.Add(specificationVolumeDto);
            }
            Staffer staffer = new Staffer(this);
            // After a successful save the page reloads from the service, replacing the edited rows
            // with the stored ones.
            staffer.OnSuccess += (control, o) =>
            {
                this.Refresh();
            };
            staffer.DoExecute += (o, d) =>
            {
                var client = ServiceFactory.GetSerivce<ISettingsServicie>();
                BaseDto backDto = client.SaveUnitSpecificationVolume(specificationVolumeDtoList);
               
                // The hint only appears when the reply's Flag is true, and it is shown through the
                // Dispatcher on the UI thread; either way the reply is passed to FromBaseDto.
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
        /// Selecting all the text on focus lets a typed number replace the old value instead of
        /// being added to it.
        /// </summary>
        private void TxtbVolume_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox txb = sender as TextBox;
            txb.SelectAll();
        }

        /// <summary>
        /// A cell left blank is written back as 0 in its row's view model, so clearing 12.5 and
        /// tabbing away leaves Volume at 0 rather than empty.
        /// </summary>
        private void TxtbVolume_LostFocus(object sender,RoutedEventArgs e)
        {
            TextBox txb = sender as TextBox;
            if(string.IsNullOrWhiteSpace(txb.Text))
            {
                SpecificationVolumeVM svm = txb.DataContext as SpecificationVolumeVM;
                svm.Volume = 0;
            }
        }

    }
}
