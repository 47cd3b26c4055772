/*
 * Shows per-employee pay for a date range, split into morning, half and full shift days with their
 * salaries and a total. Refresh formats the two optional dates from the CashSalaryVM in
 * DataContext and runs the salary query inside a Staffer. When the call succeeds, it rebuilds the
 * bound list on the dispatcher. A second button moves the attendance frame to the salary settings
 * page.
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

namespace Syteria.Pages.Tools.Attendance.Cash
{
    /// <summary>
    /// CashSalaryPage.xaml 的交互逻辑
    /// </summary>
    public partial class CashSalaryPage : UserControl, IPage
    {
        public CashSalaryPage()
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
            // Each arrival reruns the query with the dates still held in the view model.
            Refresh();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        public void Refresh()
        {
            CashSalaryVM cashSalaryVm = DataContext as CashSalaryVM;

            // An unpicked date is sent as null. Picked dates go as yyyy-MM-dd with no time part,
            // and no check here that the start comes before the end.
            string sTime = cashSalaryVm.StartTime == null ? null : cashSalaryVm.StartTime.Value.ToString("yyyy-MM-dd");
            string eTime = cashSalaryVm.EndTime == null ? null : cashSalaryVm.EndTime.Value.ToString("yyyy-MM-dd");
            Syteria.Cores.Staffer staffer = new Syteria.Cores.Staffer(this);
            staffer.DoExecute += delegate(object o, Syteria.Cores.Staffer.StafferReport d)
            {
                Syteria.Biz.Service.IWorkEmployeeSalaryService emSalaryService = Syteria.Framework.Factory.ServiceFactory.GetSerivce<Syteria.Biz.Service.IWorkEmployeeSalaryService>();
                Syteria.Biz.Dto.Remote.RemoteCollection<Syteria.Biz.Dto.Remote.WorkEmployeeSalaryDto> workEmployeeSalaryDtoList = emSalaryService.GetEmployeeSalary(sTime, eTime);
                // Rows are replaced only when Flag is set; Dispatcher.Invoke makes the clear and
                // refill happen on the UI thread that owns the bound collection.
                if (workEmployeeSalaryDtoList.Flag)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        cashSalaryVm.CashSalaryInfoVMList.Clear();
                        foreach (var item in workEmployeeSalaryDtoList)
                        {
                            CashSalaryInfoVM cashSalaryInfoVm = new CashSalaryInfoVM();
                            cashSalaryInfoVm.EmployeeId = item.EmployeeId;
                            cashSalaryInfoVm.EmployeeName = item.EmployeeName;
                            cashSalaryInfoVm.EmployeeCode = item.EmployeeCode;
                            cashSalaryInfoVm.DeptId = item.DeptId;
                            cashSalaryInfoVm.DeptName = item.DeptName;
                            // Sex 1 gives the 男 label and any other value gives 女.
                            cashSalaryInfoVm.SexName = item.Sex == 1 ? "男" : "女";
                            cashSalaryInfoVm.WorkTime = item.WorkTime;
                            cashSalaryInfoVm.MorningShiftDay = item.MorningShiftDay;
                            cashSalaryInfoVm.MorningShiftSalary = item.MorningShiftSalary;
                            cashSalaryInfoVm.HalfShiftDay = item.HalfShiftDay;
                            cashSalaryInfoVm.HalfShiftSalary = item.HalfShiftSalary;
                            cashSalaryInfoVm.AllShiftDay = item.AllShiftDay;
                            cashSalaryInfoVm.AllShiftSalary = item.AllShiftSalary;
                            // All day counts and amounts, including the total, are copied as the
                            // service returns them; no pay is computed on this page.
                            cashSalaryInfoVm.EmployeeSalary = item.EmployeeSalary;
                            cashSalaryVm.CashSalaryInfoVMList.Add(cashSalaryInfoVm);
                        }
                    }));
                }
                // This is called on both paths, so a failed query is still handed to the report.
                d.FromBaseDto(workEmployeeSalaryDtoList);
            };
            staffer.Start();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void BtnSalarySettingRedirect_Click(object sender, RoutedEventArgs e)
        {
            // Switches the frame named AttendanceFrame to the settings page by its XAML path,
            // passing this page along.
            Syteria.Infrastructure.PagesHelper.RedirectToPage("AttendanceFrame", "/Pages/Tools/Attendance/Settings/AttendanceSettingPage.xaml", this);
        }
    }
}
