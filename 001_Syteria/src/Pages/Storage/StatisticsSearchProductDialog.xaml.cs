/*
 * Lets the user pick product types and product specs inside a SyteriaDialogHost dialog. When the
 * control loads, when Search is clicked, or after a product is added through
 * ObtainProductDetailDialog, RefreshProduct fetches the product samples matching the keyword and
 * rebuilds the tree of samples, their specs and their types. Specs and types whose Id appears in
 * the lists given to the constructor come back checked, so an earlier selection survives each
 * reload. The DataContext must be a StatisticsSearchProductVM, and OkClick and CancelClick fire
 * after the dialog closes, with handlers reading the choice through the two Checked properties.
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
    /// StatisticsSearchProductDialog.xaml 的交互逻辑
    /// </summary>
    public partial class StatisticsSearchProductDialog : UserControl
    {
        public event Action<StatisticsSearchProductDialog> OkClick;

        public event Action<StatisticsSearchProductDialog> CancelClick;

        /// <summary>
        /// Earlier type selection from the caller; only the Id values are used, to pre-check
        /// matching types when the tree is rebuilt.
        /// </summary>
        private List<StatisticsSearchProductTypeVM> checkedSearchProductTypes;

        /// <summary>
        /// Earlier spec selection from the caller; only the Id values are used, to mark matching
        /// specs when the tree is rebuilt.
        /// </summary>
        private List<StatisticsSearchProductSpecVM> checkedProductSpecVms;

        /// <summary>
        /// Filters the view model's top-level ProductSpecVmList by IsChecked into a new list on
        /// every read, and throws NullReferenceException if DataContext is not a
        /// StatisticsSearchProductVM.
        /// </summary>
        public List<StatisticsSearchProductSpecVM> CheckedSearchProductSpecList
        {
            get
            {
                StatisticsSearchProductVM vm = this.DataContext as StatisticsSearchProductVM;
                return vm.ProductSpecVmList.Where(x => x.IsChecked).ToList();
            }
        }

        /// <summary>
        /// Flattens the checked types of every sample in sample order, then in type order within
        /// each sample; e.g. sample A with types 1 (checked) and 2, and sample B with type 3
        /// (checked), give [1, 3].
        /// </summary>
        public List<StatisticsSearchProductTypeVM> CheckedSearchProductTypeList
        {
            get
            {
                List<StatisticsSearchProductTypeVM> searchProductTypes = new List<StatisticsSearchProductTypeVM>();
                StatisticsSearchProductVM vm = this.DataContext as StatisticsSearchProductVM;
                foreach (StatisticsSearchProductSampleVM searchProductSampleVm in vm.ProductSampleVmList)
                {
                    searchProductTypes.AddRange(searchProductSampleVm.ProductTypeVMList.Where(x => x.IsChecked).ToList());
                }
                return searchProductTypes;
            }
        }

        /// <summary>
        /// With empty lists no Id can match, so RefreshProduct pre-checks nothing.
        /// </summary>
        public StatisticsSearchProductDialog()
        {
            this.checkedSearchProductTypes = new List<StatisticsSearchProductTypeVM>();
            this.checkedProductSpecVms = new List<StatisticsSearchProductSpecVM>();
            InitializeComponent();
        }

        /// <summary>
        /// Fields are set before InitializeComponent, so they are in place when Loaded calls
        /// RefreshProduct, which reads them; the lists are stored by reference.
        /// </summary>
        public StatisticsSearchProductDialog(List<StatisticsSearchProductTypeVM> checkedSearchProductTypes, List<StatisticsSearchProductSpecVM> checkedProductSpecVms)
        {
            this.checkedSearchProductTypes = checkedSearchProductTypes;
            this.checkedProductSpecVms = checkedProductSpecVms;
            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is closed before the event is raised, so handlers run after it is gone;
            // the null check skips raising when nobody subscribed.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            if (CancelClick != null)
            {
                CancelClick(this);
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            if (OkClick != null)
            {
                OkClick(this);
            }
        }

        /// <summary>
        /// Reads IsProductSpecAll as it stands when the click arrives and copies it onto every spec
        /// in ProductSpecVmList.
        /// </summary>
        private void CbProductSpecAll_Click(object sender, RoutedEventArgs e)
        {
            StatisticsSearchProductVM vm = this.DataContext as StatisticsSearchProductVM;
            bool flag = vm.IsProductSpecAll;
            foreach (StatisticsSearchProductSpecVM spec in vm.ProductSpecVmList)
            {
                spec.IsChecked = flag;
            }
        }

        /// <summary>
        /// Pushes IsProductAll to every sample through CheckedAll or UnCheckedAll, so the effect on
        /// each sample's children is decided by those methods.
        /// </summary>
        private void CbProductAll_Click(object sender, RoutedEventArgs e)
        {
            StatisticsSearchProductVM vm = this.DataContext as StatisticsSearchProductVM;
            bool flag = vm.IsProductAll;
            foreach (StatisticsSearchProductSampleVM sample in vm.ProductSampleVmList)
            {
                if (flag)
                {
                    sample.CheckedAll();
                }
                else
                {
                    sample.UnCheckedAll();
                }
            }
        }

        /// <summary>
        /// Per-sample checkbox: the sample comes from the sender's DataContext, and a DataContext
        /// that is not a StatisticsSearchProductSampleVM is ignored.
        /// </summary>
        private void CbProductTypeAll_Click(object sender, RoutedEventArgs e)
        {
            StatisticsSearchProductSampleVM vm = (sender as CheckBox).DataContext as StatisticsSearchProductSampleVM;
            if (vm != null)
            {
                if (vm.IsChecked)
                {
                    vm.CheckedAll();
                }
                else
                {
                    vm.UnCheckedAll();
                }
            }
        }

        /// <summary>
        /// Once the new product is saved, the list is reloaded with the current keyword so the
        /// product can show up.
        /// </summary>
        private void BtnAddProduct_Click(object sender, RoutedEventArgs e)
        {
            ObtainProductDetailDialog dlg = new ObtainProductDetailDialog();
            dlg.OkClick += delegate
            {
                RefreshProduct();
            };
            SyteriaDialogHost.Show(null, dlg);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshProduct();
        }

        /// <summary>
        /// The keyword is captured here, before the work starts, and the whole query-and-rebuild
        /// runs inside the Staffer's DoExecute handler.
        /// </summary>
        public void RefreshProduct()
        {
            StatisticsSearchProductVM vm = this.DataContext as StatisticsSearchProductVM;
            string keyword = vm.SearchProductName;

            Staffer staffer = new Staffer(this);
            staffer.DoExecute += delegate (object o, Staffer.StafferReport d)
            {
                IStorageProductSampleService storageProductSampleService = ServiceFactory.GetSerivce<IStorageProductSampleService>();
                RemoteCollection<StorageProductSampleDto> storageProductSampleDtoList = storageProductSampleService.GetDetailAll(keyword);
                // When Flag is false the existing tree is left untouched; the result still reaches
                // the report below.
                if (storageProductSampleDtoList.Flag)
                {
                    // All view-model changes go through Dispatcher.Invoke so they happen on the
                    // control's thread.
                    this.Dispatcher.Invoke(new Action(
                        delegate ()
                        {
                            // Each refresh replaces the tree rather than appending to it; new
                            // items take their checked state from the constructor lists only, so
                            // ticks made since opening are not carried over.
                            vm.ProductSampleVmList.Clear();

                            foreach (StorageProductSampleDto dto in storageProductSampleDtoList)
                            {
                                StatisticsSearchProductSampleVM searchProductSampleVm = new StatisticsSearchProductSampleVM(vm);
                                searchProductSampleVm.Id = dto.Id;
                                searchProductSampleVm.ProductName = dto.Name;
                                List<StorageProductSpecDto> specList = dto.StorageProductSpecList;
                                // A null or empty spec list leaves the sample with no specs.
                                if (specList != null && specList.Count > 0)
                                {
                                    foreach (StorageProductSpecDto specDto in specList)
                                    {
                                        StatisticsSearchProductSpecVM obtainSearchProductSpecVm = new StatisticsSearchProductSpecVM(vm);
                                        obtainSearchProductSpecVm.Id = specDto.Id;
                                        obtainSearchProductSpecVm.ProductSpecName = specDto.Name;
                                        searchProductSampleVm.ProductSpecVMList.Add(obtainSearchProductSpecVm);
                                        // Match is by Id; e.g. given specs with Ids 4 and 9, spec
                                        // 9 is set checked and spec 5 is set unchecked.
                                        if (checkedProductSpecVms.Any(x => x.Id == obtainSearchProductSpecVm.Id))
                                        {
                                            obtainSearchProductSpecVm.IsChecked = true;
                                        }
                                        else
                                        {
                                            obtainSearchProductSpecVm.IsChecked = false;
                                        }
                                    }
                                }
                                // The sample is added before its types are built, so the types are
                                // filled in on an object already in the bound collection.
                                vm.ProductSampleVmList.Add(searchProductSampleVm);


                                List<StorageProductTypeDto> typeList = dto.StorageProductTypeList;
                                if (typeList != null && typeList.Count > 0)
                                {
                                    foreach (StorageProductTypeDto typeDto in typeList)
                                    {
                                        StatisticsSearchProductTypeVM obtainSearchProductTypeVm = new StatisticsSearchProductTypeVM(searchProductSampleVm);
                                        obtainSearchProductTypeVm.Id = typeDto.Id;
                                        obtainSearchProductTypeVm.ProductTypeName = typeDto.Name;
                                        searchProductSampleVm.ProductTypeVMList.Add(obtainSearchProductTypeVm);
                                        // Only matches are set; other types keep the IsChecked
                                        // value a new StatisticsSearchProductTypeVM starts with.
                                        if (checkedSearchProductTypes.Any(x => x.Id == obtainSearchProductTypeVm.Id))
                                        {
                                            obtainSearchProductTypeVm.IsChecked = true;
                                        }
                                    }
                                }
                            }
                        }
                        ));
                }
                // The whole result, successful or not, is passed to the Staffer report.
                d.FromBaseDto(storageProductSampleDtoList);
            };
            staffer.Start();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            RefreshProduct();
        }
    }
}
