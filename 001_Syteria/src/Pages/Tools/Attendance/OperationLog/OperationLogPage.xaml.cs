/*
 * Reloads staff operation log entries whenever the page is navigated to or the search button is
 * clicked. Both paths call Refresh, which reads the search date from the view model in DataContext
 * and fetches entries in a Staffer job. It then replaces the view model's list on the page's
 * dispatcher thread. The other navigation hooks do nothing.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Service;
using Syteria.Biz.Service.Impl;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Tools.Attendance.OperationLog {
    /// <summary>
    /// OperationLogPage.xaml 的交互逻辑
    /// </summary>
    public partial class OperationLogPage : UserControl, IPage {
        public OperationLogPage() {
            InitializeComponent();
        }


        #region 检索
        private void BtnSearch_Click(object sender, RoutedEventArgs e) {
            Refresh();
        }
        #endregion

        #region IPage
        public void OnFragmentNavigation(FragmentNavigationEventArgs e) {

        }

        public void OnNavigatedFrom(NavigationEventArgs e) {

        }

        public void OnNavigatedTo(NavigationEventArgs e) {
            // Loads the entries each time the page is shown, so the list reflects the current
            // search date.
            Refresh();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e) {

        }
        #endregion

        #region 刷新操作日志
        public void Refresh() {
            // Refresh needs DataContext to be an OperationLogVM; the as cast yields null for any
            // other type.
            OperationLogVM operationLogVM = this.DataContext as OperationLogVM;
            // The date is formatted before the job starts, as four-digit year, month and day; with
            // no date chosen, null is passed to GetAll.
            string searchAddTime = operationLogVM.SearchAddTime?.ToString("yyyy-MM-dd");
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += delegate (object o, Staffer.StafferReport d) {
                IWorkOperationLogService ser = ServiceFactory.GetSerivce<WorkOperationLogService>();
                //提交后台服务器
                RemoteCollection<WorkOperationLogDto> workOperationLogDtoList = ser.GetAll(searchAddTime);
                // When Flag is false the list is not cleared, so previously shown entries stay.
                if (workOperationLogDtoList.Flag) {
                    // Invoke blocks the job until the list has been rebuilt on the dispatcher
                    // thread.
                    this.Dispatcher.Invoke(() => {
                        //清空
                        operationLogVM.OperationLogVmList.Clear();
                        foreach (WorkOperationLogDto w in workOperationLogDtoList) {
                            OperationLogInfoVM operationLogInfoVM = new OperationLogInfoVM();
                            operationLogInfoVM.Id = w.Id;
                            operationLogInfoVM.EmployeeId = w.EmployeeId;
                            operationLogInfoVM.EmployeeCode = w.EmployeeCode;
                            operationLogInfoVM.EmployeeName = w.EmployeeName;
                            operationLogInfoVM.AddTime = w.AddTime;
                            operationLogInfoVM.Description = w.Description;
                            operationLogInfoVM.DeptId = w.DeptId;
                            operationLogInfoVM.DeptName = w.DeptName;
                            operationLogVM.OperationLogVmList.Add(operationLogInfoVM);
                        }
                    });
                }
                // The service result is passed to the report whether or not Flag succeeded.
                d.FromBaseDto(workOperationLogDtoList);
            };
            staffer.Start();
        }
        #endregion
    }
}
