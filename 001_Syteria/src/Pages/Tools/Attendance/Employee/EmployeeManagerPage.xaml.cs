/*
 * Lists, registers, edits and deletes attendance employees on a page whose DataContext must be an
 * EmployeeManagerVM. Every path ends in Refresh: navigating to the page, the search button, a
 * confirmed registration or edit dialog, and a successful delete. Refresh reads the filter values
 * from the view model and hands a Staffer a handler that queries IWorkEmployeeService. It then
 * rebuilds the bound EmployeeInfoVM collection on the dispatcher. Per-row edit and delete buttons
 * find their employee through the button's DataContext.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.Biz.Service;

using Syteria.Cores;
using Syteria.Biz.Entity.Remote;
using System.Collections.Generic;
using Syteria.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Tools.Attendance.Employee
{
    /// <summary>
    /// EmployeeManagerPage.xaml 的交互逻辑
    /// </summary>
    public partial class EmployeeManagerPage : UserControl, IPage
    {

        public EmployeeManagerPage()
        {
            InitializeComponent();

        }

        private void BtnUserRegistration_Click(object sender, RoutedEventArgs e)
        {
            // The parameterless dialog is the registration form; the list reloads only when the
            // dialog raises OkClick.
            EmployeeDetailDialog dialog = new EmployeeDetailDialog();
            dialog.OkClick += (dlg) =>
            {
                Refresh();
            };
            SyteriaDialogHost.Show(null, dialog);
        }
        #region
        /// <summary>
        /// 当前碎片
        /// </summary>
        /// <param name="e"></param>
        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
        }

        /// <summary>
        /// 从当前导航到目标后触发
        /// </summary>
        /// <param name="e"></param>
        public void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        /// <summary>
        /// 当前导航到目标后触发
        /// </summary>
        /// <param name="e"></param>
        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // Loads the list each time the page is navigated to, so it reflects changes made
            // elsewhere.
            Refresh();

        }

        /// <summary>
        /// 在导航到前触发
        /// </summary>
        /// <param name="e"></param>
        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }
        #endregion
        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh()
        {
            // A DataContext that is not an EmployeeManagerVM leaves vm null, and the next line
            // then throws.
            var vm = this.DataContext as EmployeeManagerVM;
            // The filters are read here, before the Staffer starts, so the query uses the values
            // present at call time.
            string employeeCode = vm.SearchEmployeeCode;
            string employeeName = vm.SearchEmployeeName;
            // A null date means no date filter; otherwise the date is sent as a yyyy-MM-dd string.
            string searchDate = vm.SearchDate == null ? null : vm.SearchDate.Value.ToString("yyyy-MM-dd");

            var staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                var workEmployeeService = ServiceFactory.GetSerivce<IWorkEmployeeService>();
                var workEmployeeList = workEmployeeService.GetAll(employeeCode, employeeName, searchDate);
                // The collection is bound to the UI, so clearing and refilling it goes through
                // Dispatcher.Invoke to run on the UI thread.
                this.Dispatcher.Invoke(() =>
                {
                    // Each refresh replaces the whole list rather than merging, so deleted
                    // employees disappear.
                    vm.EmployeeInfoVMList.Clear();
                    // GetAll's result must be a List<EmployeeDto>; any other type throws
                    // InvalidCastException here.
                    foreach (var item in (List<EmployeeDto>)workEmployeeList)
                    {
                        var model = new EmployeeInfoVM();
                        model.Id = item.Id;
                        model.EmployeeCode = item.EmployeeCode;
                        model.EmployeeName = item.EmployeeName;
                        model.Nickname = item.Nickname;
                        // Only 1 maps to the first label; any other value, including 0, gets the
                        // second.
                        model.Sex = item.Sex == 1 ? "男" : "女";
                        model.DeptId = item.DeptId;
                        model.DeptName = item.DeptName;
                        model.FingerCountText = string.Format("{0} 指纹", item.FingerCount);
                        item.Fingerprint3 = item.Fingerprint3;
                        model.Identity = item.Identity;
                        model.IdentityText = (item.Identity == 1 ? "是" : "否");
                        model.WorkShiftId = item.WorkShiftId;
                        model.WorkShiftCode = item.WorkShiftCode;
                        model.WorkShiftName = item.WorkShiftName;
                        model.AddTime = item.AddTime;
                        vm.EmployeeInfoVMList.Add(model);
                    }
                });
                d.FromBaseDto(workEmployeeList);
            };
            staffer.Start();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void BtnModify_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            // The button sits in a row template, so its DataContext is that row's EmployeeInfoVM.
            var vm = button.DataContext as EmployeeInfoVM;
            // Passing the Id opens the same dialog used for registration, in edit mode for this
            // employee.
            var dialog = new EmployeeDetailDialog(vm.Id);
            dialog.OkClick += (dlg) =>
            {
                Refresh();
            };
            SyteriaDialogHost.Show(null, dialog);
        }

        private void BtnRemove_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            var employeeInfoVM = button.DataContext as EmployeeInfoVM;

            ConfirmBox confirmBox = new ConfirmBox("提示", "你确定要删除吗?");
            // Nothing is removed unless the user confirms; closing the box any other way leaves
            // the employee in place.
            confirmBox.OkClick += (src, args) =>
            {
                var staffer = new Staffer(this);
                // The list reloads only on the Staffer's success event, so a failed removal leaves
                // the list unchanged.
                staffer.OnSuccess += (control, o) =>
                {
                    Refresh();
                };
                staffer.DoExecute += (o, d) =>
                {
                    var deptService = ServiceFactory.GetSerivce<IWorkEmployeeService>();
                    var baseDto = deptService.RemoveEmployee(employeeInfoVM.Id);
                    d.FromBaseDto(baseDto);
                };
                staffer.Start();
            };

            SyteriaDialogHost.Show(null, confirmBox);
        }
    }
}
