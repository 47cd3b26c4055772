/*
 * Collects a product type name and description for one product sample and creates it through the
 * storage product type service. The OK handler first validates the form bindings and reads the
 * values from the view model. It then hands the remote call to a Staffer, and only the Staffer's
 * success handler closes the dialog and raises OkClick, so listeners hear of a created type after
 * the host has been asked to close.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using System; 
using System.Collections.Generic;
using System.Windows; 
using System.Windows.Controls;
using System.Windows.Documents;

namespace Syteria.Pages.Storage
{
    /// <summary>
    /// ObtainProductTypeCreateDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ObtainProductTypeCreateDialog : UserControl
    {
        public event Action<ObtainProductTypeCreateDialog> OkClick;

        public event Action<ObtainProductTypeCreateDialog> CancelClick;

        /// <summary>
        /// Sample the new product type is created under; it is fixed at construction and sent with
        /// every create call.
        /// </summary>
        private long productSampleId;

        public ObtainProductTypeCreateDialog(long productSampleId)
        {
            this.productSampleId = productSampleId;
            InitializeComponent();
        }


        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Pushes bound input into the view model first; any validation error stops here,
            // leaving the dialog open with nothing sent.
            List<ValidationError> validationErrors = GridForm.UpdateBindingSources();
            if (validationErrors != null && validationErrors.Count > 0)
            {
                return;
            }

            StorageProductTypeCreateVM storageProductTypeCreateVM = DataContext as StorageProductTypeCreateVM;
            // Values are copied to locals before the work handler is attached, so the create call
            // receives what the form held when OK was pressed.
            string productTypeName = storageProductTypeCreateVM.ProductTypeName;
            string description = storageProductTypeCreateVM.Description;


            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (object control, StafferEventArgs dto) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if( OkClick != null )
                {
                    OkClick(this);
                }
            };
            staffer.DoExecute += (object o, Staffer.StafferReport d) =>
            {
                IStorageProductTypeService storageProductTypeService = ServiceFactory.GetSerivce<IStorageProductTypeService >();
                // The service result goes into the report passed to the work handler.
                BaseDto dto = storageProductTypeService.Create(productSampleId,productTypeName,description ); 
                d.FromBaseDto(dto);
            };
            staffer.Start();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }
    }
}
