/*
 * Lets the user pick one single volume for a storage take. The constructor stores the customer,
 * product, spec, storage and unit filters. When the control loads, Refresh sends them to
 * IStorageTakeService.GetSingleVolumes, turns each returned number into a row of
 * StorageSingleVolumeVmList and pre-checks the volume passed in. The check box and row button
 * handlers keep a single volume checked, and OK closes the host dialog before raising OkClick so
 * the caller can read CheckedSingleVolumeList. Every handler casts DataContext to
 * TakeSelectSingleVolumeVM, so it must be set to one before Loaded fires.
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
    /// TakeSelectSingleVolumeDialog.xaml 的交互逻辑
    /// </summary>
    public partial class TakeSelectSingleVolumeDialog : UserControl
    {
        public event Action<TakeSelectSingleVolumeDialog> OkClick;
        public event Action<TakeSelectSingleVolumeDialog> CancelClick;

        /// <summary>
        /// singleVolume selects the pre-checked row, and the remaining fields are sent unchanged to
        /// the service on each Refresh.
        /// </summary>
        private double singleVolume;
        private long productSampleId;
        private long storageId;
        private long customId;
        private String customName;
        private String customPhone;
        private long productTypeId;
        private String productUnit;
        private long productSpecId;

        /// <summary>
        /// Returns a new list holding the rows checked at the time of the call; it is empty when
        /// nothing is checked.
        /// </summary>
        public List<TakeSelectSingleVolumeInfoVM> CheckedSingleVolumeList
        {
            get
            {
                TakeSelectSingleVolumeVM vm = this.DataContext as TakeSelectSingleVolumeVM;
                return vm.StorageSingleVolumeVmList.Where(vm1 => vm1.IsChecked).ToList();           
            }
        }

        public TakeSelectSingleVolumeDialog(double singleVolume, long customId, string customName, string customPhone, long productSampleId, long productTypeId, long productSpecId, long storageId, string productUnit)
        {
            this.singleVolume = singleVolume;
            this.productSampleId = productSampleId;
            this.productTypeId = productTypeId;
            this.storageId = storageId;
            this.productUnit = productUnit;
            this.productSpecId = productSpecId;
            this.customId = customId;
            this.customName = customName;
            this.customPhone = customPhone;
            InitializeComponent();
        }

        /// <summary>
        /// Sets the ids to zero and the text filters to empty, and Refresh sends exactly these
        /// values to the service.
        /// </summary>
        public TakeSelectSingleVolumeDialog()
        {
            this.productSampleId = 0;
            this.productTypeId = 0;
            this.storageId = 0;
            this.productUnit = "";
            this.productSpecId = 0;
            this.customId = 0;
            this.customName = "";
            this.customPhone = "";
            InitializeComponent();
        }



        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is closed before OkClick runs, so subscribers read the selection after
            // the host has dismissed it.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);

            if (OkClick != null)
            {
                OkClick(this);
            }
        }


        /// <summary>
        /// The view model is fetched before the Staffer callback is attached, and the callback
        /// changes its list only inside Dispatcher.Invoke.
        /// </summary>
        private void Refresh()
        {
            TakeSelectSingleVolumeVM takeSelectSingleVolumeVm  = this.DataContext as TakeSelectSingleVolumeVM;
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                IStorageTakeService serivce = ServiceFactory.GetSerivce<IStorageTakeService>();
                RemoteCollection<double> singleVolumeList = serivce.GetSingleVolumes(customId, customName, customPhone, productSampleId, productTypeId, productSpecId, storageId, productUnit);
                // When Flag is false the current rows stay as they were, and the result is still
                // passed to d below.
                if (singleVolumeList.Flag)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // Clearing first means a repeated load replaces the rows instead of
                        // appending duplicates.
                        takeSelectSingleVolumeVm.StorageSingleVolumeVmList.Clear();
                        foreach (double singleVolume in singleVolumeList)
                        {
                            // Each row is built with a reference to the parent view model and
                            // keeps the raw number as Id, which the handlers below compare.
                            TakeSelectSingleVolumeInfoVM infoVm = new TakeSelectSingleVolumeInfoVM(takeSelectSingleVolumeVm);
                            infoVm.Id = singleVolume;
                            // The label uses the current culture, so 2.5 shows as "2.5" or "2,5"
                            // depending on the culture's decimal separator.
                            infoVm.SingleName = Convert.ToString(singleVolume);
                            takeSelectSingleVolumeVm.StorageSingleVolumeVmList.Add(infoVm);
                        }

                        // Pre-checks the first row whose Id is exactly equal to the stored
                        // singleVolume; if no returned value is equal, every row stays unchecked.
                        TakeSelectSingleVolumeInfoVM infoVm1 = takeSelectSingleVolumeVm.StorageSingleVolumeVmList.FirstOrDefault(vm => vm.Id == singleVolume);
                        if (infoVm1 != null)
                        {
                            infoVm1.IsChecked = true;
                        }
                    });               
                }
                d.FromBaseDto(singleVolumeList);
            };
            staffer.Start();        
        }

        /// <summary>
        /// Unchecks every row with a different Id and leaves the clicked row as the check box set
        /// it, so clicking the checked row can leave none checked.
        /// </summary>
        private void CbSingleVolume_Click(object sender, RoutedEventArgs e)
        {
            TakeSelectSingleVolumeVM vm = this.DataContext as TakeSelectSingleVolumeVM;
            TakeSelectSingleVolumeInfoVM keyVm = ((CheckBox)sender).DataContext as TakeSelectSingleVolumeInfoVM;
            foreach (TakeSelectSingleVolumeInfoVM egalVm in vm.StorageSingleVolumeVmList)
            {
                if (keyVm.Id != egalVm.Id)
                {
                    egalVm.IsChecked = false;
                }
            }
        }

        private void BtnItem_Click(object sender, RoutedEventArgs e)
        {
            TakeSelectSingleVolumeVM vm = this.DataContext as TakeSelectSingleVolumeVM;
            TakeSelectSingleVolumeInfoVM keyVm = ((Button)sender).DataContext as TakeSelectSingleVolumeInfoVM;

            // The row button forces its item on before clearing the others, so clicking an already
            // checked row keeps it selected.
            keyVm.IsChecked = true;

            foreach (TakeSelectSingleVolumeInfoVM egalVm in vm.StorageSingleVolumeVmList)
            {
                if (keyVm.Id != egalVm.Id)
                {
                    egalVm.IsChecked = false;
                }
            }

        }

    }
}
