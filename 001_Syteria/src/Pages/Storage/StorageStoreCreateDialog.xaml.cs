/*
 * Checks the form, then passes the entered code, location and description to the storage service
 * through a Staffer job. On success the dialog is closed before OkClick fires, and cancelling only
 * closes it.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Storage
{
    public partial class StorageStoreCreateDialog : UserControl
    {
        public event Action<StorageStoreCreateDialog> OkClick;
        public event Action<StorageStoreCreateDialog> CancelClick;

        public StorageStoreCreateDialog()
        {
            InitializeComponent();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Pushes each binding's text to the view model; any returned error ends the click
            // here, so nothing is sent.
            var errs = GridForm.UpdateBindingSources();
            if (errs != null && errs.Count > 0)
            {
                return;
            }
            // DataContext must be an ObtainStoreCreateVM. The values are copied into locals, so
            // the work lambda captures plain strings rather than the view model.
            var vm = DataContext as ObtainStoreCreateVM;
            String storageCode = vm.StoreCode;
            String location = vm.StoreLocation;
            String description = vm.Description;
            Staffer st = new Staffer(this);
            st.OnSuccess += (object control, StafferEventArgs dto) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (OkClick != null)
                {
                    OkClick(this);
                }
            };
            st.DoExecute += (object o, Staffer.StafferReport d) =>
            {
                var storageService = ServiceFactory.GetSerivce<IStorageService>();
                BaseDto result = storageService.createStorage(storageCode, location, description);
                // The service's BaseDto is passed to the report instead of being checked here.
                d.FromBaseDto(result);
            };
            st.Start();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }
    }
}
