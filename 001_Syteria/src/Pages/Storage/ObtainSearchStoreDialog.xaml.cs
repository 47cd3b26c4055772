/*
 * Lets the user pick storage stores from a keyword search, keeping earlier choices checked.
 * Loading, the search button and creating a store in the nested create dialog each call Refresh.
 * Refresh reads the keyword, fetches matching stores through IStorageService inside a Staffer, and
 * rebuilds the rows on the dispatcher thread. The select-all checkbox pushes its value onto every
 * row, and CheckedStorageStoresList collects the checked rows whenever it is read, such as from an
 * OkClick handler.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using NLog;
using System; 
using System.Collections.Generic;
using System.Linq;
using System.Windows; 
using System.Windows.Controls;
using System.Windows.Documents;

namespace Syteria.Pages.Storage
{
    /// <summary>
    /// ObtainSearchStoreDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ObtainSearchStoreDialog : UserControl
    {
        public event Action<ObtainSearchStoreDialog> OkClick;

        public event Action<ObtainSearchStoreDialog> CancelClick;

        /// <summary>
        /// Stores chosen before opening; any fetched store with the same Id starts checked on every
        /// refresh.
        /// </summary>
        private List<ObtainSearchStorageStoreVM> selectSearchStoreVmList;

        /// <summary>
        /// Computed on each read from the current rows, so it follows later checks and refreshes.
        /// </summary>
        public List<ObtainSearchStorageStoreVM> CheckedStorageStoresList
        {
            get
            {
                ObtainSearchStoreVM obtainSearchStoreVm = this.DataContext as ObtainSearchStoreVM;
                return
                (
                from ObtainSearchStorageStoreVM vm in obtainSearchStoreVm.StorageStoreVmList
                where vm.IsChecked
                select vm
                ).ToList();
            }
        }
        public ObtainSearchStoreDialog(List<ObtainSearchStorageStoreVM> selectSearchStoreVmList)
        {
            this.selectSearchStoreVmList = selectSearchStoreVmList;
            InitializeComponent();
        }

        public ObtainSearchStoreDialog()
        {
            this.selectSearchStoreVmList = new List<ObtainSearchStorageStoreVM>();
            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Closing is requested before OkClick is raised.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            if (OkClick != null)
            {
                OkClick(this);
            }
        }

        private void CbProductSpecAll_Click(object sender, RoutedEventArgs e)
        {
            ObtainSearchStoreVM obtainSearchStoreVm = this.DataContext as ObtainSearchStoreVM;
            // Each row takes the select-all value, so a row unchecked by hand is checked again
            // when the box is ticked.
            bool flag = obtainSearchStoreVm.IsStoreAll;
            foreach (ObtainSearchStorageStoreVM storageStoreVm in obtainSearchStoreVm.StorageStoreVmList)
            {
                storageStoreVm.IsChecked = flag;
            }
        }

        private void BtnAddStore_Click(object sender, RoutedEventArgs e)
        {
           StorageStoreCreateDialog dialog = new StorageStoreCreateDialog();
           dialog.OkClick += (StorageStoreCreateDialog dialog1) =>
           {
               // Refetch so the newly created store can appear in the list.
               this.Refresh();
           };
           SyteriaDialogHost.Show(null, dialog);
                     

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.Refresh();
        }
        public void Refresh()
        {
            ObtainSearchStoreVM  obtainSearchStoreVm = this.DataContext as ObtainSearchStoreVM;
            // The keyword is captured before the work handler is attached, and that value is what
            // GetAll receives.
            string searchKeyword = obtainSearchStoreVm.SearchKeyword;

            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (object o, Staffer.StafferReport d) =>
            {
                IStorageService storageService = ServiceFactory.GetSerivce<IStorageService>();
                RemoteCollection<StorageDto> storageDtoList = storageService.GetAll(searchKeyword);
                if (storageDtoList.Flag)
                {
                    // Rows are rebuilt through Dispatcher.Invoke, so the bound collection changes
                    // on the dispatcher thread; when Flag is false the old rows stay.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // Clearing drops checks made since the last load, and only stores in the
                        // pre-selection come back checked: with Id 7 pre-selected, a refresh
                        // returning Ids 3 and 7 checks only 7.
                        obtainSearchStoreVm.StorageStoreVmList.Clear();
                        foreach (StorageDto storageDto in storageDtoList)
                        {

                            ObtainSearchStorageStoreVM storageStoreVm = new ObtainSearchStorageStoreVM(obtainSearchStoreVm);
                            storageStoreVm.Id = storageDto.Id;
                            storageStoreVm.StoreName = storageDto.Name;
                            storageStoreVm.StoreLocation = storageDto.Location;
                            storageStoreVm.Description = storageDto.Description;
                            if ((from t1 in selectSearchStoreVmList
                                 where t1.Id == storageStoreVm.Id
                                 select t1
                              ).Any())
                            {
                                storageStoreVm.IsChecked = true;
                            }
                            obtainSearchStoreVm.StorageStoreVmList.Add(storageStoreVm);
                        }
                    }));
                 }

                
                // The result is reported whether or not Flag was set.
                d.FromBaseDto(storageDtoList);
            };
            staffer.Start();
        }

        
    }
}
