/*
 * Creates or renames a department in a dialog: the parameterless constructor leaves create mode,
 * while the two-argument one switches to modify mode and preloads the view model with the
 * department's id and name. Save pushes the form bindings into the view model and stops if any
 * validation error is reported. It then hands a Staffer a work step that calls the department
 * service and a success step that closes the dialog and raises OkClick. Close dismisses the dialog
 * without raising either event.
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
using static Syteria.Cores.Staffer;

namespace Syteria.Pages.Tools.Attendance.Dept
{
    public partial class DeptDetailDialog : UserControl
    {
        public event System.Action<DeptDetailDialog> OkClick;
        public event System.Action<DeptDetailDialog> CancelClick;

        /// <summary>
        /// A value of 1 makes save modify an existing department; any other value, including the
        /// default 0, makes it create one.
        /// </summary>
        public int ActionMode { get; set; } = 0;
        private long deptId;
        private string deptName;

        public DeptDetailDialog()
        {
            ActionMode = 0;
            InitializeComponent();
        }
        /// <summary>
        /// The view model comes from DataContext, which is only set once InitializeComponent has
        /// run, so the id and name are copied into it afterwards.
        /// </summary>
        public DeptDetailDialog(long deptId, string deptName)
        {
            ActionMode = 1;
            this.deptId = deptId;
            this.deptName = deptName;
            InitializeComponent();

            DeptDetailVM vm = DataContext as DeptDetailVM;
            vm.Id = deptId;
            vm.DeptName = deptName;
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            if (ActionMode==1)
            {
                ModifyDept();
            }
            else
            {
                CreateDept();
            }
        }

        private void CreateDept()
        {
            // Updating the binding sources writes the form values into the view model; any error
            // leaves the dialog open and no service call is made.
            List<ValidationError> validationErrors = StackPanelForm.UpdateBindingSources();
            if (validationErrors != null && validationErrors.Count > 0)
            {
                return;
            }

            DeptDetailVM vm = DataContext as DeptDetailVM;
            // The name is read into a local before the work starts, so the work step captures a
            // plain string.
            string mDeptName = vm.DeptName;

            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (object control, StafferEventArgs dto) => {
                // The close command is issued before OkClick is raised to subscribers.
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (OkClick != null)
                {
                    OkClick(this);
                }
            };
            staffer.DoExecute += (o, d) => {
                IWorkDeptService service = ServiceFactory.GetSerivce<IWorkDeptService>();
                BaseDto dto = service.CreateDept(mDeptName);
                d.FromBaseDto(dto);
            };

            staffer.Start();
        }

        private void ModifyDept()
        {
            List<ValidationError> validationErrors = StackPanelForm.UpdateBindingSources();
            if (validationErrors != null && validationErrors.Count > 0)
            {
                return;
            }

            DeptDetailVM vm = DataContext as DeptDetailVM;
            string mDeptName = vm.DeptName;

            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (object control, StafferEventArgs dto) => {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (OkClick != null)
                {
                    OkClick(this);
                }
            };
            staffer.DoExecute += (o, d) => {
                IWorkDeptService service = ServiceFactory.GetSerivce<IWorkDeptService>();
                // Uses the id stored by the constructor, not the view model's Id.
                BaseDto dto = service.ModifyDept(deptId,mDeptName);
                d.FromBaseDto(dto);
            };

            staffer.Start();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
