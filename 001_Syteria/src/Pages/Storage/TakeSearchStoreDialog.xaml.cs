/*
 * Lets the user pick storage stores found by keyword, while keeping earlier choices checked.
 * Loading, the search button and a completed store-create dialog all call Refresh. It reads
 * SearchKeyword, asks the storage service for matching stores and rebuilds StorageStoreVmList on
 * the dispatcher, checking each store whose Id is in the list given to the constructor. The
 * select-all check box copies IsStoreAll onto every store, and the caller reads
 * CheckedStorageStoresList after OkClick. DataContext must be a TakeSearchStoreVM.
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
    public partial class TakeSearchStoreDialog : UserControl
    {
        /// <summary>
        /// Stores chosen before this dialog opened. The list is only read, to re-check stores with
        /// matching Ids.
        /// </summary>
        List<TakeSearchStorageStoreVM> selectSearchStoreVmList;

        public event Action<TakeSearchStoreDialog> OkClick, CancelClick;

        public List<TakeSearchStorageStoreVM> CheckedStorageStoresList
        {
            get
            {
                TakeSearchStoreVM dataContext = DataContext as TakeSearchStoreVM;

                // Builds a new list on every read, holding only the stores that are currently
                // checked.
                return dataContext.StorageStoreVmList.Where(vm => vm.IsChecked).ToList();
            }
        }

        public TakeSearchStoreDialog(List<TakeSearchStorageStoreVM> selectSearchStoreVmList)
        {
            this.selectSearchStoreVmList = selectSearchStoreVmList;
            InitializeComponent();
        }

        public TakeSearchStoreDialog()
        {
            // An empty list means no store starts checked.
            selectSearchStoreVmList = new List<TakeSearchStorageStoreVM>();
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
            TakeSearchStoreVM dataContext = DataContext as TakeSearchStoreVM;

            // Copies IsStoreAll from the view model onto every listed store.
            bool flag = dataContext.IsStoreAll;
            foreach (TakeSearchStorageStoreVM psvm in dataContext.StorageStoreVmList)
            {
                psvm.IsChecked = flag;
            }
        }

        private void BtnAddStore_Click(object sender, RoutedEventArgs e)
        {
            StorageStoreCreateDialog dialog = new StorageStoreCreateDialog();
            // A newly created store triggers a reload so that it appears in the list.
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
            TakeSearchStoreVM obtainSearchStoreVm = DataContext as TakeSearchStoreVM;
            // The keyword is read before the Staffer work is set up, so the query uses the text as
            // it stood when the refresh began.
            string searchKeyword = obtainSearchStoreVm.SearchKeyword;

            var staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                IStorageService storageService = ServiceFactory.GetSerivce<IStorageService>();
                RemoteCollection<StorageDto> storageDtoList = storageService.GetAll(searchKeyword);

                // Only a result with Flag set replaces the list. Otherwise the previous stores
                // stay shown.
                if (storageDtoList.Flag)
                {
                    // The bound collection is cleared and refilled inside Dispatcher.Invoke, so
                    // every change to it runs on the UI thread.
                    Dispatcher.Invoke(() =>
                    {
                        obtainSearchStoreVm.StorageStoreVmList.Clear();

                        foreach (StorageDto storageDto in storageDtoList)
                        {
                            TakeSearchStorageStoreVM storageStoreVm = new TakeSearchStorageStoreVM(obtainSearchStoreVm);
                            storageStoreVm.Id = storageDto.Id;
                            storageStoreVm.StoreName = storageDto.Name;
                            storageStoreVm.StoreLocation = storageDto.Location;
                            storageStoreVm.Description = storageDto.Description;

                            // Check state comes only from the constructor list, so ticks made
                            // since opening are dropped whenever the list reloads.
                            if (selectSearchStoreVmList.Any(vm => vm.Id == storageStoreVm.Id))
                            {
                                storageStoreVm.IsChecked = true;
                            }

                            obtainSearchStoreVm.StorageStoreVmList.Add(storageStoreVm);
                        }
                    });
                }

                // d receives the result whether or not Flag was set.
                d.FromBaseDto(storageDtoList);
            };
            staffer.Start();
        }
    }
}
