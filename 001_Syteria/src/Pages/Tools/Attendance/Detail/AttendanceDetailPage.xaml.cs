/*
 * Lists attendance sign-in records for a time window built either from a shortcut period or from
 * two typed dates, plus an optional status, department and employee name. Navigation to the page
 * and the search button both run Refresh. Refresh validates the window, widens it to whole days
 * and hands the query to a Staffer. The Staffer's DoExecute handler calls the sign service and
 * rebuilds the bound row list on the dispatcher. The department drop-down reloads its list from
 * the department service every time it opens, and both methods expect DataContext to hold an
 * AttendanceDetailVM.
 */
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using NavigationEventArgs = Syteria.Skin.Windows.Navigation.NavigationEventArgs;
using NavigatingCancelEventArgs = Syteria.Skin.Windows.Navigation.NavigatingCancelEventArgs;
using FragmentNavigationEventArgs = Syteria.Skin.Windows.Navigation.FragmentNavigationEventArgs;
using Syteria.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Syteria.Pages.Tools.Attendance.Detail
{
    /// <summary>
    /// AttendanceDetailPage.xaml 的交互逻辑
    /// </summary>
    public partial class AttendanceDetailPage : UserControl, IPage
    {
        public AttendanceDetailPage()
        {
            InitializeComponent();
        }

        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
             
        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
              
        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // Every arrival reruns the query with whatever filters the view model still holds.
            Refresh();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
              
        }

        public void Refresh()
        {
            // The cast has no null check, so DataContext must already be an AttendanceDetailVM
            // when navigation or the search button fires.
            AttendanceDetailVM attendanceDetailVm = DataContext as AttendanceDetailVM;

            // Rejects a half-filled range: if exactly one of the two date texts is blank, the
            // alert shows and the method stops. Both blank falls through to the shortcut, and both
            // filled is checked further down.
            if (
                (string.IsNullOrWhiteSpace(attendanceDetailVm.StartDateTime) &&
                !string.IsNullOrWhiteSpace(attendanceDetailVm.EndDateTime))
                ||
                (!string.IsNullOrWhiteSpace(attendanceDetailVm.StartDateTime) &&
                string.IsNullOrWhiteSpace(attendanceDetailVm.EndDateTime))
                )
            {
                SyteriaDialogHost.Show(new Pages.Common.AlertBox("时间范围不正确"));
                return;
            }
            // These stay empty when neither a shortcut nor both dates are given, and the empty
            // strings then go to the service unchanged, with no time suffix added.
            string sTime = string.Empty;
            string eTime = string.Empty;
            if (LboxShortcutDate.SelectedItems != null && LboxShortcutDate.SelectedItems.Count > 0)
            {
                ListBoxItem selItem = LboxShortcutDate.SelectedItems[0] as ListBoxItem;
                // The Tag values 101 to 105 come from the shortcut items in the page markup; any
                // other tag falls to the default branch, which uses today.
                int selItemTag = Convert.ToInt32(selItem.Tag);
                DateTime dt = DateTime.Now;
                switch (selItemTag)
                {
                    case 101://今天
                        {
                            sTime = dt.ToString("yyyy-MM-dd");
                            eTime = dt.ToString("yyyy-MM-dd");
                            break;
                        }
                    case 102://昨天
                        {
                            sTime = dt.AddDays(-1).ToString("yyyy-MM-dd");
                            eTime = dt.AddDays(-1).ToString("yyyy-MM-dd");
                            break;
                        }
                    case 103://本周
                        {
                            // Weeks run Monday to Sunday. DayOfWeek counts Sunday as 0, so on a
                            // Sunday the start is 6 days back and the end is today. On a Wednesday
                            // (3) the start is -(3-1) = 2 days back, a Monday, and the end is 7-3
                            // = 4 days ahead, a Sunday.
                            int weekIndex;
                            if ((int)dt.DayOfWeek == 0)
                            {
                                weekIndex = -6;
                            }
                            else
                            {
                                weekIndex = -((int)DateTime.Now.DayOfWeek - 1);
                            }
                            sTime = dt.AddDays(weekIndex).ToString("yyyy-MM-dd");
                            eTime = dt.AddDays(((int)dt.DayOfWeek == 0 ? 0 : 7 - (int)dt.DayOfWeek)).ToString("yyyy-MM-dd");
                            break;
                        }
                    case 104://本月
                        {
                            // Subtracting Day-1 lands on the first of the month: on day 17 it
                            // moves back 16 days.
                            sTime = dt.AddDays(-dt.Day + 1).ToString("yyyy-MM-dd");
                            // Steps one month ahead, moves back to the first of that month, then
                            // back one more day to reach this month's last day. On the 31st before
                            // a 30-day month, AddMonths(1) clamps to the 30th, minus 29 days gives
                            // the 1st, and minus one day gives the 31st.
                            eTime = DateTime.Now.AddMonths(1).AddDays(-(DateTime.Now.AddMonths(1).Day) + 1).AddDays(-1).ToString("yyyy-MM-dd");
                            break;
                        }
                    case 105://上月
                        {
                            // Moves back a month, then to that month's first day. The Day of the
                            // shifted date is used because AddMonths may clamp it, e.g. from the
                            // 31st into a 30-day month.
                            sTime = dt.AddMonths(-1).AddDays(-dt.AddMonths(-1).Day + 1).ToString("yyyy-MM-dd");
                            // Subtracting today's full day number always lands on the last day of
                            // the previous month: on day 17, that is seventeen days back.
                            eTime = dt.AddDays(-dt.Day).ToString("yyyy-MM-dd");
                            break;
                        }
                    default:
                        {
                            sTime = dt.ToString("yyyy-MM-dd");
                            eTime = dt.ToString("yyyy-MM-dd");
                            break;
                        }
                }
            }
            // When both dates are filled they override any shortcut selection, since sTime and
            // eTime are overwritten here.
            if (!string.IsNullOrWhiteSpace(attendanceDetailVm.StartDateTime) && !string.IsNullOrWhiteSpace(attendanceDetailVm.EndDateTime))
            {
                DateTime startTime;
                DateTime endTime;


                // Equal dates pass, giving a one-day window; only an unreadable date or a start
                // after the end is refused.
                if (!DateTime.TryParse(attendanceDetailVm.StartDateTime, out startTime) ||
                    !DateTime.TryParse(attendanceDetailVm.EndDateTime, out endTime) ||
                    DateTime.Compare(startTime, endTime) > 0)
                {
                    SyteriaDialogHost.Show(new Pages.Common.AlertBox("时间范围不正确"));
                    return;
                }

                sTime = startTime.ToString("yyyy-MM-dd");
                eTime = endTime.ToString("yyyy-MM-dd");

            }
            // The start is widened to midnight and the end to the last second of its day, so
            // records on the end date are included.
            if (!string.IsNullOrWhiteSpace(sTime))
            {
                sTime += " 00:00:00";
            }
            if (!string.IsNullOrWhiteSpace(eTime))
            {
                eTime += " 23:59:59";
            }
            // -1 is sent when no status is selected.
            int workStatus = -1;
            if (LboxStatus.SelectedItems != null && LboxStatus.SelectedItems.Count > 0)
            {
                ListBoxItem selItem = LboxStatus.SelectedItems[0] as ListBoxItem;
                workStatus = Convert.ToInt32(selItem.Tag);
            }

            // The filters are copied into locals before the staffer starts, so the handler uses
            // the values as they were at the moment of the search.
            string employeeName = attendanceDetailVm.EmployeeName;
            long deptId = attendanceDetailVm.DeptId;
            Syteria.Cores.Staffer staffer = new Syteria.Cores.Staffer(this);
            staffer.DoExecute += delegate(object o, Syteria.Cores.Staffer.StafferReport d)
            {
                Syteria.Biz.Service.IWorkSignService workSignService = Syteria.Framework.Factory.ServiceFactory.GetSerivce<Syteria.Biz.Service.IWorkSignService>();
                Syteria.Biz.Dto.Remote.RemoteCollection<Syteria.Biz.Dto.Remote.WorkEmployeeSignDto> workEmployeeSignDtoList = workSignService.GetSignDetail(sTime, eTime, employeeName, deptId, workStatus);
                if (workEmployeeSignDtoList.Flag)
                {
                    // The bound collection is cleared and refilled through Dispatcher.Invoke so
                    // the DataGrid's source changes on the UI thread. Old rows are dropped only
                    // when Flag reports success, so a failed call leaves the previous results
                    // shown.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        attendanceDetailVm.AttendanceDetailInfoVmList.Clear();
                        foreach (var item in workEmployeeSignDtoList)
                        {
                            AttendanceDetailInfoVM attendanceDetailInfoVm = new AttendanceDetailInfoVM();
                            attendanceDetailInfoVm.Id = item.Id;
                            attendanceDetailInfoVm.DeptId = item.DeptId;
                            attendanceDetailInfoVm.DeptName = item.DeptName;
                            attendanceDetailInfoVm.EmployeeCode = item.EmployeeCode;
                            attendanceDetailInfoVm.EmployeeId = item.EmployeeId;
                            attendanceDetailInfoVm.EmployeeName = item.EmployeeName;
                            // Sex 1 maps to the 男 label; every other value, including 0, maps to
                            // 女.
                            attendanceDetailInfoVm.SexName = item.Sex == 1 ? "男" : "女";
                            attendanceDetailInfoVm.LateTime = item.LateTime;
                            attendanceDetailInfoVm.LeaveTime = item.LeaveTime;
                            attendanceDetailInfoVm.WorkTime = item.WorkTime;
                            attendanceDetailInfoVm.ShiftEndTime = item.ShiftEndTime;
                            attendanceDetailInfoVm.ShiftStartTime = item.ShiftStartTime;
                            attendanceDetailInfoVm.SignEndTime = item.SignEndTime;
                            attendanceDetailInfoVm.SignStartTime = item.SignStartTime;
                            // Only values above zero count as late or early. Both positive gives
                            // the combined label, and zero or negative values on both count as
                            // normal.
                            if(item.LateTime>0 && item.LeaveTime>0)
                            {
                                attendanceDetailInfoVm.StatusText = "迟到|早退";
                            }
                            else if (item.LateTime > 0)
                            {
                                attendanceDetailInfoVm.StatusText = "迟到";
                            }
                            else if (item.LeaveTime > 0)
                            {
                                attendanceDetailInfoVm.StatusText = "早退";
                            }
                            else
                            {
                                attendanceDetailInfoVm.StatusText = "正常";
                            }
                            attendanceDetailVm.AttendanceDetailInfoVmList.Add(attendanceDetailInfoVm);
                        }
                    }));
                }
                // This runs on both paths, so the service result is handed to the report whether
                // or not Flag was set.
                d.FromBaseDto(workEmployeeSignDtoList);
            };
            staffer.Start();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void CboxDepts_DropDown(object sender, RoutedEventArgs e)
        {
            // The department list is rebuilt from the service each time the drop-down opens rather
            // than kept from an earlier load.
            LoadDepts();
        }

        private void LoadDepts()
        {
            AttendanceDetailVM attendanceDetailVm = null;
            // Invoke runs the delegate synchronously, so the list is cleared and the view model
            // captured before the service call. When the caller is already on the UI thread, the
            // delegate runs in place.
            this.Dispatcher.Invoke(new Action(() =>
            {
                attendanceDetailVm = DataContext as AttendanceDetailVM;
                attendanceDetailVm.DeptInfoVmList.Clear();
            }));
            Syteria.Biz.Service.IWorkDeptService deptService = Syteria.Framework.Factory.ServiceFactory.GetSerivce<Syteria.Biz.Service.IWorkDeptService>();
            // -1 and two nulls are the same values DeptManagerPage.Refresh passes when its search
            // fields are empty.
            Syteria.Biz.Dto.Remote.RemoteCollection<Syteria.Biz.Dto.Remote.DeptDto> deptDtoList = deptService.GetAll(-1, null, null);
            // If the call fails or returns no rows, the list stays empty from the clear above.
            if (deptDtoList.Flag)
            {
                if (deptDtoList.Count > 0)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        foreach (var item in deptDtoList)
                        {
                            ViewModel.DeptInfoVM deptInfoVm = new DeptInfoVM();
                            deptInfoVm.Id = item.Id;
                            deptInfoVm.DeptName = item.DeptName;
                            // Guards against a DataContext that is not an AttendanceDetailVM; in
                            // that case rows are built but discarded.
                            if (attendanceDetailVm != null)
                                attendanceDetailVm.DeptInfoVmList.Add(deptInfoVm);
                        }
                    }));
                }
            }
        }
    }
}
