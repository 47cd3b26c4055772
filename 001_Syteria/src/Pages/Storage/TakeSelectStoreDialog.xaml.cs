/*
 * Lets the user pick one store for a storage take from the stores the service returns for the
 * customer and product values passed to the constructor plus a typed keyword. Loaded and the
 * search button both call Refresh, which runs the query in a Staffer job, rebuilds
 * StorageStoreVmList and re-checks the row whose Id equals the preselected storage id. The
 * checkbox and row-button handlers keep one store checked by Id. BtnAddStore_Click opens a create
 * dialog and refreshes after it confirms. OkClick hands this control to the caller, who reads
 * CheckedStorageStoresList. DataContext must be a TakeSelectStoreVM before Loaded.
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
    public partial class TakeSelectStoreDialog : UserControl
    {
        /// <summary>
        /// Compared against each loaded row's Id to choose the row Refresh re-checks.
        /// </summary>
        private long selectStorageId;

        /// <summary>
        /// This and the fields below are query filters passed unchanged to GetStorageCodeBy on
        /// every Refresh; only the constructors assign them.
        /// </summary>
        private long productSampleId;

        private long customId;

        private string customName;

        private string customPhone;

        private long productTypeId;

        private double singleVolume;

        private long productSpecId;

        private string productUnit;


        public event Action<TakeSelectStoreDialog> OkClick;
        public event Action<TakeSelectStoreDialog> CancelClick;

        /// <summary>
        /// New list per read of rows with IsChecked set; Id-based single selection keeps it to one
        /// row unless ids repeat.
        /// </summary>
        public List<TakeSelectStoreInfoVM> CheckedStorageStoresList
        {
            get
            {
                TakeSelectStoreVM selectVm = DataContext as TakeSelectStoreVM;
                return selectVm.StorageStoreVmList.Where(vm => vm.IsChecked).ToList();
            }
        }

        public TakeSelectStoreDialog(long selectStorageId, long customId, string customName, string customPhone,long productSampleId, long productTypeId, long productSpecId, string productUnit, double singleVolume)
        {
            this.customId = customId;
            this.customName = customName;
            this.customPhone = customPhone;
            this.productSampleId = productSampleId;
            this.productTypeId = productTypeId;
            this.selectStorageId = selectStorageId;
            this.productSpecId = productSpecId;
            this.singleVolume = singleVolume;
            this.productUnit = productUnit;
            InitializeComponent();
        }

        /// <summary>
        /// Sets the filters to zero or empty; productUnit is not assigned here and stays null.
        /// </summary>
        public TakeSelectStoreDialog()
        {
            this.customName = "";
            this.customPhone = "";
            this.selectStorageId = 0;
            this.customId = 0;
            this.productSampleId = 0;
            this.productTypeId = 0;
            this.productSpecId = 0;
            this.singleVolume = 0;
            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        /// <summary>
        /// Closes the dialog first, then gives this control to OkClick subscribers so they can read
        /// CheckedStorageStoresList.
        /// </summary>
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

        /// <summary>
        /// Reloads the list only when the create dialog confirms, so a new store shows up if it
        /// passes the current filters and keyword.
        /// </summary>
        private void BtnAddStore_Click(object sender, RoutedEventArgs e)
        {
            StorageStoreCreateDialog createDialog = new StorageStoreCreateDialog();
            createDialog.OkClick += ((StorageStoreCreateDialog dialog) =>
            {
                Refresh();
            });
            SyteriaDialogHost.Show(null, createDialog);
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Refresh();
        }
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Captures the keyword on the calling thread before the Staffer job starts. The job
        /// queries with the stored filters plus that keyword and rebuilds rows only when Flag is
        /// set. It always hands the result to d.FromBaseDto.
        /// </summary>
        public void Refresh()
        {
            TakeSelectStoreVM obtainSelectStoreVm = DataContext as TakeSelectStoreVM;
            string searchKeyword = obtainSelectStoreVm.SearchKeyword;
            Staffer s = new Staffer(this);
            s.DoExecute += ((o, d) =>
            {
                IStorageTakeService Svc = Framework.Factory.ServiceFactory.GetSerivce<IStorageTakeService>();
                RemoteCollection<StorageDto> storageDtoList = Svc.GetStorageCodeBy(customId, customName, customPhone,productSampleId, productTypeId,productSpecId,productUnit,singleVolume, searchKeyword);
                if (storageDtoList.Flag)
                {
                    // The rebuild runs through the control's Dispatcher so the bound collection
                    // changes on its owning thread.
                    this.Dispatcher.Invoke(() =>
                    {
                        obtainSelectStoreVm.StorageStoreVmList.Clear();
                        foreach (var storageDto in (List<StorageDto>)storageDtoList)
                        {
                            TakeSelectStoreInfoVM takeSelectStoreInfoVm = new TakeSelectStoreInfoVM();
                            takeSelectStoreInfoVm.Id = storageDto.Id;
                            takeSelectStoreInfoVm.StoreName = storageDto.Name;
                            takeSelectStoreInfoVm.StoreLocation = storageDto.Location;
                            takeSelectStoreInfoVm.Description = storageDto.Description;
                            obtainSelectStoreVm.StorageStoreVmList.Add(takeSelectStoreInfoVm);

                        }
                        // Matches by Id alone, e.g. selectStorageId 12 re-checks the row with Id
                        // 12; if the new results lack it, no row is checked.
                        TakeSelectStoreInfoVM selected = obtainSelectStoreVm.StorageStoreVmList.FirstOrDefault(vm => vm.Id == selectStorageId);
                        if (selected != null)
                        {
                            selected.IsChecked = true;
                        }
                    });
                }
                d.FromBaseDto(storageDtoList);
            });

            s.Start();
        }

        /// <summary>
        /// Unchecks every row with a different Id and leaves the clicked row to its checkbox
        /// binding, so unchecking the current store leaves nothing selected.
        /// </summary>
        private void CbStorage_Click(object sender, RoutedEventArgs e)
        {
            TakeSelectStoreVM obtainSelectStoreVm = DataContext as TakeSelectStoreVM;
            TakeSelectStoreInfoVM vm = (sender as CheckBox).DataContext as TakeSelectStoreInfoVM;
            foreach (TakeSelectStoreInfoVM takeStoreInfoVm in obtainSelectStoreVm.StorageStoreVmList)
            {
                if (vm.Id != takeStoreInfoVm.Id)
                {
                    takeStoreInfoVm.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Checks the clicked row first and then clears every other Id, so a row click always ends
        /// with that store selected.
        /// </summary>
        private void BtnItem_Click(object sender, RoutedEventArgs e)
        {
            TakeSelectStoreVM obtainSelectStoreVm = DataContext as TakeSelectStoreVM;
            TakeSelectStoreInfoVM vm = (sender as Button).DataContext as TakeSelectStoreInfoVM;
            vm.IsChecked = true;
            foreach (TakeSelectStoreInfoVM takeStoreInfoVm in obtainSelectStoreVm.StorageStoreVmList)
            {
                if (vm.Id != takeStoreInfoVm.Id)
                {
                    takeStoreInfoVm.IsChecked = false;
                }
            }
        }
    }
}
