/*
 * Collects a name and description for a new product spec under a fixed product sample and creates
 * it through the storage spec service. On OK, the bound form is validated and values are read from
 * the view model in the DataContext. The create call then runs as a Staffer job, whose success
 * handler closes the dialog and raises OkClick.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Storage {
    /// <summary>
    /// 对话框视图：创建农产品规格
    /// </summary>
    public partial class ObtainProductSpecCreateDialog : UserControl {
        public event System.Action<ObtainProductSpecCreateDialog> OkClick;
        public event System.Action<ObtainProductSpecCreateDialog> CancelClick;

        /// <summary>
        /// Sample the new spec belongs to, set at construction and passed unchanged to Create.
        /// </summary>
        private long productSampleId;

        public ObtainProductSpecCreateDialog(long productSampleId) {
            this.productSampleId = productSampleId;
            InitializeComponent();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e) {
            // Pushes pending bindings into the view model; any validation error stops here before
            // the service is called.
            List<ValidationError> validationErrors = GridForm.UpdateBindingSources();
            if (validationErrors != null && validationErrors.Count > 0) {
                return;
            }

            ObtainProductSpecCreateVM obtainProductSpecCreateVM = this.DataContext as ObtainProductSpecCreateVM;

            // Read before the Staffer starts, so the handlers capture these strings rather than
            // later view model edits.
            string productSpecName = obtainProductSpecCreateVM.ProductSpecName;
            string description = obtainProductSpecCreateVM.Description;

            Staffer staffer = new Staffer(this);

            staffer.OnSuccess += (control, dto) => {
                // Closes the dialog before raising OkClick, so subscribers act after it has
                // closed.
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (OkClick != null) {
                    OkClick(this);
                }
            };

            staffer.DoExecute += (o, d) => {
                IStorageProductSpecService productSpecService = ServiceFactory.GetSerivce<IStorageProductSpecService>();
                BaseDto dto = productSpecService.Create(productSampleId, productSpecName, description);
                // Passes the service result to the Staffer through d.
                d.FromBaseDto(dto);
            };

            staffer.Start();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e) {
            // Closes the dialog with the clicked button as the command target.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }
    }
}
