/*
 * Code-behind for a dialog that creates or edits an employee record through the employee service,
 * working on the EmployeeDetailVM held in DataContext. The constructor that is used sets
 * ActionMode and, when editing, the employee id. In edit mode, Loaded fetches the employee, the
 * departments and the work shifts into that view model. The department and shift lists are fetched
 * again each time their dropdown opens. Save validates the bound form, copies the view-model
 * values into locals and hands the service call to a Staffer; on success the dialog closes and
 * OkClick fires, while the close button closes it and fires CancelClick.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

using Syteria.Extension;
using Syteria.Cores;
using Syteria.Biz.Service;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Service.Impl;
using Syteria.Framework.Factory;
using Syteria.Biz.Dto.Remote;
using Syteria.Skin.Windows.Controls;

using Syteria.ViewModel;

namespace Syteria.Pages.Tools.Attendance.Employee
{
    /// <summary>
    /// 编辑员工资料
    /// </summary>
    public partial class EmployeeDetailDialog : UserControl
    {
        /// <summary>
        /// Id of the employee being edited. Only the edit constructor sets it, and Loaded reads it,
        /// so it stays 0 in create mode.
        /// </summary>
        private long employeeId;

        /// <summary>
        /// 0新增,1编辑
        /// </summary>
        public int ActionMode { get; set; } = 0;

        /// <summary>
        /// Raised after a successful create or modify, once the dialog has already been closed.
        /// </summary>
        public event Action<EmployeeDetailDialog> OkClick;
        /// <summary>
        /// Raised by the close button after the dialog has been closed; nothing is saved on this
        /// path.
        /// </summary>
        public event Action<EmployeeDetailDialog> CancelClick;

        /// <summary>
        /// Identity choices for CboAdmin: each key is the visible label and each value is the
        /// numeric code, 1 for administrator and 2 for ordinary employee.
        /// </summary>
        Dictionary<string, Int32> identifyDirectory = new Dictionary<string, int>();
        /// <summary>
        /// Sex choices for CboSex, with male mapped to 1 and female to 0.
        /// </summary>
        Dictionary<string, Int32> sexDirectory = new Dictionary<string, int>();
        /// <summary>
        /// Create mode: ActionMode is 0 and no employee id is set, so Loaded fetches nothing.
        /// </summary>
        public EmployeeDetailDialog()
        {
            this.ActionMode = 0;
            InitializeComponent();
            this.identifyDirectory.Add("管理员", 1);
            this.identifyDirectory.Add("普通员工", 2);
            this.CboAdmin.ItemsSource = this.identifyDirectory;

            this.sexDirectory.Add("男", 1);
            this.sexDirectory.Add("女", 0);
            this.CboSex.ItemsSource = this.sexDirectory;
        }
        /// <summary>
        /// Edit mode: ActionMode 1 and the id are set before InitializeComponent, so both are in
        /// place when Loaded later calls LoadEmployee.
        /// </summary>
        public EmployeeDetailDialog(long employeeId)
        {
            this.ActionMode = 1;
            this.employeeId = employeeId;
            InitializeComponent();
            this.identifyDirectory.Add("管理员", 1);
            this.identifyDirectory.Add("普通员工", 2);
            this.CboAdmin.ItemsSource = this.identifyDirectory;

            this.sexDirectory.Add("男", 1);
            this.sexDirectory.Add("女", 0);
            this.CboSex.ItemsSource = this.sexDirectory;
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is closed first, and then CancelClick tells the host it was dismissed.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            this.CancelClick?.Invoke(this);
        }

        private void CboxDepts_DropDown(object sender, RoutedEventArgs e)
        {
            // Fetches the department list each time the dropdown opens, replacing any earlier
            // entries.
            this.LoadDepts();
        }

        private void CboxWorkShifts_DropDown(object sender, RoutedEventArgs e)
        {
            this.LoadWorkShifts();
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // ActionMode picks the service call: 0 creates, and any other value modifies.
            if (this.ActionMode == 0)
            {
                this.CreateEmployee();
            }
            else
            {
                this.ModifyEmployee();
            }
        }

        /// <summary>
        /// 新增
        /// </summary>
        private void CreateEmployee()
        {

            // Pushes the form's bindings into the view model and collects the validation failures;
            // any failure stops the save before anything is sent.
            List<ValidationError> error = this.GridForm.UpdateBindingSources();
            if (error != null && error.Count > 0)
            {
                return;
            }

            var vm = this.DataContext as EmployeeDetailVM;
            // The values are copied into locals now, so the DoExecute delegate sends what the form
            // held at click time and does not read the view model later.
            String employeeName = vm.EmployeeName;
            String employeeCode = vm.EmployeeCode;
            int sex = vm.Sex;
            String worksShiftCode = vm.WorkShiftCode;
            long deptId = vm.DeptId;
            int identity = vm.Identity;

            Staffer staffer = new Staffer(this);
            // On success the dialog closes and only then does OkClick fire, the same order as the
            // close button.
            staffer.OnSuccess += delegate (Object control, StafferEventArgs dto)
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                this.OkClick?.Invoke(this);
            };
            // DoExecute performs the remote create and copies the returned BaseDto into the
            // report.
            staffer.DoExecute += delegate (Object o, Staffer.StafferReport d)
            {
                IWorkEmployeeService employeeService = ServiceFactory.GetSerivce<WorkEmployeeService>();
                BaseDto ret = employeeService.CreateEmployee(employeeName, employeeCode, sex, worksShiftCode, deptId, identity);
                d.FromBaseDto(ret);
            };
            staffer.Start();
        }

        /// <summary>
        /// 修改
        /// </summary>
        private void ModifyEmployee()
        {
            List<ValidationError> error = this.GridForm.UpdateBindingSources();
            if (error != null && error.Count > 0)
            {
                return;
            }

            var vm = this.DataContext as EmployeeDetailVM;
            // This Id was placed in the view model by LoadEmployee and identifies the record to
            // update.
            long id = vm.Id;
            String employeeName = vm.EmployeeName;
            String employeeCode = vm.EmployeeCode;
            int identity = vm.Identity;
            int sex = vm.Sex;
            long deptId = vm.DeptId;
            String worksShiftCode = vm.WorkShiftCode;

            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += delegate (Object control, StafferEventArgs dto)
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                this.OkClick?.Invoke(this);
            };
            staffer.DoExecute += delegate (Object o, Staffer.StafferReport d)
            {
                IWorkEmployeeService employeeService = ServiceFactory.GetSerivce<WorkEmployeeService>();
                BaseDto ret = employeeService.ModifyEmployee(id, employeeName, sex, worksShiftCode, deptId, identity);
                d.FromBaseDto(ret);
            };
            staffer.Start();

        }

        /// <summary>
        /// Only edit mode fetches data on load; in create mode the lists are filled when each
        /// dropdown opens.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //修改模式加载数据
            if (this.ActionMode == 1)
            {
                this.LoadEmployee(this.employeeId);
            }
        }

        /// <summary>
        /// 加载员工
        /// </summary>
        private void LoadEmployee(long employeeId)
        {
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += delegate (Object o, Staffer.StafferReport d)
            {

                // The department and shift lists are filled before the employee's DeptId and shift
                // fields are set, so the combo boxes already hold matching items.
                this.LoadDepts();
                this.LoadWorkShifts();
                IWorkEmployeeService employeeService = ServiceFactory.GetSerivce<IWorkEmployeeService>();
                EmployeeDto employeeDto = employeeService.GetEmployee(employeeId);
                // On a failed fetch the view model is left unchanged, but the result is still
                // reported below.
                if (employeeDto.Flag)
                {
                    // View-model properties are set through Dispatcher.Invoke, so the bound
                    // controls update on the UI thread.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        EmployeeDetailVM vm = this.DataContext as EmployeeDetailVM;
                        vm.Id = employeeDto.Id;
                        vm.EmployeeName = employeeDto.EmployeeName;
                        vm.EmployeeCode = employeeDto.EmployeeCode;
                        vm.Nickname = employeeDto.Nickname;
                        vm.Sex = employeeDto.Sex;
                        vm.DeptId = employeeDto.DeptId;
                        vm.FingerCount = employeeDto.FingerCount;
                        vm.Fingerprint1 = employeeDto.Fingerprint1;
                        vm.Fingerprint2 = employeeDto.Fingerprint2;
                        vm.Fingerprint3 = employeeDto.Fingerprint3;
                        vm.Identity = employeeDto.Identity;
                        vm.WorkShiftId = employeeDto.WorkShiftId;
                        vm.WorkShiftCode = employeeDto.WorkShiftCode;
                        vm.WorkShiftName = employeeDto.WorkShiftName;
                    }));
                }

                // The EmployeeDto is reported as a BaseDto whether or not Flag was set.
                d.FromBaseDto(employeeDto);
            };
            staffer.Start();
        }

        /// <summary>
        /// 加载部门
        /// </summary>
        private void LoadDepts()
        {
            EmployeeDetailVM vm = null;
            // Dispatcher.Invoke runs synchronously, so vm is assigned and the old entries are
            // cleared before the remote call. This lets the method run both from the dropdown
            // handler and from inside LoadEmployee's DoExecute.
            Dispatcher.Invoke(new Action(() => {
                vm = this.DataContext as EmployeeDetailVM;
                vm.DeptInfoVmList.Clear();
            }));
            IWorkDeptService deptService = ServiceFactory.GetSerivce<IWorkDeptService>();
            RemoteCollection<DeptDto> deptDtoList = deptService.GetAll(-1, null, null);
            // If the call fails or returns no rows, the list stays empty after the clear above.
            if (deptDtoList.Flag)
            {
                if (deptDtoList.Count > 0)
                {
                    // All departments are added in a single dispatcher call rather than in one
                    // call per item.
                    Dispatcher.Invoke(new Action(() => {
                        foreach (var item in deptDtoList)
                        {
                            DeptInfoVM deptInfoVM = new DeptInfoVM();
                            deptInfoVM.Id = item.Id;
                            deptInfoVM.DeptName = item.DeptName;
                            vm?.DeptInfoVmList.Add(deptInfoVM);
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// 加载班别
        /// </summary>
        private void LoadWorkShifts()
        {
            EmployeeDetailVM vm = null;
            // Same pattern as LoadDepts: clear on the UI thread, fetch, then add every returned
            // shift in one dispatched batch. A failed or empty result leaves the list empty.
            Dispatcher.Invoke(new Action(() => {
                vm = this.DataContext as EmployeeDetailVM;
                vm.WorkShiftVMList.Clear();
            }));
            IWorkConfigService workConfigService = ServiceFactory.GetSerivce<IWorkConfigService>();
            RemoteCollection<WorkShiftDto> workShiftDtoList = workConfigService.GetWorkShift();
            if (workShiftDtoList.Flag)
            {
                if (workShiftDtoList.Count > 0)
                {
                    Dispatcher.Invoke(new Action(() => {
                        foreach (var item in workShiftDtoList)
                        {
                            WorkShiftVM workShiftVM = new WorkShiftVM();
                            workShiftVM.Id = item.Id;
                            workShiftVM.ShiftName = item.ShiftName;
                            workShiftVM.ShitfCode = item.ShitfCode;
                            workShiftVM.WorkStartTime = item.WorkStartTime;
                            workShiftVM.WorkEndTime = item.WorkEndTime;
                            workShiftVM.AddTime = item.AddTime;
                            workShiftVM.LastUpdateTime = item.LastUpdateTime;
                            vm?.WorkShiftVMList.Add(workShiftVM);
                        }
                    }));
                }
            }
        }
    }
}
