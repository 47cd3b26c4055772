/*
 * 广播大厅：按内容、类型和时间查询所有人发布的广播(IBroadcastService.GetCommonBroadcast)，
 * 查看一条广播，发布新的广播，或转到“我的发布”。
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Biz.Utils;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Infrastructure;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Tools.Boardcast.Hall
{
    /// <summary>
    /// 广播大厅
    /// </summary>
    public partial class BoardcastHallPage : UserControl, IPage
    {
        public BoardcastHallPage()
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
            // The list reloads each time the page is navigated to, using the filters currently in
            // the view model.
            Refresh();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        public void Refresh()
        {
            // Filters are read into locals before Staffer starts, so the query uses the values
            // present when Refresh was called.
            BoardcastHallVM boardcastHallVm = this.DataContext as BoardcastHallVM;
            string searchContent = boardcastHallVm.SearchContent;
            long searchFarmTypeId = boardcastHallVm.SearchFarmTypeId;
            string startDateTime = boardcastHallVm.StartDateTime;
            string endDateTime = boardcastHallVm.EndDateTime;

            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                IBroadcastService s = ServiceFactory.GetSerivce<IBroadcastService>();
                RemoteCollection<BroadcastDto> broadcastDtoList = s.GetCommonBroadcast(searchContent, searchFarmTypeId, startDateTime, endDateTime);
                if (broadcastDtoList.Flag)
                {
                    // The bound collection is cleared and refilled inside Dispatcher.Invoke; a
                    // failed query leaves the old list showing.
                    this.Dispatcher.Invoke(() =>
                    {
                        boardcastHallVm.BoardcastVmList.Clear();
                        foreach (BroadcastDto broadcastDto in broadcastDtoList)
                        {
                            // AddTime is turned into display text by DateTimeUtils.GetTimeText;
                            // the other fields copy across unchanged.
                            boardcastHallVm.BoardcastVmList.Add(new BoardcastVM()
                            {
                                Id = broadcastDto.Id,
                                Title = broadcastDto.Title,
                                Content = broadcastDto.Content,
                                Location = broadcastDto.Location,
                                Volume = broadcastDto.Volume,
                                FarmTypeId = broadcastDto.FarmTypeId,
                                FarmTypeName = broadcastDto.FarmTypeName,
                                AddTime = DateTimeUtils.GetTimeText(broadcastDto.AddTime)
                            });
                        }
                    });
                }
                // The whole result goes to Staffer whether or not Flag was set.
                d.FromBaseDto(broadcastDtoList);
            };
            staffer.Start();
        }

        private void CboxFarmType_DropDown(object sender, RoutedEventArgs e)
        {
            BoardcastHallVM boardcastHallVm = this.DataContext as BoardcastHallVM;
            // The type list is rebuilt, by a synchronous service call, each time the drop-down
            // opens, so it always shows the current types.
            boardcastHallVm.FarmTypeVMList.Clear();
            // The 全部 entry has Id -1 and always comes first, ahead of the farm types from
            // ICommonService.
            boardcastHallVm.FarmTypeVMList.Add(new FarmTypeVM() { Id = -1, Name = "全部" });
            foreach (FarmTypeDto dto in ServiceFactory.GetSerivce<ICommonService>().GetFarmTypes())
            {
                boardcastHallVm.FarmTypeVMList.Add(new FarmTypeVM() { Id = dto.Id, Name = dto.Name });
            }
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void BtnLookup_Click(object sender, RoutedEventArgs e)
        {
            // Each row's button has that row's BoardcastVM as its DataContext, which supplies the
            // broadcast Id.
            BoardcastVM boardcastVm = (sender as Button).DataContext as BoardcastVM;
            SyteriaDialogHost.Show(null, new BroadcastLookupDialog(boardcastVm.Id));
        }

        private void BtnPublish_Click(object sender, RoutedEventArgs e)
        {
            BoardcastDetailDialog dialog = new BoardcastDetailDialog();
            // Only OK triggers a refresh; closing the dialog any other way leaves the list as it
            // is.
            dialog.OkClick += o => Refresh();
            SyteriaDialogHost.Show(null, dialog);
        }

        private void BtnMyBoardcast_Click(object sender, RoutedEventArgs e)
        {
            // Targets the frame named PageContentFrame, the one MainWindow uses for its menu
            // pages, rather than a frame inside this page.
            PagesHelper.RedirectToPage("PageContentFrame", "/Pages/Tools/Boardcast/MyPulish/MyBoardcastPage.xaml", this);
        }
    }
}
