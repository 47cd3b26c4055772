/*
 * Shows one month of employee attendance in a grid. The constructor fills the year picker (current
 * year and the four before it) and the month picker (1 to 12). Refresh is called on navigation and
 * on search. It reads the year and month from the view model, runs the remote query inside a
 * Staffer DoExecute callback, and then, through Dispatcher.Invoke, hides day columns past the
 * month's length and rebuilds the row list. The cell context-menu action sends a sign repair
 * request for the selected employee and day, then calls Refresh again on success.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Tools.Attendance.LookFor
{
    /// <summary>
    /// AttendanceLookForPage.xaml 的交互逻辑
    /// </summary>
    public partial class AttendanceLookForPage : UserControl,IPage
    {
        /// <summary>
        /// Maps the label shown in the year picker to the year number; it is bound directly as
        /// CboYears.ItemsSource.
        /// </summary>
        private Dictionary<string, int> yearDirectory = new Dictionary<string, int>();

        private Dictionary<string, int> monthDirectory = new Dictionary<string, int>();

        public AttendanceLookForPage()
        {
            InitializeComponent();

            int currentYear = DateTime.Now.Year;
            // The loop runs from currentYear down to currentYear - 4, giving five entries with the
            // newest first; keys are unique, so Add cannot throw.
            for(int offset = currentYear; offset > (currentYear - 5); offset--)
            {
                yearDirectory.Add(Convert.ToString(offset), offset);
            }

            // Month keys are unpadded strings "1" to "12"; the period string sent to the service
            // is zero-padded separately in Refresh.
            for(int offset = 1; offset <= 12; offset++)
            {
                monthDirectory.Add(Convert.ToString(offset), offset);
            }
            this.CboYears.ItemsSource = yearDirectory;
            this.CboMonths.ItemsSource = monthDirectory;
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void Refresh()
        {
            // Expects DataContext to be an AttendanceLookForVM; the search values and the row
            // collection both come from it.
            AttendanceLookForVM attendanceLookForVm = this.DataContext as AttendanceLookForVM;
            var searchYear = attendanceLookForVm.SearchYear;
            var searchMonth = attendanceLookForVm.SearchMonth;
            // Zero means no year or month is set. Each missing part falls back to the current date
            // on its own, so a chosen year with no month still gets the current month.
            if(searchYear == 0 || searchMonth == 0)
            {
                var now = DateTime.Now;
                if(searchYear == 0) searchYear = now.Year;
                if(searchMonth == 0) searchMonth = now.Month;
            }
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                IWorkSignService workSignService = ServiceFactory.GetSerivce<IWorkSignService>();
                // The period is year, dash, two-digit month; year Y and month 3 give "Y-03".
                RemoteCollection<WorkAttendanceDto> workAttendanceDtoList = workSignService.GetWorkAttendance(string.Format("{0}-{1}",searchYear,searchMonth.ToString("00")));
                // The grid changes only when Flag is set. On failure the previous rows and column
                // visibility stay, and the result still goes to Staffer below.
                if(workAttendanceDtoList.Flag)
                {
                    // Column visibility and the bound row collection are changed inside
                    // Dispatcher.Invoke.
                    this.Dispatcher.Invoke(() => {

                        List<int> dayList = new List<int>();
                        DateTime searchDate = new DateTime(searchYear, searchMonth, 1);
                        // Adding one month to the 1st and stepping back one day gives the month's
                        // last day. For February in a leap year that is 29, so the columns headed
                        // 30 and 31 collapse.
                        var maxDay = searchDate.AddMonths(1).AddDays(-1).Day;
                        for (int k = 1; k <=  maxDay; k++)
                        {
                            dayList.Add(k);
                        }

                        var list = this.ADataGrid.Columns.ToList();
                        foreach(var col in list)
                        {
                            int colHeader;
                            string strColHeader = Convert.ToString(col.Header);
                            // Only columns whose header parses as an integer are treated as day
                            // columns; other columns keep their visibility.
                            if (Int32.TryParse(strColHeader,out colHeader))
                            {
                                if(dayList.Contains(colHeader))
                                {
                                    col.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    col.Visibility = Visibility.Collapsed;
                                }
                            }
                        }

                        // The collection is cleared first so repeated refreshes replace the rows
                        // instead of appending duplicates.
                        attendanceLookForVm.AttendanceLookForInfoVmList.Clear();
                        foreach(WorkAttendanceDto workAttendanceDto in workAttendanceDtoList)
                        {
                            AttendanceLookForInfoVM attendanceLookForInfoVm = new AttendanceLookForInfoVM();
                            attendanceLookForInfoVm.EmployeeId = workAttendanceDto.EmployeeId;
                            attendanceLookForInfoVm.AbsentCount = workAttendanceDto.AbsentDayCount;
                            attendanceLookForInfoVm.AttendanceCount = workAttendanceDto.AttendanceDayCount;
                            attendanceLookForInfoVm.EmployeeName = workAttendanceDto.EmployeeName;
                            attendanceLookForInfoVm.LateCount = workAttendanceDto.LateDayCount;
                            attendanceLookForInfoVm.LeaveCount = workAttendanceDto.LeaveDayCount;
                            // WorkDate is kept on the row because MiAttendanceStatus_Click appends
                            // a day to it to build the repair date.
                            attendanceLookForInfoVm.WorkDate = workAttendanceDto.WorkDate;

                            var workAttendanceDayDtoList = workAttendanceDto.WorkAttendanceDayList;
                            foreach(var workAttendanceDayDto in workAttendanceDayDtoList)
                            {
                                // Day entries are written into the matching DayN property; days
                                // not listed keep the row's default value.
                                SetDayValue(attendanceLookForInfoVm, workAttendanceDayDto.Day, workAttendanceDayDto.Status);
                            }

                            attendanceLookForVm.AttendanceLookForInfoVmList.Add(attendanceLookForInfoVm);
                        }
                    });
                   
                }
                // The service result goes to Staffer whether or not it succeeded.
                d.FromBaseDto(workAttendanceDtoList);
            };
            staffer.Start();
        }

        /// <summary>
        /// Turns a day number into a write to the matching Day1–Day31 property. A day outside 1–31
        /// matches no case and is ignored.
        /// </summary>
        private void SetDayValue(AttendanceLookForInfoVM attendanceLookForInfoVm,int day,int status)
        {
            switch(day)
            {
                case 1:
                    attendanceLookForInfoVm.Day1 = status;
                    break;
                case 2:
                    attendanceLookForInfoVm.Day2 = status;
                    break;
                case 3:
                    attendanceLookForInfoVm.Day3 = status;
                    break;
                case 4:
                    attendanceLookForInfoVm.Day4 = status;
                    break;
                case 5:
                    attendanceLookForInfoVm.Day5 = status;
                    break;
                case 6:
                    attendanceLookForInfoVm.Day6 = status;
                    break;
                case 7:
                    attendanceLookForInfoVm.Day7 = status;
                    break;
                case 8:
                    attendanceLookForInfoVm.Day8 = status;
                    break;
                case 9:
                    attendanceLookForInfoVm.Day9 = status;
                    break;
                case 10:
                    attendanceLookForInfoVm.Day10 = status;
                    break;
                case 11:
                    attendanceLookForInfoVm.Day11 = status;
                    break;
                case 12:
                    attendanceLookForInfoVm.Day12 = status;
                    break;
                case 13:
                    attendanceLookForInfoVm.Day13 = status;
                    break;
                case 14:
                    attendanceLookForInfoVm.Day14 = status;
                    break;
                case 15:
                    attendanceLookForInfoVm.Day15 = status;
                    break;
                case 16:
                    attendanceLookForInfoVm.Day16 = status;
                    break;
                case 17:
                    attendanceLookForInfoVm.Day17 = status;
                    break;
                case 18:
                    attendanceLookForInfoVm.Day18 = status;
                    break;
                case 19:
                    attendanceLookForInfoVm.Day19 = status;
                    break;
                case 20:
                    attendanceLookForInfoVm.Day20 = status;
                    break;
                case 21:
                    attendanceLookForInfoVm.Day21 = status;
                    break;
                case 22:
                    attendanceLookForInfoVm.Day22 = status;
                    break;
                case 23:
                    attendanceLookForInfoVm.Day23 = status;
                    break;
                case 24:
                    attendanceLookForInfoVm.Day24 = status;
                    break;
                case 25:
                    attendanceLookForInfoVm.Day25 = status;
                    break;
                case 26:
                    attendanceLookForInfoVm.Day26 = status;
                    break;
                case 27:
                    attendanceLookForInfoVm.Day27 = status;
                    break;
                case 28:
                    attendanceLookForInfoVm.Day28 = status;
                    break;
                case 29:
                    attendanceLookForInfoVm.Day29 = status;
                    break;
                case 30:
                    attendanceLookForInfoVm.Day30 = status;
                    break;
                case 31:
                    attendanceLookForInfoVm.Day31 = status;
                    break;
            }
        }

        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
            
        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
            
        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // Each navigation to the page reloads the data for the selected or current period.
            Refresh();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            
        }

        private void MiAttendanceStatus_Click(object sender, RoutedEventArgs e)
        {
            // When several cells are selected, only the first one is used.
            if(this.ADataGrid.SelectedCells != null && ADataGrid.SelectedCells.Count > 0)
            {
                var dataGridCellInfo = this.ADataGrid.SelectedCells[0];
                AttendanceLookForInfoVM attendanceLookForInfoVm = dataGridCellInfo.Item as AttendanceLookForInfoVM;

                int day;
                var columnHeader = Convert.ToString(dataGridCellInfo.Column.Header);
                // A cell in a column without a numeric header, such as the name column, does
                // nothing.
                if (Int32.TryParse(columnHeader, out day))
                {
                    long employeeId = attendanceLookForInfoVm.EmployeeId;
                    // Adds "-" and a two-digit day to the row's WorkDate, so day 7 adds "-07".
                    string workDate = attendanceLookForInfoVm.WorkDate+ "-" + day.ToString("00");

                    Staffer staffer = new Staffer(this);
                    // After a successful repair the whole grid is reloaded, so the changed day
                    // status appears.
                    staffer.OnSuccess += (src, args) =>
                    {
                        Refresh();
                    };
                    staffer.DoExecute += (o, d) =>
                    {
                        IWorkSignService workSignService = ServiceFactory.GetSerivce<IWorkSignService>();
                        BaseDto dto = workSignService.RepairEmployeeSign(employeeId, workDate);
                        d.FromBaseDto(dto);
                    };
                    staffer.Start();
                }
            }
        }
    }
}
