/*
 * Shows the user's own broadcasts and lets them be filtered and edited. Navigating to the page, or
 * clicking search, runs Refresh. Refresh reads the filter values from the BoardcastHallVM in
 * DataContext, asks IBroadcastService for matching broadcasts and rebuilds the view model's list
 * on the dispatcher. The farm-type choices are fetched again each time the combo box drops down.
 * Editing a row opens MyBroadcastDetailDialog for that broadcast's Id, and when the dialog reports
 * OK, Refresh runs again so the list shows the saved changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Framework.Factory;
using Syteria.ViewModel;
using Syteria.Biz.Utils;
using Syteria.Skin.Windows;
using Syteria.Cores;
using Syteria.Pages.Common;
using Syteria.Skin.Windows.Navigation;
using NavigationEventArgs = Syteria.Skin.Windows.Navigation.NavigationEventArgs;
using NavigatingCancelEventArgs = Syteria.Skin.Windows.Navigation.NavigatingCancelEventArgs;
using FragmentNavigationEventArgs = Syteria.Skin.Windows.Navigation.FragmentNavigationEventArgs;
using Syteria.Skin.Windows.Controls;

namespace Syteria.Pages.Tools.Boardcast.MyPulish
{
    /// <summary>
    /// MyBoardcastPage.xaml 的交互逻辑
    /// </summary>
    public partial class MyBoardcastPage : UserControl, IPage
    {        
        public MyBoardcastPage()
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
            // Reloads on every arrival, so coming back to the page shows current data filtered by
            // whatever values the view model still holds.
            Refresh();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {

        }

        public void Refresh()
        {
            // DataContext must already be a BoardcastHallVM. The filter values are copied into
            // locals so that the DoExecute handler works from this snapshot rather than reading
            // the view model again.
            BoardcastHallVM boardcastHallVm = this.DataContext as BoardcastHallVM;
            string searchContent = boardcastHallVm.SearchContent;
            long searchFarmTypeId = boardcastHallVm.SearchFarmTypeId;
            string startDateTime = boardcastHallVm.StartDateTime;
            string endDateTime = boardcastHallVm.EndDateTime;

            Staffer staffManager = new Staffer(this);
            staffManager.DoExecute += (object o, Staffer.StafferReport d) =>
            {
                IBroadcastService s = ServiceFactory.GetSerivce<IBroadcastService>();
                RemoteCollection<BroadcastDto> broadcastDtoList = s.GetSelfBroadcast(searchContent,searchFarmTypeId,startDateTime,endDateTime);
                if (broadcastDtoList.Flag)
                {
                    // The list is cleared and refilled only when the call reports success, and
                    // only inside Dispatcher.Invoke, so a failed call leaves the broadcasts
                    // already on screen in place.
                    this.Dispatcher.Invoke(() =>
                    {
                        boardcastHallVm.BoardcastVmList.Clear();
                        foreach (BroadcastDto broadcastDto in broadcastDtoList)
                        {
                            BoardcastVM boardcastVM = new BoardcastVM();
                            boardcastVM.Id = broadcastDto.Id;
                            boardcastVM.Content = broadcastDto.Content;
                            boardcastVM.Image = broadcastDto.Image;
                            boardcastVM.Location = broadcastDto.Location;
                            boardcastVM.Title = broadcastDto.Title;
                            boardcastVM.Volume = broadcastDto.Volume;
                            boardcastVM.ImageUrl = broadcastDto.ImageUrl;
                            boardcastVM.FarmTypeId = broadcastDto.FarmTypeId;
                            boardcastVM.FarmTypeName = broadcastDto.FarmTypeName;
                            // AddTime is turned into display text by DateTimeUtils, and the view
                            // model keeps only that text.
                            boardcastVM.AddTime = DateTimeUtils.GetTimeText(broadcastDto.AddTime);
                            boardcastHallVm.BoardcastVmList.Add(boardcastVM);
                        }
                    });
                }
                // The result is passed to the report whether or not Flag was set, so Staffer
                // receives the outcome of failed calls too.
                d.FromBaseDto((IBaseDto)broadcastDtoList);
            };

            staffManager.Start();
        }

        private void CboxFarmType_DropDown(object sender, RoutedEventArgs e)
        {
            LoadFarmType();
        }

        private void LoadFarmType()
        {

            BoardcastHallVM boardcastHallVm = null;
            this.Dispatcher.Invoke(() =>
            {
                 boardcastHallVm = this.DataContext as BoardcastHallVM;
                 // The list is emptied before the service call, so if the call fails or returns no
                 // types, the drop-down stays empty.
                 boardcastHallVm.FarmTypeVMList.Clear();
            });

            ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
            RemoteCollection<FarmTypeDto> farmTypeDtoList = commonService.GetFarmTypes();
            if (farmTypeDtoList.Flag && farmTypeDtoList.Count > 0)
            {
                this.Dispatcher.Invoke(() =>
                {
                    // The list is cleared again just before refilling, so each drop-down rebuilds
                    // it from scratch. An "all" entry with Id -1 goes first, ahead of the server's
                    // farm types.
                    boardcastHallVm.FarmTypeVMList.Clear();
                    boardcastHallVm.FarmTypeVMList.Add(new FarmTypeVM()
                    {
                        Id = -1,
                        Name = "全部"
                    });
                    foreach (FarmTypeDto dto in farmTypeDtoList)
                    {
                        FarmTypeVM farmTypeVM = new FarmTypeVM();
                        farmTypeVM.Id = dto.Id;
                        farmTypeVM.Name = dto.Name;
                        boardcastHallVm?.FarmTypeVMList.Add(farmTypeVM);
                    }
                });

            }
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void BtnModify_Click(object sender, RoutedEventArgs e)
        {
            // The button sits in a row template, so its DataContext is the BoardcastVM of the row
            // that was clicked.
            BoardcastVM boardcastVM = (sender as Button).DataContext as BoardcastVM;
            MyBroadcastDetailDialog boardcastDetailDialog = new MyBroadcastDetailDialog(boardcastVM.Id);
            // The list reloads when the dialog raises OkClick, picking up the edited values.
            boardcastDetailDialog.OkClick += (MyBroadcastDetailDialog o) =>
            {
                Refresh();
            };
            SyteriaDialogHost.Show(null, boardcastDetailDialog);
        }
    }
}
