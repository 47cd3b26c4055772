/*
 * Dialog for creating or editing a salary setting for a department and sex. The parameterless
 * constructor sets create mode (ActionMode 0); the id constructor sets edit mode (1). In edit
 * mode, Loaded fetches departments and the stored setting into SalarySettingDetailVM through
 * Staffer. Save checks the form's bindings, copies the view-model values into locals, and calls
 * either the create or the modify service. On success it closes the dialog and raises OkClick.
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

namespace Syteria.Pages.Tools.Attendance.Settings
{
    /// <summary>
    /// SalarySettingDetailDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SalarySettingDetailDialog : UserControl
    {
        /// <summary>
        /// Raised after a successful create or modify, after the close command has run, so
        /// listeners can reload their lists.
        /// </summary>
        public event Action<SalarySettingDetailDialog> OkClick;

        public event Action<SalarySettingDetailDialog> CancelClick;

        /// <summary>
        /// Maps the sex label shown in CboSex to its stored code: "男" (male) is 1 and "女" (female)
        /// is 0.
        /// </summary>
        private Dictionary<string, int> sexDirectory = new Dictionary<string, int>();

        private bool controlInitalized = false;

        private long salarySettingId;

        /// <summary>
        /// 0 means create and 1 means edit; both Loaded and BtnSave_Click branch on this value.
        /// </summary>
        public int ActionMode { get; set; } = 0;

        public SalarySettingDetailDialog()
        {
            this.ActionMode = 0;
            this.InitializeComponent();
            this.sexDirectory.Add("男", 1);
            this.sexDirectory.Add("女", 0);
            this.CboSex.ItemsSource = this.sexDirectory;
        }

        /// <summary>
        /// Edit-mode constructor; the id is stored and only used once the control is loaded.
        /// </summary>
        public SalarySettingDetailDialog(long salarySettingId)
        {
            this.ActionMode = 1;
            this.salarySettingId = salarySettingId;
            this.InitializeComponent();
            
            this.sexDirectory.Add("男", 1);
            this.sexDirectory.Add("女", 0);
            this.CboSex.ItemsSource = this.sexDirectory;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only edit mode loads stored values; create mode starts from the view model's
            // defaults.
            if(ActionMode == 1)
            {
                LoadSalarySetting(this.salarySettingId);
            }
        }

        private void LoadSalarySetting(long salarySettingId)
        {
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                // Departments are loaded before the setting is fetched, so the department list is
                // filled by the time DeptId and DeptName are set.
                LoadDepts();
                IWorkConfigService workConfigService = ServiceFactory.GetSerivce<IWorkConfigService>();
                WorkDeptSalaryDto workDeptSalaryDto = workConfigService.GetWorkDeptSalary(salarySettingId);
                // The view model is filled, and the result passed to Staffer, only when Flag is
                // set.
                if(workDeptSalaryDto.Flag)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // The view-model updates run inside Dispatcher.Invoke.
                        SalarySettingDetailVM salarySettingDetailVm = this.DataContext as SalarySettingDetailVM;
                        salarySettingDetailVm.Id = workDeptSalaryDto.Id;
                        salarySettingDetailVm.Sex = workDeptSalaryDto.Sex;
                        salarySettingDetailVm.DeptId = workDeptSalaryDto.DeptId;
                        salarySettingDetailVm.DeptName = workDeptSalaryDto.DeptName;
                        salarySettingDetailVm.MorningShiftSalary = workDeptSalaryDto.MorningShiftSalary;
                        salarySettingDetailVm.HalfShiftSalary = workDeptSalaryDto.HalfShiftSalary;
                        salarySettingDetailVm.AllShiftSalary = workDeptSalaryDto.AllShiftSalary;
                        salarySettingDetailVm.LateCharge = workDeptSalaryDto.LateCharge;
                        salarySettingDetailVm.LeaveCharge = workDeptSalaryDto.LeaveCharge;
                    });

                    d.FromBaseDto(workDeptSalaryDto);
                }
            };
            staffer.Start();

        }


        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            // Both the close and the cancel buttons run the dialog host's close command with the
            // clicked button as its target.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            if(ActionMode == 0)
            {
                CreateSalarySetting();
            }
            else
            {
                ModifySalarySetting();
            }
        }

        private void ModifySalarySetting()
        {
            // Any error returned from the form's bindings stops the save before a service call or
            // a Staffer is created.
            var modifyErrors = GridForm.UpdateBindingSources();
            if (modifyErrors != null && modifyErrors.Count > 0)
            {
                return;
            }

            SalarySettingDetailVM salarySettingDetailVm = this.DataContext as SalarySettingDetailVM;
            // Values are copied into locals so the DoExecute callback sends the values as they
            // were when Save was clicked.
            var id = salarySettingDetailVm.Id;
            var deptId = salarySettingDetailVm.DeptId;
            var sex = salarySettingDetailVm.Sex;
            var morningShiftSalary = salarySettingDetailVm.MorningShiftSalary;
            var halfShiftSalary = salarySettingDetailVm.HalfShiftSalary;
            var allShiftSalary = salarySettingDetailVm.AllShiftSalary;
            var lateCharge = salarySettingDetailVm.LateCharge;
            var leaveCharge = salarySettingDetailVm.LeaveCharge;
            
            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (control, dto) =>
            {
                // The dialog is closed first, then OkClick is raised with this dialog as its
                // argument.
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                OkClick?.Invoke(this);
            };
            staffer.DoExecute += (o, d) =>
            {
                IWorkConfigService workConfigService = ServiceFactory.GetSerivce<IWorkConfigService>();
                BaseDto dto = workConfigService.ModifyWorkDeptSalary(id, deptId, sex, morningShiftSalary, halfShiftSalary, allShiftSalary, lateCharge, leaveCharge);
                d.FromBaseDto(dto);
            };
            staffer.Start();
        }

        private void CreateSalarySetting()
        {
            var createErrors = GridForm.UpdateBindingSources();
            if (createErrors != null && createErrors.Count > 0)
            {
                return;
            }

            SalarySettingDetailVM salarySettingDetailVm = this.DataContext as SalarySettingDetailVM;
            var deptId = salarySettingDetailVm.DeptId;
            var sex = salarySettingDetailVm.Sex;
            var morningShiftSalary = salarySettingDetailVm.MorningShiftSalary;
            var halfShiftSalary = salarySettingDetailVm.HalfShiftSalary;
            var allShiftSalary = salarySettingDetailVm.AllShiftSalary;
            var lateCharge = salarySettingDetailVm.LateCharge;
            var leaveCharge = salarySettingDetailVm.LeaveCharge;

            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (control, dto) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                OkClick?.Invoke(this);
            };
            staffer.DoExecute += (o, d) =>
            {
                IWorkConfigService workConfigService = ServiceFactory.GetSerivce<IWorkConfigService>();
                // No id is passed for a new setting, unlike ModifySalarySetting.
                BaseDto dto = workConfigService.CreateWorkDeptSalary(deptId, sex, morningShiftSalary, halfShiftSalary, allShiftSalary, lateCharge, leaveCharge);
                d.FromBaseDto(dto);
            };
            staffer.Start();
        }

        private void CboxDepts_DropDown(object sender, RoutedEventArgs e)
        {
            LoadDepts();
        }

        /// <summary>
        /// Used both from the drop-down handler and from inside LoadSalarySetting's DoExecute. It
        /// clears the list through Dispatcher.Invoke, calls the department service on the calling
        /// thread, then adds the results through Dispatcher.Invoke. A failed or empty result leaves
        /// the list empty.
        /// </summary>
        private void LoadDepts()
        {
            SalarySettingDetailVM salarySettingDetailVm = null;
            this.Dispatcher.Invoke(()=> {
                salarySettingDetailVm = this.DataContext as SalarySettingDetailVM;
                salarySettingDetailVm.DeptInfoVmList.Clear();
            });
            
            IWorkDeptService workDeptService = ServiceFactory.GetSerivce<IWorkDeptService>();
            RemoteCollection<DeptDto> deptDtoList = workDeptService.GetAll(-1L, null, null);
            if (deptDtoList.Flag && deptDtoList.Count > 0)
            {
                this.Dispatcher.Invoke(()=> {
                    foreach (DeptDto deptDto in deptDtoList)
                    {
                        DeptInfoVM deptInfoVm = new DeptInfoVM();
                        deptInfoVm.Id = deptDto.Id;
                        deptInfoVm.DeptName = deptDto.DeptName;
                        // The view model captured in the first Invoke is reused here, so the rows
                        // go into the same collection that was just cleared.
                        salarySettingDetailVm?.DeptInfoVmList.Add(deptInfoVm);
                    }
                });
                
            }
        }
    }
}
