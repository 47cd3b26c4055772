/*
 * Lets the user pick one storage customer from a searchable list and hands the choice back through
 * OkClick. Loading the control or pressing search calls Refresh, which asks IStorageTakeService
 * for customers matching the typed name inside a Staffer job. The job rebuilds the row list and
 * re-checks the row matching the name and phone given to the constructor. The checkbox and
 * row-button handlers keep the selection to one customer, and CheckedStorageCustomInfoList reads
 * the checked rows back. Every member casts DataContext to TakeSelectStorageCustomerVM, so it must
 * be set before Loaded.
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
    public partial class TakeSelectStorageCustomerDialog : UserControl
    {
        private long selectCustomId;

        /// <summary>
        /// Together with selectCustomPhone, this names the row Refresh re-checks; the match
        /// compares name and phone, not the id.
        /// </summary>
        private string selectCustomName;

        private string selectCustomPhone;

        public event Action<TakeSelectStorageCustomerDialog> OkClick;
        public event Action<TakeSelectStorageCustomerDialog> CancelClick;

        /// <summary>
        /// Builds a new list on each read from rows whose IsChecked is set; the single-select
        /// handlers keep this to one row unless rows share both name and phone.
        /// </summary>
        public List<TakeSelectStorageCustomerInfoVM> CheckedStorageCustomInfoList
        {
            get
            {
                TakeSelectStorageCustomerVM selectVm = DataContext as TakeSelectStorageCustomerVM;
                return selectVm.StorageCustomerInfoVmList.Where(vm => vm.IsChecked).ToList() ;
            }
        }

        public TakeSelectStorageCustomerDialog(long selectCustomId,string selectCustomName,string selectCustomPhone)
        {
            this.selectCustomId = selectCustomId;
            this.selectCustomName = selectCustomName;
            this.selectCustomPhone = selectCustomPhone;
            InitializeComponent();
        }

        public TakeSelectStorageCustomerDialog()
        {
            this.selectCustomId = 0;
            this.selectCustomName = "";
            this.selectCustomPhone = "";
            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        /// <summary>
        /// Closes the dialog first, then passes this control to OkClick subscribers so they can
        /// read CheckedStorageCustomInfoList; with no subscribers only the close happens.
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
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Refresh();
        }
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Reads the search text on the calling thread before the Staffer job starts. On success
        /// the rows are cleared and rebuilt; on failure the old rows stay. The result goes to
        /// d.FromBaseDto in both cases.
        /// </summary>
        public void Refresh()
        {
            TakeSelectStorageCustomerVM takeSelectStorageCustomerVm = DataContext as TakeSelectStorageCustomerVM ;
            string searchCustomName = takeSelectStorageCustomerVm.SearchCustomName;
            Staffer s = new Staffer(this);
            s.DoExecute += ((o, d) =>
            {
                IStorageTakeService Svc = Framework.Factory.ServiceFactory.GetSerivce<IStorageTakeService>();
                RemoteCollection<StorageCustomerDto> storageDtoList = Svc.GetStorageCustomerBy(searchCustomName);
                if (storageDtoList.Flag)
                {
                    // The bound collection is changed through the control's Dispatcher so the
                    // update runs on the thread that owns the UI.
                    this.Dispatcher.Invoke(() =>
                    {
                        takeSelectStorageCustomerVm.StorageCustomerInfoVmList.Clear();
                        foreach (var storageDto in (List<StorageCustomerDto>)storageDtoList)
                        {
                            TakeSelectStorageCustomerInfoVM takeSelectStorageCustomerInfoVm = new TakeSelectStorageCustomerInfoVM();
                            takeSelectStorageCustomerInfoVm.CustomId = storageDto.Id;
                            takeSelectStorageCustomerInfoVm.CustomName = storageDto.CustomName;
                            takeSelectStorageCustomerInfoVm.CustomPhone = storageDto.CustomPhone;
                            takeSelectStorageCustomerVm.StorageCustomerInfoVmList.Add(takeSelectStorageCustomerInfoVm);

                        }
                        // Only a row equal in both fields is re-checked, e.g. Li/555 matches
                        // Li/555 but not Li/556; with no match nothing is checked.
                        TakeSelectStorageCustomerInfoVM selected = takeSelectStorageCustomerVm.StorageCustomerInfoVmList.FirstOrDefault(vm => vm.CustomName == selectCustomName && vm.CustomPhone == selectCustomPhone);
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
        /// Unchecks every row whose name or phone differs from the clicked row, while the clicked
        /// row keeps the state its checkbox gave it, so clicking a checked box can leave none
        /// checked.
        /// </summary>
        private void CbStorageCustomer_Click(object sender, RoutedEventArgs e)
        {
            TakeSelectStorageCustomerVM takeSelectStorageCustomerVm = DataContext as TakeSelectStorageCustomerVM;
            TakeSelectStorageCustomerInfoVM vm = (sender as CheckBox).DataContext as TakeSelectStorageCustomerInfoVM;
            foreach (TakeSelectStorageCustomerInfoVM takeSelectStorageCustomerInfoVm in takeSelectStorageCustomerVm.StorageCustomerInfoVmList)
            {
                if (vm.CustomName!=takeSelectStorageCustomerInfoVm.CustomName
                    || vm.CustomPhone!=takeSelectStorageCustomerInfoVm.CustomPhone)
                {
                    takeSelectStorageCustomerInfoVm.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Unlike the checkbox, this forces the clicked row checked before clearing the others, so
        /// a row click always ends with that customer selected.
        /// </summary>
        private void BtnItem_Click(object sender, RoutedEventArgs e)
        {
            TakeSelectStorageCustomerVM takeSelectStorageCustomerVm = DataContext as TakeSelectStorageCustomerVM;
            TakeSelectStorageCustomerInfoVM vm = (sender as Button).DataContext as TakeSelectStorageCustomerInfoVM;
            vm.IsChecked = true;
            foreach (TakeSelectStorageCustomerInfoVM takeSelectStorageCustomerInfoVm in takeSelectStorageCustomerVm.StorageCustomerInfoVmList)
            {
                if (vm.CustomName != takeSelectStorageCustomerInfoVm.CustomName
                    || vm.CustomPhone != takeSelectStorageCustomerInfoVm.CustomPhone)
                {
                    takeSelectStorageCustomerInfoVm.IsChecked = false;
                }
            }
        }
    }
}
