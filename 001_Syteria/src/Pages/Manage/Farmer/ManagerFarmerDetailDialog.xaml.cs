/*
 * Dialog for adding a farmer or editing one. The mode is chosen by ActionMode, which is 0 from the
 * parameterless constructor and 1 from the constructor that takes an id. When editing, Loaded
 * fetches the farmer via IFarmerService in a Staffer job and writes its name, phone and
 * description into the ManagerFarmerDetailVM data context on the UI thread. Save validates the
 * form and the phone, then sends the view-model values to CreateFarmer or ModifyFarmer in a
 * Staffer job. A successful save closes the dialog and raises OkClick; ManagerFarmerPage uses this
 * to reload its list.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Biz.Utils;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


namespace Syteria.Pages.Manage.Farmer
{
    /// <summary>
    /// ManagerFarmerDetailDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ManagerFarmerDetailDialog : UserControl
    {
        private Boolean controlInitalized = false;

        /// <summary>
        /// Assigned only by the id constructor and used only when ActionMode is 1.
        /// </summary>
        private long farmerId;
        public event Action<ManagerFarmerDetailDialog> OkClick;
        public event Action<ManagerFarmerDetailDialog> CancelClick;
        /// <summary>
        /// 1 selects editing and 0 selects adding. Save sends every non-zero value to ModifyFarmer,
        /// but Loaded fetches data only for exactly 1.
        /// </summary>
        public int ActionMode { get; set; } = 0;

        public ManagerFarmerDetailDialog()
        {
            this.ActionMode = 0;
            InitializeComponent();
        }

        public ManagerFarmerDetailDialog(long farmerId)
        {
            this.farmerId = farmerId;
            this.ActionMode = 1;
            InitializeComponent();
        }

        /// <summary>
        /// Each Loaded event in edit mode fetches the farmer again, since nothing here prevents a
        /// repeat load.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.ActionMode == 1)
            {
                this.LoadFarmer(this.farmerId);
            }

            if (!this.controlInitalized)
                this.controlInitalized = true;
        }

        private void LoadFarmer(long farmerId)
        {
            Staffer staffer = new Staffer(this);

            // The fetch runs in the Staffer's DoExecute handler, and its DTO is passed back
            // through the report at the end.
            staffer.DoExecute += (Object o, Staffer.StafferReport d) =>
            {
                IFarmerService farmerService = ServiceFactory.GetSerivce<IFarmerService>();
                FarmerDto farmerDto = farmerService.GetFarmer(farmerId);
                // The view model is written only when the response Flag is set, and the writes are
                // marshalled to the UI thread with Dispatcher.Invoke.
                if (farmerDto.Flag)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        ManagerFarmerDetailVM managerFarmerDetailVm = this.DataContext as ManagerFarmerDetailVM;
                        managerFarmerDetailVm.Id = farmerDto.Id;
                        managerFarmerDetailVm.FarmerName = farmerDto.Name;
                        managerFarmerDetailVm.Phone = farmerDto.PhoneNumber;
                        managerFarmerDetailVm.Description = farmerDto.Description;
                    }
                    );
                }

                // A failed lookup is reported as well, because this call does not depend on Flag.
                d.FromBaseDto(farmerDto);
            };

            staffer.Start();
        }


        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Only 0 creates; every other mode saves as a modification.
            if (this.ActionMode == 0)
            {
                this.CreateFarmer();
            }
            else
            {
                this.ModifyFarmer();
            }
        }

        private void ModifyFarmer()
        {
            IFarmerService farmerService;
            long id;
            String farmerName;
            String phone;
            String description;

            // If the form grid reports any validation error, the method returns before touching
            // the view model.
            List<ValidationError> errors =GridForm.UpdateBindingSources();
            if (errors.Count > 0)
            {
                return;
            }

            // The id and the edited fields are snapshotted into locals so the job sends the values
            // as they were when Save was clicked.
            ManagerFarmerDetailVM managerFarmerDetailVm = this.DataContext as ManagerFarmerDetailVM;
            farmerService = ServiceFactory.GetSerivce<IFarmerService>();
            id = managerFarmerDetailVm.Id;
            farmerName = managerFarmerDetailVm.FarmerName;
            phone = managerFarmerDetailVm.Phone;
            description = managerFarmerDetailVm.Description;


            // A blank phone passes. A non-blank phone must satisfy CheckUtils.CheckPhone, or an
            // alert appears and the save stops.
            if (!String.IsNullOrWhiteSpace(phone) && !CheckUtils.CheckPhone(phone))
            {
                SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                return;
            }

            Staffer staffer = new Staffer(this);
            // A successful save closes this dialog and then raises OkClick with the dialog as the
            // argument.
            staffer.OnSuccess += (Object control, StafferEventArgs dto) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (OkClick != null)
                {
                    OkClick(this);
                }
            };

            staffer.DoExecute += (Object o, Staffer.StafferReport d) =>
            {
                // Uses the service instance resolved before the job was started. CreateFarmer
                // instead resolves its own inside the job.
                BaseDto baseDto = farmerService.ModifyFarmer(id, farmerName, phone, description);
                d.FromBaseDto(baseDto);
            };

            staffer.Start();
        }

        private void CreateFarmer()
        {
            String farmerName;
            String phone;
            String description;

            // Applies the same form validation and phone rule as ModifyFarmer, and sends no id.
            List<ValidationError> errors = GridForm.UpdateBindingSources();
            if (errors.Count > 0)
            {
                return;
            }

            ManagerFarmerDetailVM managerFarmerDetailVm = this.DataContext as ManagerFarmerDetailVM;
            farmerName = managerFarmerDetailVm.FarmerName;
            phone = managerFarmerDetailVm.Phone;
            description = managerFarmerDetailVm.Description;


            if (!String.IsNullOrWhiteSpace(phone) && !CheckUtils.CheckPhone(phone))
            {
                SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                return;
            }

            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (Object control, StafferEventArgs dto) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (OkClick != null)
                {
                    OkClick(this);
                }
            };

            staffer.DoExecute += (Object o, Staffer.StafferReport d) =>
            {
                IFarmerService farmService = ServiceFactory.GetSerivce<IFarmerService>();
                BaseDto baseDto = farmService.CreateFarmer(farmerName, phone, description);
                d.FromBaseDto(baseDto);
            };

            staffer.Start();
        }

        /// <summary>
        /// Dismisses the dialog; neither OkClick nor CancelClick is raised.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }
    }

}
