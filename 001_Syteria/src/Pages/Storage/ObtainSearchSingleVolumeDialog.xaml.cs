/*
 * Lets the user pick single-volume values from a list fetched by the storage obtain service,
 * keeping earlier selections checked. Loading, the search button and creating a store in the
 * nested create dialog all call Refresh. Refresh parses the search text, fetches the values
 * through a Staffer and rebuilds the rows on the dispatcher thread.
 * CheckedStorageSingleVolumeVmList reads the checked rows back from the view model on demand, so
 * an OkClick handler can read them.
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
    /// ObtainSearchSingleVolumeDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ObtainSearchSingleVolumeDialog : UserControl
    {
        public event Action<ObtainSearchSingleVolumeDialog> OkClick;

        public event Action<ObtainSearchSingleVolumeDialog> CancelClick;

        /// <summary>
        /// Rows chosen before the dialog opened; any fetched value whose Id matches one of them
        /// starts checked, on every refresh.
        /// </summary>
        private List<ObtainSearchSingleVolumeInfoVM> selectSearchStoreVmList;

        /// <summary>
        /// Built anew from the current rows on each read, so it follows later checks and refreshes.
        /// </summary>
        public List<ObtainSearchSingleVolumeInfoVM> CheckedStorageSingleVolumeVmList
        {
            get
            {
                ObtainSearchSingleVolumeVM obtainSearchSingleVolumeVm = this.DataContext as ObtainSearchSingleVolumeVM;
                return
                (
                from ObtainSearchSingleVolumeInfoVM vm in obtainSearchSingleVolumeVm.StorageSingleVolumeVmList
                where vm.IsChecked
                select vm
                ).ToList();
            }
        }
        public ObtainSearchSingleVolumeDialog(List<ObtainSearchSingleVolumeInfoVM> selectSearchStoreVmList)
        {
            this.selectSearchStoreVmList = selectSearchStoreVmList;
            InitializeComponent();
        }

        /// <summary>
        /// Starts with an empty pre-selection, so no row is checked after the first load.
        /// </summary>
        public ObtainSearchSingleVolumeDialog()
        {
            this.selectSearchStoreVmList = new List<ObtainSearchSingleVolumeInfoVM>();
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

        }

        private void BtnAddStore_Click(object sender, RoutedEventArgs e)
        {
           StorageStoreCreateDialog dialog = new StorageStoreCreateDialog();
           // After a store is created, the value list is fetched again.
           dialog.OkClick += (StorageStoreCreateDialog dialog1) =>
           {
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
            ObtainSearchSingleVolumeVM obtainSearchSingleVolumeVm =   this.DataContext as ObtainSearchSingleVolumeVM;
            // The service receives -1 when the search box is blank.
            double searchSingleVolume = -1;
            if (!string.IsNullOrWhiteSpace(obtainSearchSingleVolumeVm.SearchSingleVolume))
            {
                // Text that does not parse as a double ends the refresh silently, leaving the
                // current rows and checks as they were; "12a", for example, fetches nothing.
                if (!double.TryParse(obtainSearchSingleVolumeVm.SearchSingleVolume, out searchSingleVolume))
                {
                    return;
                }
            }

            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (object o, Staffer.StafferReport d) =>
            {
                string locationKeyWord = "";
                string descriptionKeyword = "";
                IStorageObtainService storageObtainService = ServiceFactory.GetSerivce<IStorageObtainService>();
                //获取所有单体数据
                RemoteCollection < double > singleVolumeList = storageObtainService.getSingleVolumes(searchSingleVolume,locationKeyWord,descriptionKeyword);

                if (singleVolumeList.Flag)
                {
                    // Row changes go through Dispatcher.Invoke, so the bound collection is changed
                    // only on the control's dispatcher thread; a fetch without Flag leaves the old
                    // rows.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // Clearing drops checks made since the last load; only values in the
                        // pre-selection come back checked.
                        obtainSearchSingleVolumeVm.StorageSingleVolumeVmList.Clear();
                        foreach (double singleVolume in singleVolumeList )
                        {

                            ObtainSearchSingleVolumeInfoVM storageStoreInfoVm = new ObtainSearchSingleVolumeInfoVM(obtainSearchSingleVolumeVm);
                            storageStoreInfoVm.Id = singleVolume;
                            // The number is both key and display text: 2.5 gives Id 2.5 and a name
                            // formatted by Convert.ToString under the current culture.
                            storageStoreInfoVm.SingleName =  Convert.ToString(singleVolume);
                           
                            // Doubles are compared exactly: with 2.5 pre-selected, a fetched 2.5
                            // is checked but 2.50001 is not.
                            if ((from t1 in selectSearchStoreVmList
                                 where t1.Id == storageStoreInfoVm.Id
                                 select t1
                              ).Any())
                            {
                                storageStoreInfoVm.IsChecked = true;
                            }
                            obtainSearchSingleVolumeVm.StorageSingleVolumeVmList.Add(storageStoreInfoVm);
                        }
                    }));
                 }

                
                d.FromBaseDto(singleVolumeList);
            };
            staffer.Start();
        }

     

      

        private void CbSingleVolumeAll_Click(object sender, RoutedEventArgs e)
        {
            ObtainSearchSingleVolumeVM obtainSearchSingleVolumeVm = this.DataContext as ObtainSearchSingleVolumeVM;
            // The select-all checkbox's bound value is copied to every row, checking or unchecking
            // them all at once.
            bool flag = obtainSearchSingleVolumeVm.IsSingleVolumeAll;
            foreach (ObtainSearchSingleVolumeInfoVM storageStoreInfoVm in obtainSearchSingleVolumeVm.StorageSingleVolumeVmList)
            {
                storageStoreInfoVm.IsChecked = flag;
            }
        }
    }
}
