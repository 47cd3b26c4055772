/*
 * Three WPF dialogs let the user pick products (with their specs and types), single volumes, or
 * storage stores to filter a remain search. Each dialog reads its view-model from DataContext, and
 * a refresh reloads the options through a service call handed to a Staffer. The refresh then
 * rebuilds the view-model's lists on the dispatcher, ticking any item whose Id appears in the
 * selection list given to the constructor. Loading, the search button and the add-new sub-dialog
 * all trigger that refresh. OK closes the host dialog and then raises OkClick, so subscribers read
 * the ticked items through the Checked… properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.ViewModel;

using Syteria.Skin.Windows.Controls;

namespace Syteria.Pages.Storage
{
    /// <summary>
    /// RemainSearchProductDialog.xaml 的交互逻辑
    /// </summary>
    public partial class RemainSearchProductDialog : UserControl
    {

        public event Action<RemainSearchProductDialog> OkClick;
        public event Action<RemainSearchProductDialog> CancelClick;

        /// <summary>
        /// Types ticked when the dialog was opened; RefreshProduct matches rebuilt type rows
        /// against these by Id. The parameterless constructor leaves it empty, so nothing starts
        /// ticked.
        /// </summary>
        private List<RemainSearchProductTypeVM> checkedSearchProductTypes = new List<RemainSearchProductTypeVM>();
        /// <summary>
        /// Specs ticked when the dialog was opened, matched by Id in RefreshProduct in the same way
        /// as the type list.
        /// </summary>
        private List<RemainSearchProductSpecVM> checkedProductSpecVms = new List<RemainSearchProductSpecVM>();
        /// <summary>
        /// Rebuilt on every read with a fresh filter of the top-level spec list, so it reflects the
        /// ticks at the moment the caller reads it.
        /// </summary>
        public List<RemainSearchProductSpecVM> CheckedSearchProductSpecList
        {
            get
            {
                RemainSearchProductVM obtainSearchProductVm = this.DataContext as RemainSearchProductVM; 
                return obtainSearchProductVm.ProductSpecVmList.Where(vm => vm.IsChecked).ToList();
            }
        }

        /// <summary>
        /// Flattens the ticked types of every product sample into one list, keeping sample order;
        /// samples with 1 and 2 ticked types yield a list of 3.
        /// </summary>
        public List<RemainSearchProductTypeVM> CheckedSearchProductTypeList
        {
            get
            {
                List<RemainSearchProductTypeVM> productTypeList = new List<RemainSearchProductTypeVM>();
                RemainSearchProductVM obtainSearchProductVm = this.DataContext as RemainSearchProductVM;
                foreach (RemainSearchProductSampleVM productSampleVm in obtainSearchProductVm.ProductSampleVmList)
                {
                    productTypeList.AddRange(productSampleVm.ProductTypeVMList.Where(vm => vm.IsChecked).ToList());
                }
                return productTypeList;
            }
        }

        public RemainSearchProductDialog()
        {
            InitializeComponent();
        } 

        /// <summary>
        /// The selection lists are stored before InitializeComponent, so they are in place when the
        /// Loaded handler calls RefreshProduct.
        /// </summary>
        public RemainSearchProductDialog(List<RemainSearchProductTypeVM> checkedSearchProductTypes, List<RemainSearchProductSpecVM> checkedProductSpecVms)
        {
            this.checkedSearchProductTypes = checkedSearchProductTypes;
            this.checkedProductSpecVms = checkedProductSpecVms; 
            InitializeComponent();
        } 

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, (sender as Button));
        }

        /// <summary>
        /// The dialog is closed before OkClick is raised; subscribers then read the selection from
        /// this control's view-model through the Checked… properties.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, (sender as Button));

            if(OkClick != null)
            {
                OkClick(this);
            }
        }

        /// <summary>
        /// Copies the "all specs" flag onto every spec row, so the flag must already hold the
        /// header checkbox's new state when this runs.
        /// </summary>
        private void CbProductSpecAll_Click(object sender, RoutedEventArgs e)
        {
            RemainSearchProductVM obtainSearchProductVm = this.DataContext as RemainSearchProductVM;
            bool isSearchProductSpecAll = obtainSearchProductVm.IsProductSpecAll;
            

            foreach(RemainSearchProductSpecVM obtainSearchProductSpecVm in obtainSearchProductVm.ProductSpecVmList)
            {
                obtainSearchProductSpecVm.IsChecked = isSearchProductSpecAll;
            }
        }

        /// <summary>
        /// Ticks or clears every sample as a whole through CheckedAll/UnCheckedAll instead of
        /// setting flags directly, leaving each sample to update its own child rows.
        /// </summary>
        private void CbProductAll_Click(object sender, RoutedEventArgs e)
        {
            RemainSearchProductVM obtainSearchProductVm = this.DataContext as RemainSearchProductVM;
            bool isAll = obtainSearchProductVm.IsProductAll;
            

            foreach(RemainSearchProductSampleVM productSampleVm in obtainSearchProductVm.ProductSampleVmList)
            {
                if(isAll)
                {
                    productSampleVm.CheckedAll();
                }
                else
                {
                    productSampleVm.UnCheckedAll();
                }
            }
        }
        /// <summary>
        /// Handles a per-sample header checkbox, whose DataContext is the sample row; if that
        /// context is not a sample, the click does nothing.
        /// </summary>
        private void CbProductTypeAll_Click(object sender, RoutedEventArgs e)
        {
            RemainSearchProductSampleVM productSampleVm = (sender as CheckBox).DataContext as RemainSearchProductSampleVM;

            if (productSampleVm != null)
            {
                if (productSampleVm.IsChecked)
                {
                    productSampleVm.CheckedAll();
                }
                else
                {
                    productSampleVm.UnCheckedAll();
                }
            }
        }


        /// <summary>
        /// Opens the product creation dialog on top of this one and reloads the list only when that
        /// dialog reports OK; cancelling it leaves the list unchanged.
        /// </summary>
        private void BtnAddProduct_Click(object sender, RoutedEventArgs e)
        { 
            ObtainProductDetailDialog dialog = new ObtainProductDetailDialog();
            dialog.OkClick += new Action<ObtainProductDetailDialog>((dlg) =>
            {
                this.RefreshProduct();
            });
            SyteriaDialogHost.Show(null,dialog);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshProduct();
        }

        /// <summary>
        /// Reloads all product samples matching the search keyword and rebuilds the nested spec and
        /// type rows. Restored ticks come from the constructor's lists, not from boxes ticked since
        /// the dialog opened.
        /// </summary>
        public void RefreshProduct()
        { 
            RemainSearchProductVM obtainSearchProductVm = this.DataContext as RemainSearchProductVM; 
            // The keyword is read here, before the work starts, so the handler uses this captured
            // copy rather than reading the view-model later.
            string productKeyword = obtainSearchProductVm.SearchProductName; 
                
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                 
                // The service call sits in the Staffer's DoExecute handler, while every change to
                // the bound collections below goes through Dispatcher.Invoke.
                IStorageProductSampleService service = ServiceFactory.GetSerivce< IStorageProductSampleService>();
                RemoteCollection<StorageProductSampleDto> storageProductSampleDtoList = service.GetDetailAll(productKeyword);
                // When Flag is false the existing list is left untouched, but the result is still
                // passed on to d below.
                if (storageProductSampleDtoList.Flag)
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        // Clearing before adding makes each refresh replace the list instead of
                        // appending duplicates.
                        obtainSearchProductVm.ProductSampleVmList.Clear();

                        foreach (StorageProductSampleDto storageProductSampleDto in storageProductSampleDtoList)
                        {
                            RemainSearchProductSampleVM productSampleVm = new RemainSearchProductSampleVM(obtainSearchProductVm);
                            productSampleVm.Id = storageProductSampleDto.Id ;
                            productSampleVm.ProductName = storageProductSampleDto.Name;

                            List<StorageProductSpecDto> storageProductSpecDtoList = storageProductSampleDto.StorageProductSpecList;
                            // A sample with a null or empty spec list still gets a row, just with
                            // no spec children.
                            if (storageProductSpecDtoList != null && storageProductSpecDtoList.Count > 0)
                            {
                                foreach (StorageProductSpecDto storageProductSpecDto in storageProductSpecDtoList)
                                {
                                    // Spec rows take the top-level view-model as their parent,
                                    // while type rows below take the sample, so the two kinds
                                    // report to different owners.
                                    RemainSearchProductSpecVM obtainSearchProductSpecVm = new RemainSearchProductSpecVM(obtainSearchProductVm);
                                    obtainSearchProductSpecVm.Id = storageProductSpecDto.Id;
                                    obtainSearchProductSpecVm.ProductSpecName = storageProductSpecDto.Name;
                                    productSampleVm.ProductSpecVMList.Add(obtainSearchProductSpecVm);


                                    // Every spec gets an explicit true or false here, so a rebuilt
                                    // spec row never keeps a default tick.
                                    if (checkedProductSpecVms.Any(vm => vm.Id == obtainSearchProductSpecVm.Id))
                                    {
                                        obtainSearchProductSpecVm.IsChecked = true;
                                    }
                                    else
                                    {
                                        obtainSearchProductSpecVm.IsChecked = false;
                                    }

                                }
                            }

                            // The sample is added to the bound list before its types are filled
                            // in, so its type rows appear in an already-shown sample.
                            obtainSearchProductVm.ProductSampleVmList.Add(productSampleVm);

                            List<StorageProductTypeDto> storageProductTypeDtoList = storageProductSampleDto.StorageProductTypeList;
                            if(storageProductTypeDtoList != null && storageProductTypeDtoList.Count > 0 )
                            {
                                foreach(StorageProductTypeDto storageProductTypeDto in storageProductTypeDtoList)
                                {
                                    RemainSearchProductTypeVM obtainSearchProductTypeVm = new RemainSearchProductTypeVM(productSampleVm);
                                    obtainSearchProductTypeVm.Id = storageProductTypeDto.Id;
                                    obtainSearchProductTypeVm.ProductTypeName = storageProductTypeDto.Name;
                                    productSampleVm.ProductTypeVMList.Add(obtainSearchProductTypeVm);
                                      

                                    // Types are only ever set to true here; one whose Id is not in
                                    // the earlier selection keeps whatever state its constructor
                                    // gives it.
                                    if (checkedSearchProductTypes.Any(vm => vm.Id == obtainSearchProductTypeVm.Id))
                                    {
                                        obtainSearchProductTypeVm.IsChecked = true;
                                    } 
                                }
                            }
                        }
                    }));
                }

                // Called whether or not Flag was set, so d receives the service result in both
                // cases.
                d.FromBaseDto(storageProductSampleDtoList);
            };
            staffer.Start();

        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            RefreshProduct();
        }
    }

    /// <summary>
    /// RemainSearchSingleVolumeDialog.xaml 的交互逻辑
    /// </summary>
    public partial class RemainSearchSingleVolumeDialog : UserControl
    {

        public event Action<RemainSearchSingleVolumeDialog> OkClick;
        public event Action<RemainSearchSingleVolumeDialog> CancelClick;


        /// <summary>
        /// Single volumes ticked when the dialog was opened, matched by their numeric Id when the
        /// list is rebuilt.
        /// </summary>
        private List<RemainSearchSingleVolumeInfoVM> selectSearchStoreVmList = new List<RemainSearchSingleVolumeInfoVM>();

        /// <summary>
        /// Filters the rebuilt volume rows afresh on every read, so it returns only the volumes
        /// ticked at that moment.
        /// </summary>
        public List<RemainSearchSingleVolumeInfoVM> CheckedStorageSingleVolumeVmList
        {
            get
            {
                RemainSearchSingleVolumeVM obtainSearchSingleVolumeVm = this.DataContext as RemainSearchSingleVolumeVM;
                return obtainSearchSingleVolumeVm.StorageSingleVolumeVmList.Where(vm => vm.IsChecked).ToList();
            }
        }

        /// <summary>
        /// The selection is stored before InitializeComponent so that Refresh, run from the Loaded
        /// handler, can use it.
        /// </summary>
        public RemainSearchSingleVolumeDialog(List<RemainSearchSingleVolumeInfoVM> selectSearchStoreVmList)
        {
            this.selectSearchStoreVmList = selectSearchStoreVmList;
            InitializeComponent();
        }

        public RemainSearchSingleVolumeDialog()
        {
            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, (sender as Button));
        }

        /// <summary>
        /// Closes the host dialog first and then lets subscribers read
        /// CheckedStorageSingleVolumeVmList.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, (sender as Button));

            if (OkClick != null)
            {
                OkClick(this);
            }
        }

        private void CbProductSpecAll_Click(object sender, RoutedEventArgs e)
        {
             
        }
         
        /// <summary>
        /// A store created in the sub-dialog triggers a reload of the volume list once that dialog
        /// reports OK.
        /// </summary>
        private void BtnAddStore_Click(object sender, RoutedEventArgs e)
        {
            StorageStoreCreateDialog dialog = new StorageStoreCreateDialog();
            dialog.OkClick += new Action<StorageStoreCreateDialog>((dlg) =>
            {
                this.Refresh();
            });
            SyteriaDialogHost.Show(null, dialog);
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
        /// Reloads the distinct single volumes from the service, optionally filtered by the number
        /// typed into the search box.
        /// </summary>
        public void Refresh()
        {
            RemainSearchSingleVolumeVM obtainSearchSingleVolumeVm = this.DataContext as RemainSearchSingleVolumeVM;
            // -1 is what gets sent when the search box is blank or whitespace; text such as "2.5"
            // parses to 2.5 and is sent instead.
            double searchSingleVolume = -1;
            if (!string.IsNullOrWhiteSpace(obtainSearchSingleVolumeVm.SearchSingleVolume))
            {
                // Text that does not parse, such as "abc", ends the refresh before any service
                // call, leaving the current list as it is.
                if (!double.TryParse(obtainSearchSingleVolumeVm.SearchSingleVolume, out searchSingleVolume))
                {
                    return;
                }
            }
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {

                IStorageObtainService service = ServiceFactory.GetSerivce<IStorageObtainService>();
                // The two further arguments are passed as empty strings.
                RemoteCollection<double> singleVolumeList = service.getSingleVolumes(searchSingleVolume,"","");
                if (singleVolumeList.Flag)
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        obtainSearchSingleVolumeVm.StorageSingleVolumeVmList.Clear();

                        foreach (double singleVolume in singleVolumeList)
                        {
                            RemainSearchSingleVolumeInfoVM storageStoreInfoVm = new RemainSearchSingleVolumeInfoVM(obtainSearchSingleVolumeVm);
                            // The volume value itself serves as the row's Id, so previous ticks
                            // are restored by comparing double values exactly.
                            storageStoreInfoVm.Id = singleVolume;
                            // The displayed name is the number converted with the current
                            // culture's formatting.
                            storageStoreInfoVm.SingleName = Convert.ToString(singleVolume);

                            if (selectSearchStoreVmList.Any(vm => vm.Id == storageStoreInfoVm.Id))
                            {
                                storageStoreInfoVm.IsChecked = true;
                            }

                            obtainSearchSingleVolumeVm.StorageSingleVolumeVmList.Add(storageStoreInfoVm);
                        }
                    }));
                }

                // Runs regardless of Flag, handing the result to d just as the other dialogs do.
                d.FromBaseDto(singleVolumeList);
            };
            staffer.Start();

        }

        /// <summary>
        /// Copies the "all volumes" flag onto every row, so it depends on that flag already holding
        /// the header checkbox's new state.
        /// </summary>
        private void CbSingleVolumeAll_Click(object sender, RoutedEventArgs e)
        {
            RemainSearchSingleVolumeVM obtainSearchSingleVolumeVm = this.DataContext as RemainSearchSingleVolumeVM;
            bool isStoreAll = obtainSearchSingleVolumeVm.IsSingleVolumeAll;


            foreach (RemainSearchSingleVolumeInfoVM storeVm in obtainSearchSingleVolumeVm.StorageSingleVolumeVmList)
            {
                storeVm.IsChecked = isStoreAll;
            }
        }
    }

    /// <summary>
    /// RemainSearchStoreDialog.xaml 的交互逻辑
    /// </summary>
    public partial class RemainSearchStoreDialog : UserControl
    {

        public event Action<RemainSearchStoreDialog> OkClick;
        public event Action<RemainSearchStoreDialog> CancelClick;


        /// <summary>
        /// Stores ticked when the dialog was opened; rebuilt rows whose Id matches one of these
        /// start ticked.
        /// </summary>
        private List<RemainSearchStorageStoreVM> selectSearchStoreVmList = new List<RemainSearchStorageStoreVM>();

        /// <summary>
        /// Returns a new list of the ticked store rows each time it is read, taken from the current
        /// view-model.
        /// </summary>
        public List<RemainSearchStorageStoreVM> CheckedStorageStoresList
        {
            get
            {
                RemainSearchStoreVM obtainSearchStoreVm = this.DataContext as RemainSearchStoreVM;
                return obtainSearchStoreVm.StorageStoreVmList.Where(vm => vm.IsChecked).ToList();
            }
        }

        /// <summary>
        /// Assigning the selection before InitializeComponent makes it available to the refresh
        /// that runs on Loaded.
        /// </summary>
        public RemainSearchStoreDialog(List<RemainSearchStorageStoreVM> selectSearchStoreVmList)
        {
            this.selectSearchStoreVmList = selectSearchStoreVmList;
            InitializeComponent();
        }

        public RemainSearchStoreDialog()
        {
            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, (sender as Button));
        }

        /// <summary>
        /// Raises OkClick only after the close command, so subscribers read
        /// CheckedStorageStoresList after the dialog is gone.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, (sender as Button));

            if(OkClick != null)
            {
                OkClick(this);
            }
        }

        /// <summary>
        /// Despite the handler's name, this toggles every store row to match the view-model's
        /// IsStoreAll flag.
        /// </summary>
        private void CbProductSpecAll_Click(object sender, RoutedEventArgs e)
        {
            RemainSearchStoreVM obtainSearchStoreVm = this.DataContext as RemainSearchStoreVM;
            bool isStoreAll = obtainSearchStoreVm.IsStoreAll;
            

            foreach(RemainSearchStorageStoreVM storeVm in obtainSearchStoreVm.StorageStoreVmList)
            {
                storeVm.IsChecked = isStoreAll;
            }
        }

        /// <summary>
        /// Opens the store creation dialog and reloads the store list when it reports OK, so a new
        /// store can be picked at once.
        /// </summary>
        private void BtnAddStore_Click(object sender, RoutedEventArgs e)
        {
            StorageStoreCreateDialog dialog = new StorageStoreCreateDialog();
            dialog.OkClick += new Action<StorageStoreCreateDialog>((dlg) =>
            {
                this.Refresh();
            });
            SyteriaDialogHost.Show(null, dialog);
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
        /// Fetches stores matching the keyword and rebuilds the bound list, copying name, location
        /// and description from each result.
        /// </summary>
        public void Refresh()
        {
            RemainSearchStoreVM obtainSearchStoreVm = this.DataContext as RemainSearchStoreVM;
            // Captured before the work starts, so the handler sends the keyword as it was when the
            // refresh began.
            string searchKeyword = obtainSearchStoreVm.SearchKeyword;
                
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                 
                IStorageService service = ServiceFactory.GetSerivce<IStorageService>();
                RemoteCollection<StorageDto> storageDtoList= service.GetAll(searchKeyword);
                // A failed result leaves the current rows in place; only a successful one clears
                // and refills the list.
                if (storageDtoList.Flag)
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        obtainSearchStoreVm.StorageStoreVmList.Clear();

                        foreach (StorageDto storageDto in storageDtoList)
                        {
                            RemainSearchStorageStoreVM storageStoreVm = new RemainSearchStorageStoreVM(obtainSearchStoreVm);
                            storageStoreVm.Id = storageDto.Id;
                            storageStoreVm.StoreName = storageDto.Name;
                            storageStoreVm.StoreLocation = storageDto.Location;
                            storageStoreVm.Description = storageDto.Description;
                            
                            // Rows are only ever set to ticked here; a store not in the earlier
                            // selection keeps the default state from its constructor.
                            if(selectSearchStoreVmList.Any(vm=>vm.Id == storageStoreVm.Id ))
                            {
                                storageStoreVm.IsChecked = true;
                            }

                            obtainSearchStoreVm.StorageStoreVmList.Add(storageStoreVm);
                        }
                    }));
                }

                // Called for both success and failure, so d always receives the outcome of the
                // store lookup.
                d.FromBaseDto(storageDtoList);
            };
            staffer.Start();

        }
        
    }


}
