/*
 * Lets the user pick storage stores inside a SyteriaDialogHost dialog. When the control loads,
 * when Search is clicked, or after a store is created through StorageStoreCreateDialog, Refresh
 * fetches the stores matching the keyword and rebuilds StorageStoreVmList. Stores whose Id is in
 * the list given to the constructor come back checked. The DataContext must be a
 * StatisticsSearchStoreVM, and OkClick fires after the dialog closes, with handlers reading the
 * choice from CheckedStorageStoresList.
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

namespace Syteria.Pages.Storage
{
    /// <summary>
    /// StatisticsSearchStoreDialog.xaml 的交互逻辑
    /// </summary>
    public partial class StatisticsSearchStoreDialog : UserControl
    {
        public event Action<StatisticsSearchStoreDialog> OkClick;

        public event Action<StatisticsSearchStoreDialog> CancelClick;

        /// <summary>
        /// Earlier selection from the caller; only its Id values are used, to pre-check stores on
        /// each reload.
        /// </summary>
        private List<StatisticsSearchStorageStoreVM> selectSearchStoreVmList;

        /// <summary>
        /// Built fresh on every read from the checked items of StorageStoreVmList.
        /// </summary>
        public List<StatisticsSearchStorageStoreVM> CheckedStorageStoresList
        {
            get
            {
                StatisticsSearchStoreVM vm = this.DataContext as StatisticsSearchStoreVM;
                return vm.StorageStoreVmList.Where(x => x.IsChecked).ToList();
            }
        }

        /// <summary>
        /// Stored before InitializeComponent so it is in place when Loaded calls Refresh; the list
        /// is kept by reference.
        /// </summary>
        public StatisticsSearchStoreDialog(List<StatisticsSearchStorageStoreVM> selectSearchStoreVmList)
        {
            this.selectSearchStoreVmList = selectSearchStoreVmList;
            InitializeComponent();
        }

        public StatisticsSearchStoreDialog()
        {
            this.selectSearchStoreVmList = new List<StatisticsSearchStorageStoreVM>();
            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The dialog closes before OkClick is raised, and the null check skips raising when
            // nobody subscribed.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            if (OkClick != null)
            {
                OkClick(this);
            }
        }

        /// <summary>
        /// Copies IsStoreAll onto every store; e.g. true checks all stores, including those outside
        /// the earlier selection.
        /// </summary>
        private void CbProductSpecAll_Click(object sender, RoutedEventArgs e)
        {
            StatisticsSearchStoreVM vm = this.DataContext as StatisticsSearchStoreVM;
            bool flag = vm.IsStoreAll;
            foreach (StatisticsSearchStorageStoreVM spec in vm.StorageStoreVmList)
            {
                spec.IsChecked = flag;
            }
        }

        private void BtnAddStore_Click(object sender, RoutedEventArgs e)
        {
            // Once the new store is saved, the list is reloaded with the current keyword so the
            // store can show up.
            StorageStoreCreateDialog dlg = new StorageStoreCreateDialog();
            dlg.OkClick += delegate
            {
                Refresh();
            };
            SyteriaDialogHost.Show(null, dlg);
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
            StatisticsSearchStoreVM vm = this.DataContext as StatisticsSearchStoreVM;
            // The keyword is captured before the work starts, so later edits to the search box do
            // not change this query.
            string keyword = vm.SearchKeyword;

            Staffer staffer = new Staffer(this);
            staffer.DoExecute += delegate (object o, Staffer.StafferReport d)
            {
                IStorageService storageService = ServiceFactory.GetSerivce<IStorageService>();
                RemoteCollection<StorageDto> storageDtoList = storageService.GetAll(keyword);
                // On failure the existing list stays as it was; the result is still reported
                // below.
                if (storageDtoList.Flag)
                {
                    this.Dispatcher.Invoke(new Action(
                        delegate()
                        {
                            // Cleared and rebuilt under Dispatcher.Invoke on the control's thread;
                            // new items are checked only by Id match with the constructor list, so
                            // ticks made since opening are not carried over.
                            vm.StorageStoreVmList.Clear();

                            foreach (StorageDto dto in storageDtoList)
                            {
                                StatisticsSearchStorageStoreVM storageStoreVm = new StatisticsSearchStorageStoreVM(vm);
                                storageStoreVm.Id = dto.Id;
                                storageStoreVm.StoreName = dto.Name;
                                storageStoreVm.StoreLocation = dto.Location;
                                storageStoreVm.Description = dto.Description;
                                if(selectSearchStoreVmList.Any(x=> x.Id == storageStoreVm.Id))
                                {
                                    storageStoreVm.IsChecked = true;
                                }
                                vm.StorageStoreVmList.Add(storageStoreVm);
                            }
                        }
                        ));
                }
                // Passes the full result, success or failure, to the Staffer report.
                d.FromBaseDto(storageDtoList);
            };
            staffer.Start();
        }
    }
}
