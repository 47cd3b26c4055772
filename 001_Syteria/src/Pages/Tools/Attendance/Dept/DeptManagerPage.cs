/*
 * Lists departments filtered by parent id, name and add date, and drives their creation, editing
 * and removal. Refresh reads the filters from the DeptManagerVM in DataContext, runs the
 * department query inside a Staffer and rebuilds the grid's bound list on the dispatcher. Create
 * and edit open DeptDetailDialog and reload the list when its OK fires. Removal asks for
 * confirmation, calls the service in a second Staffer and reloads only from that staffer's
 * OnSuccess event.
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
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;

namespace Syteria.Pages.Tools.Attendance.Dept
{
    public partial class DeptManagerPage : UserControl, IPage
    {
        public DeptManagerPage()
        {
            InitializeComponent();
        }

        private void BtnCreateDept_Click(object sender, RoutedEventArgs e)
        {
            DeptDetailDialog deptDetailDialog = new DeptDetailDialog();
            // The reload is tied to OkClick alone, so the grid is refetched only through the
            // dialog's OK event.
            deptDetailDialog.OkClick += delegate(DeptDetailDialog dialog)
            {
                Refresh();
            };
            SyteriaDialogHost.Show(null, deptDetailDialog);
        }

        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
              
        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
              
        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            Refresh();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
              
        }

        public void Refresh()
        {
            DeptManagerVM deptManagerVm = DataContext as DeptManagerVM;
            // A blank SearchDeptId is sent as -1; any other text goes through long.TryParse, so
            // "12" becomes 12, and text that is not a valid id leaves the list as it is.
            long partenId = -1;
            if (!string.IsNullOrWhiteSpace(deptManagerVm.SearchDeptId) && !long.TryParse(deptManagerVm.SearchDeptId, out partenId))
            {
                return;
            }
            string searchDeptName = deptManagerVm.SearchDeptName;
            // The optional add date is sent as a yyyy-MM-dd day with no time part, or as null when
            // no date is picked.
            string searchAddTime = deptManagerVm.SearchAddTime == null ? null : deptManagerVm.SearchAddTime.Value.ToString("yyyy-MM-dd");
            Syteria.Cores.Staffer staffer = new Syteria.Cores.Staffer(this);
            staffer.DoExecute += delegate(object o, Syteria.Cores.Staffer.StafferReport d)
            {
                Syteria.Biz.Service.IWorkDeptService deptService = Syteria.Framework.Factory.ServiceFactory.GetSerivce<Syteria.Biz.Service.IWorkDeptService>();
                Syteria.Biz.Dto.Remote.RemoteCollection<Syteria.Biz.Dto.Remote.DeptDto> deptDtoLsit = deptService.GetAll(partenId, searchDeptName, searchAddTime);
                // When Flag is false the previous rows stay in place. On success the list is
                // emptied and refilled through Dispatcher.Invoke so the bound collection changes
                // on the UI thread.
                if (deptDtoLsit.Flag)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        deptManagerVm.DeptInfoVmList.Clear();
                        foreach (var dept in deptDtoLsit)
                        {
                            DeptInfoVM deptInfoVm = new DeptInfoVM();
                            deptInfoVm.Id = dept.Id;
                            deptInfoVm.DeptName = dept.DeptName;
                            deptInfoVm.EmployeeCount = dept.EmployeeCount;
                            deptInfoVm.AddTime = dept.AddTime;
                            deptManagerVm.DeptInfoVmList.Add(deptInfoVm);
                        }
                    }));
                }
                // This is called whether or not Flag was set, so the result of a failed query goes
                // to the report as well.
                d.FromBaseDto(deptDtoLsit);
            };
            staffer.Start();
            
        }

        private void BtnModify_Click(object sender, RoutedEventArgs e)
        {
            // The button inherits its row's DataContext, which is that grid row's DeptInfoVM; its
            // Id and name prefill the dialog.
            DeptInfoVM deptInfoVm = (sender as Button).DataContext as DeptInfoVM;
            DeptDetailDialog deptDetailDialog = new DeptDetailDialog(deptInfoVm.Id, deptInfoVm.DeptName);
            deptDetailDialog.OkClick += delegate(DeptDetailDialog dialog)
            {
                Refresh();
            };
            SyteriaDialogHost.Show(null, deptDetailDialog);
        }

        private void BtnRemove_Click(object sender, RoutedEventArgs e)
        {
            DeptInfoVM deptInfoVm = (sender as Button).DataContext as DeptInfoVM;
            Pages.Common.ConfirmBox confirmBox = new Pages.Common.ConfirmBox("提示", "你确定要删除吗?");
            // Nothing is removed until the confirmation's OK is clicked.
            confirmBox.OkClick += delegate(object src, RoutedEventArgs args)
            {
                Syteria.Cores.Staffer staffer = new Syteria.Cores.Staffer(this);
                // The list reload is attached to OnSuccess rather than placed in DoExecute, so it
                // depends on the staffer's success event.
                staffer.OnSuccess += delegate(object control, Syteria.Cores.StafferEventArgs o)
                {
                    Refresh();
                };
                staffer.DoExecute += delegate(object o, Syteria.Cores.Staffer.StafferReport d)
                {
                    Syteria.Biz.Service.IWorkDeptService deptService = Syteria.Framework.Factory.ServiceFactory.GetSerivce<Syteria.Biz.Service.IWorkDeptService>();
                    // Uses the Id taken from the clicked row when the button was pressed.
                    Syteria.Biz.Dto.Remote.BaseDto removeRemoteResult = deptService.RemoveDept(deptInfoVm.Id);
                    d.FromBaseDto(removeRemoteResult);
                };
                staffer.Start();
            };
            SyteriaDialogHost.Show(null, confirmBox);
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }
    }
}
