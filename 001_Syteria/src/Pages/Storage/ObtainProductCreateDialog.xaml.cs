/*
 * Collects a new stock product's name and description, validates the form and creates the product
 * through IStorageProductSampleService inside a Staffer job. The dialog closes and raises OkClick
 * only from the job's OnSuccess handler, so a subscriber can reload its product list knowing the
 * create went through.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Syteria.Pages.Storage
{
    public partial class ObtainProductCreateDialog : UserControl, IComponentConnector
    {
        public event Action<ObtainProductCreateDialog> OkClick;
        public event Action<ObtainProductCreateDialog> CancelClick;
        public ObtainProductCreateDialog()
        {
            InitializeComponent();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Pushes the bound field values into the view model and collects validation errors;
            // with any error the dialog stays open and nothing is sent.
            List<ValidationError> errors = GridForm.UpdateBindingSources();
            if (errors != null && errors.Count > 0)
            {
                return;
            }
            ObtainProductCreateVM vm = this.DataContext as ObtainProductCreateVM;
            // Read into locals on the UI thread, so the background job works from a snapshot of
            // the form.
            string productName = vm.ProductName;
            string description = vm.Description;
            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (object control, StafferEventArgs dto) =>
            {
                // Closing first means OkClick subscribers run after the dialog is gone.
                Skin.Windows.Controls.SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (OkClick != null)
                {
                    OkClick(this);
                }
            };
            staffer.DoExecute += (o, d) =>
            {
                IStorageProductSampleService service = ServiceFactory.GetSerivce<IStorageProductSampleService>();
                BaseDto ret = service.Create(productName, description);
                d.FromBaseDto(ret);
            };
            staffer.Start();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Skin.Windows.Controls.SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            if (CancelClick != null)
            {
                CancelClick(this);
            }
        }
    }
}
