/*
 * Shows one form for adding or editing a delivery person, with the mode chosen by the constructor.
 * In edit mode, the Loaded handler fetches the record through IShipperService inside a Staffer
 * job. It copies the record into the ManagerShipperDetailVM DataContext and checks the matching
 * status radio button. Save validates the bound form and checks the optional phone number. It then
 * runs create or modify in a Staffer job, and on success the host dialog closes and OkClick is
 * raised.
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
using Newtonsoft.Json;
using Syteria.Biz.Utils;
using Syteria.Pages.Common;

namespace Syteria.Pages.Manage.Shipper {
    /// <summary>
    /// 编辑配送员 Control
    /// </summary>
    public partial class ManagerShipperDetailDialog : UserControl {

        /// <summary>
        /// 操作模式 0：增加 1：修改
        /// </summary>
        public int ActionMode { get; set; } = 0;

        private bool controlInitalized = false;

        /// <summary>
        /// 传入参数
        /// </summary>
        private long shipperId;

        /// <summary>
        /// Raised only after a save succeeds, once the dialog has closed; the list page uses it to
        /// reload.
        /// </summary>
        public event Action<ManagerShipperDetailDialog> OkClick;

        public event Action<ManagerShipperDetailDialog> CancelClick;

        public ManagerShipperDetailDialog() {
            ActionMode = 0;
            InitializeComponent();
        }

        /// <summary>
        /// Edit-mode constructor: stores the id that UserControl_Loaded passes to LoadShipper, and
        /// sets ActionMode to 1 so BtnSave_Click routes to ModifyShipper.
        /// </summary>
        public ManagerShipperDetailDialog(long shipperId) {
            this.shipperId = shipperId;
            ActionMode = 1;
            InitializeComponent();
        }

        /// <summary>
        /// Loaded can fire again if the control is re-added to the visual tree, which reloads the
        /// record over any unsaved edits.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            //修改
            if (ActionMode == 1) {
                LoadShipper(shipperId);
            }

            if (!controlInitalized)
                controlInitalized = true;
        }

        private void LoadShipper(long shipperId) {
            Staffer staffer = new Staffer(this);
            // View-model and radio-button writes go through Dispatcher.Invoke so they run on the
            // UI thread.
            staffer.DoExecute += (o, d) => {
                IShipperService shipperService = ServiceFactory.GetSerivce<IShipperService>();

                ShipperDto shipperDto = shipperService.GetShipper(shipperId);
                // On a failed result the form stays empty, but the dto is still handed to d below,
                // so the Staffer receives the failure.
                if (shipperDto.Flag) {
                    this.Dispatcher.Invoke(new Action(() => {
                        ManagerShipperDetailVM managerShipperDetailVM = this.DataContext as ManagerShipperDetailVM;
                        managerShipperDetailVM.Id = shipperDto.Id;
                        managerShipperDetailVM.ShipperName = shipperDto.Name;
                        managerShipperDetailVM.Phone = shipperDto.PhoneNumber;
                        managerShipperDetailVM.Address = shipperDto.Address;
                        managerShipperDetailVM.Enabled = shipperDto.Enabled;
                        // Checking a radio button fires its Checked handler, which writes the same
                        // Enabled value back, so the buttons and view model agree.
                        if (managerShipperDetailVM.Enabled) {
                            RBEnabled.IsChecked = true;
                        } else {
                            RBUnEnabled.IsChecked = true;
                        }
                    }));
                }
                d.FromBaseDto(shipperDto);
            };
            staffer.Start();
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e) {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        //保存
        private void BtnSave_Click(object sender, RoutedEventArgs e) {
            if (ActionMode == 0) {
                CreateShipper();
            } else {
                ModifyShipper();
            }
        }

        private void ModifyShipper() {
            // Pushes pending binding values into the view model and returns the validation errors;
            // any error aborts the save and leaves the dialog open.
            List<ValidationError> errors = GridForm.UpdateBindingSources();
            if (errors.Count > 0) {
                return;
            }

            var managerShipperDetailVM = this.DataContext as ManagerShipperDetailVM;
            IShipperService shipperService = ServiceFactory.GetSerivce<IShipperService>();
            // Values are copied into locals before the job starts, so the DoExecute lambda does
            // not read the view model.
            long id = managerShipperDetailVM.Id;
            string shipperName = managerShipperDetailVM.ShipperName;
            string phone = managerShipperDetailVM.Phone;
            string address = managerShipperDetailVM.Address;
            bool enabled = managerShipperDetailVM.Enabled;

            // Phone is optional: a null or whitespace value skips the check, and only a non-empty
            // value that CheckUtils.CheckPhone rejects shows the alert and stops.
            if (!string.IsNullOrWhiteSpace(phone) && !CheckUtils.CheckPhone(phone)) {
                SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                return;
            }

            Staffer staffer = new Staffer(this);
            // The dialog closes before OkClick, so subscribers such as the list refresh run after
            // it is gone.
            staffer.OnSuccess += (object control, StafferEventArgs dto) => {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                OkClick?.Invoke(this);
            };

            staffer.DoExecute += (o, d) => {
                BaseDto baseDto = shipperService.ModifyShipper(id,shipperName,phone,address,enabled);
                d.FromBaseDto(baseDto);
            };
            staffer.Start();


        }

        /// <summary>
        /// Same flow as ModifyShipper without the id, which the create call does not take; here the
        /// service is resolved inside DoExecute.
        /// </summary>
        private void CreateShipper() {
            List<ValidationError> errors = GridForm.UpdateBindingSources();
            if (errors.Count > 0) {
                return;
            }

            var managerShipperDetailVM = this.DataContext as ManagerShipperDetailVM;
            string shipperName = managerShipperDetailVM.ShipperName;
            string phone = managerShipperDetailVM.Phone;
            string address = managerShipperDetailVM.Address;
            bool enabled = managerShipperDetailVM.Enabled;

            if (!string.IsNullOrWhiteSpace(phone) && !CheckUtils.CheckPhone(phone)) {
                SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                return;
            }

            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (object control, StafferEventArgs dto) => {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                OkClick?.Invoke(this);
            };

            staffer.DoExecute += (o, d) => {
                IShipperService shipperService = ServiceFactory.GetSerivce<IShipperService>();
                BaseDto baseDto = shipperService.CreateShipper(shipperName, phone, address, enabled);
                d.FromBaseDto(baseDto);
            };
            staffer.Start();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e) {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        /// <summary>
        /// These handlers keep Enabled in step with the radio buttons, including when LoadShipper
        /// checks one.
        /// </summary>
        private void RBUnEnabled_Checked(object sender, RoutedEventArgs e) {
            var managerAccountDetailVM = this.DataContext as ManagerShipperDetailVM;
            managerAccountDetailVM.Enabled = false;
        }

        private void RBEnabled_Checked(object sender, RoutedEventArgs e) {
            var managerAccountDetailVM = this.DataContext as ManagerShipperDetailVM;
            managerAccountDetailVM.Enabled = true;
        }

      
    }


}
