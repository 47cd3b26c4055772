/*
 * Lets the user pick single-volume values, which the storage obtain service returns as plain
 * numbers, while keeping earlier choices checked. Loading, the search button and a completed
 * store-create dialog all call Refresh. It parses the search text, queries the service and
 * rebuilds StorageSingleVolumeVmList on the dispatcher, checking values found in the list passed
 * to the constructor. The select-all check box copies IsSingleVolumeAll onto every item, and the
 * caller reads CheckedStorageSingleVolumeVmList after OkClick. DataContext must be a
 * TakeSearchSingleVolumeVM.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Syteria.Pages.Storage
{
    public partial class TakeSearchSingleVolumeDialog : UserControl
    {
        /// <summary>
        /// Values chosen before the dialog opened. They are matched against new items by Id, which
        /// holds the volume itself.
        /// </summary>
        List<TakeSearchSingleVolumeInfoVM> selectSearchStoreVmList;

        public event Action<TakeSearchSingleVolumeDialog> OkClick, CancelClick;

        public List<TakeSearchSingleVolumeInfoVM> CheckedStorageSingleVolumeVmList
        {
            get
            {
                TakeSearchSingleVolumeVM dataContext = DataContext as TakeSearchSingleVolumeVM;

                // Returns a fresh list of the items that are checked right now.
                return dataContext.StorageSingleVolumeVmList.Where(vm => vm.IsChecked).ToList();
            }
        }

        public TakeSearchSingleVolumeDialog(List<TakeSearchSingleVolumeInfoVM> selectSearchStoreVmList)
        {
            this.selectSearchStoreVmList = selectSearchStoreVmList;
            InitializeComponent();
        }

        public TakeSearchSingleVolumeDialog()
        {
            selectSearchStoreVmList = new List<TakeSearchSingleVolumeInfoVM>();
            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel only closes the dialog. No event is raised here.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);

            if (OkClick != null)
            {
                OkClick(this);
            }
        }

        private void CbProductSpecAll_Click(object sender, RoutedEventArgs e)
        {
        }

        private void BtnAddStore_Click(object sender, RoutedEventArgs e)
        {
            StorageStoreCreateDialog dialog = new StorageStoreCreateDialog();
            // A newly created store triggers a reload of the volume list.
            dialog.OkClick += dlg => { Refresh(); };

            SyteriaDialogHost.Show(dialog);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        public void Refresh()
        {
            TakeSearchSingleVolumeVM obtainSearchSingleVolumeVm = DataContext as TakeSearchSingleVolumeVM;
            // -1 is sent when the search box is blank or whitespace. Otherwise the text is parsed,
            // so "12.5" becomes 12.5.
            double searchSingleVolume = -1;

            if (!string.IsNullOrWhiteSpace(obtainSearchSingleVolumeVm.SearchSingleVolume))
            {
                if (!double.TryParse(obtainSearchSingleVolumeVm.SearchSingleVolume, out searchSingleVolume))
                {
                    // Text that is not a number ends the refresh before any query is made, leaving
                    // the current list unchanged.
                    return;
                }
            }

            var staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                IStorageObtainService storageObtainService = ServiceFactory.GetSerivce<IStorageObtainService>();
                RemoteCollection<double> singleVolumeList = storageObtainService.getSingleVolumes(searchSingleVolume, "", "");

                if (singleVolumeList.Flag)
                {
                    Dispatcher.Invoke(() =>
                    {
                        obtainSearchSingleVolumeVm.StorageSingleVolumeVmList.Clear();

                        foreach (double singleVolume in singleVolumeList)
                        {
                            TakeSearchSingleVolumeInfoVM storageStoreInfoVm = new TakeSearchSingleVolumeInfoVM(obtainSearchSingleVolumeVm);
                            // Id holds the number itself, so matching against earlier selections
                            // compares doubles exactly. SingleName is that number formatted with
                            // the current culture.
                            storageStoreInfoVm.Id = singleVolume;
                            storageStoreInfoVm.SingleName = Convert.ToString(singleVolume);

                            if (selectSearchStoreVmList.Any(vm => vm.Id == storageStoreInfoVm.Id))
                            {
                                storageStoreInfoVm.IsChecked = true;
                            }

                            obtainSearchSingleVolumeVm.StorageSingleVolumeVmList.Add(storageStoreInfoVm);
                        }
                    });
                }

                // d receives the result in every case. Only the list rebuild depends on Flag.
                d.FromBaseDto(singleVolumeList);
            };
            staffer.Start();
        }

        private void CbSingleVolumeAll_Click(object sender, RoutedEventArgs e)
        {
            TakeSearchSingleVolumeVM dataContext = DataContext as TakeSearchSingleVolumeVM;

            // Every listed item takes the select-all value from the view model.
            bool flag = dataContext.IsSingleVolumeAll;
            foreach (TakeSearchSingleVolumeInfoVM psvm in dataContext.StorageSingleVolumeVmList)
            {
                psvm.IsChecked = flag;
            }
        }
    }
}
