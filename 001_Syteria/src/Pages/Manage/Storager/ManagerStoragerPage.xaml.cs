/*
 * Lists storage customers in a grid 30 rows per page, reloading from page 1 on navigation, search,
 * edit or delete, and appending the next page when the grid is scrolled to the bottom. RefreshData
 * and RefreshPageData both turn the selected count range "lo-hi" into two longs, or -1 and -1 when
 * none is chosen, then query the storage customer service. They share two fields. canRefreshPage
 * gates scroll-triggered loads. refreshGeneration is bumped by each full reload, so page results
 * that arrive after a newer reload are dropped. Edit opens the detail dialog, whose OkClick
 * reloads, while delete asks for confirmation, removes the row remotely and reloads on success.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Syteria.Biz.Service;
using Syteria.Cores;

namespace Syteria.Pages.Manage.Storager
{
    /// <summary>
    /// ManagerStoragerPage.xaml 的交互逻辑
    /// </summary>
    public partial class ManagerStoragerPage : UserControl, IPage
    {
        /// <summary>
        /// 选择区间字典集合
        /// </summary>
        private Dictionary<string, string> BizCountDic = new Dictionary<string, string>();

        /// <summary>
        /// Gate for scroll loading: cleared when a scroll load starts and set again by RefreshData,
        /// or by RefreshPageData only when a full page of 30 comes back with Flag true, so a short
        /// last page stops further scroll loads until the next full reload.
        /// </summary>
        private bool canRefreshPage = true;

        /// <summary>
        /// Incremented by each RefreshData; async callbacks compare the value they captured against
        /// it and ignore results from an older reload.
        /// </summary>
        private int refreshGeneration;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ManagerStoragerPage()
        {
            InitializeComponent();
            // Keys are what the combo box shows; values are "lo-hi" strings that RefreshData and
            // RefreshPageData split on '-' into the count bounds.
            BizCountDic.Add("1-10", "1-10");
            BizCountDic.Add("11-50", "11-50");
            BizCountDic.Add("51-99", "51-99");
            // The large upper bound makes this range effectively open-ended, e.g. it parses to 99
            // and 100000000.
            BizCountDic.Add("99以上", "99-100000000");//远大于人口数量
            CboBizCount.ItemsSource = this.BizCountDic;
        }

        /// <summary>
        /// 添加页面Fragment时调用。
        /// </summary>
        /// <param name="e"></param>
        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
        }

        /// <summary>
        /// 离开页面前调用，增加取消导航属性。
        /// </summary>
        /// <param name="e"></param>
        public void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        /// <summary>
        /// 进入到页面时调用。
        /// </summary>
        /// <param name="e"></param>
        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // Every navigation to the page starts again from page 1 with the current filters.
            this.RefreshData();
        }

        /// <summary>
        /// 离开页面调用，增加取消属性
        /// </summary>
        /// <param name="e"></param>
        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        /// <summary>
        /// 加载页面数据
        /// </summary>
        public void RefreshData()
        {
            ManagerStoragerVM vm = this.DataContext as ManagerStoragerVM;

            //重置到第一页，并清空已有客户列表信息
            vm.PageIndex = 1;
            // Reopens scroll loading in case an earlier short page closed it.
            this.canRefreshPage = true;

            //界面控件
            string searchKeyword = vm.SearchKeyword;
            string sTime = vm.StartDateTime;
            string eTime = vm.EndDateTime;

            // Both stay -1 when no range is chosen or the value does not split into exactly two
            // parts; Convert.ToInt64 throws FormatException if a part is not a number.
            long sBizCount = -1;
            long eBizCount = -1;

            if (!string.IsNullOrEmpty(vm.BizCountValue))
            {
                // Example: "11-50" splits to ["11","50"], giving sBizCount 11 and eBizCount 50.
                string[] splits = vm.BizCountValue.Split(new char[] { '-' });
                if (splits != null && splits.Length == 2)
                {
                    sBizCount = Convert.ToInt64(splits[0]);
                    eBizCount = Convert.ToInt64(splits[1]);
                }
            }

            // The list is emptied before the request starts, so the grid shows nothing until
            // results arrive or stays empty if the call fails.
            vm.StorageCustomerVMList.Clear();
            // The generation and page number are captured now, so the callback compares and
            // queries with the values of this reload even if the fields change meanwhile.
            int generation = ++refreshGeneration;
            int pageIndex = vm.PageIndex;
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += delegate (object o, Staffer.StafferReport d)
            {
                //调用远程服务，忽略空数据
                IStorageCustomerService serviceClient = ServiceFactory.GetSerivce<IStorageCustomerService>();
                // Page size 30 must match the threshold in RefreshPageData that decides whether
                // another page may exist.
                ListPageDto<StorageCustomerDto> listPageDto =
                    serviceClient.GetAllByPage(sTime, eTime, searchKeyword, sBizCount, eBizCount, pageIndex, 30);
                // A null result or Flag false adds nothing; the result is still passed to
                // d.FromBaseDto below.
                if (listPageDto != null && listPageDto.Flag)
                {
                    // The collection and grid are changed through the Dispatcher so the update
                    // runs on the UI thread.
                    this.Dispatcher.Invoke(new Action(delegate
                    {
                        //添加查询信息
                        List<StorageCustomerDto> list = listPageDto.Data;
                        // 服务端返回null值需要检查
                        if (generation == refreshGeneration && list != null && list.Count > 0)
                        {
                            foreach (StorageCustomerDto item in list)
                            {
                                StorageCustomerVM customerVm = new StorageCustomerVM();
                                customerVm.Id = item.Id;
                                customerVm.CustomName = item.CustomName;
                                customerVm.CustomPhone = item.CustomPhone;
                                customerVm.ObtainCount = item.ObtainCount;
                                customerVm.ObtainVolume = item.ObtainVolume;
                                customerVm.ObtainTunnage = item.ObtainTunnage;
                                customerVm.ObtainLastTime = item.ObtainLastTime;
                                vm.StorageCustomerVMList.Add(customerVm);
                            }
                        }

                        //焦点转置第一行
                        if (this.DGStorageCustomerList.Items.Count > 0)
                        {
                            this.canRefreshPage = true;
                            // Scrolls the grid back to the top so the new first page is in view
                            // rather than the old scroll position.
                            this.DGStorageCustomerList.ScrollIntoView(this.DGStorageCustomerList.Items[0]);
                        }
                    }));
                }
                // Hands the service result, possibly null, to the report.
                d.FromBaseDto(listPageDto);
            };
            staffer.Start();
        }

        /// <summary>
        /// 单击搜索按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshData();
        }

        /// <summary>
        /// 单击修改按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnModify_Click(object sender, RoutedEventArgs e)
        {
            //获取当前VM对象
            StorageCustomerVM vm = (sender as Button).DataContext as StorageCustomerVM;
            // Passing the row id selects the dialog's modify mode.
            ManagerStoragerDetailDialog dialog = new ManagerStoragerDetailDialog(vm.Id);

            // OkClick is raised only after a successful save, and the page then reloads from page
            // 1.
            dialog.OkClick += new System.Action<ManagerStoragerDetailDialog>(delegate (ManagerStoragerDetailDialog d)
            {
                //刷新数据表
                this.RefreshData();
            });
            //弹出对话框
            SyteriaDialogHost.Show(null, dialog);
        }

        /// <summary>
        /// 单击删除按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            //获取当前VM对象
            StorageCustomerVM vm = (sender as Button).DataContext as StorageCustomerVM;
            // Nothing is removed until the confirmation box raises OkClick.
            StoragerDeleteBox box = new StoragerDeleteBox();

            box.OkClick += new RoutedEventHandler(delegate (object src, RoutedEventArgs args)
            {
                // The list is reloaded only on success, so a failed removal leaves the grid
                // unchanged.
                Staffer staff = new Staffer(this);
                staff.OnSuccess += delegate (Object control, StafferEventArgs o)
                {
                    //刷新数据表
                    this.RefreshData();
                };
                staff.DoExecute += delegate (Object target, Staffer.StafferReport d)
                {
                    IStorageCustomerService serviceClient = ServiceFactory.GetSerivce<IStorageCustomerService>();
                    // Uses the id of the row whose button was clicked, captured when the handler
                    // was created.
                    BaseDto baseDto = serviceClient.RemoveStorageCustomer(vm.Id);
                    d.FromBaseDto(baseDto);
                };
                staff.Start();
            });
            SyteriaDialogHost.Show(null, box);
        }

        /// <summary>
        /// DataGrid滚动条事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DGStorageCustomerList_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scroll = e.OriginalSource as ScrollViewer;
            // Horizontal scrolling and layout changes with no vertical movement are ignored.
            if (e.VerticalChange != 0)
            {
                // 计算滚动条是否已经移到底部，并且判断刷新数据的开关
                double offset = e.VerticalOffset;
                double height = scroll.ScrollableHeight;
                // Exact equality means the bottom has been reached, e.g. ScrollableHeight 500 and
                // VerticalOffset 500 triggers a page load.
                if (offset == height)
                {
                    // The gate is cleared before loading so repeated scroll events at the bottom
                    // do not start a second request for the same page.
                    if (this.canRefreshPage)
                    {
                        //关闭滚动条刷新数据开关
                        this.canRefreshPage = false;

                        //执行滚动条刷新数据操作
                        this.RefreshPageData();                        
                    }
                }
            }
        }

        /// <summary>
        /// 刷新DataGrid分页数据
        /// </summary>
        private void RefreshPageData()
        {
            //异步执行查询
            ManagerStoragerVM vm = this.DataContext as ManagerStoragerVM;

            //界面控件
            string searchKeyword = vm.SearchKeyword;
            string sTime = vm.StartDateTime;
            string eTime = vm.EndDateTime;

            long sBizCount = -1;
            long eBizCount = -1;

            if (!string.IsNullOrEmpty(vm.BizCountValue))
            {
                string[] splits = vm.BizCountValue.Split(new char[] { '-' });
                if (splits != null && splits.Length == 2)
                {
                    sBizCount = Convert.ToInt64(splits[0]);
                    eBizCount = Convert.ToInt64(splits[1]);
                }
            }

            // Advances the shared page index before the request, e.g. 1 becomes 2 on the first
            // bottom scroll after a reload.
            int pageIndex = ++vm.PageIndex;
            // Captured without incrementing, so a RefreshData started while this request runs
            // makes its results stale.
            int generation = refreshGeneration;
            // Runs the query on a new thread and, unlike RefreshData, passes the result to no
            // report.
            Thread thread = new Thread(() =>
            {
                IStorageCustomerService serviceClient = ServiceFactory.GetSerivce<IStorageCustomerService>();
                ListPageDto<StorageCustomerDto> listPageDto =
                    serviceClient.GetAllByPage(sTime, eTime, searchKeyword, sBizCount, eBizCount, pageIndex, 30);
                // A null result changes nothing and leaves canRefreshPage false.
                if (listPageDto != null)
                {
                    this.Dispatcher.Invoke(new Action(delegate
                    {
                        //添加查询信息
                        List<StorageCustomerDto> list = listPageDto.Data;
                        // Results from before a newer full reload are discarded, so they never mix
                        // into the fresh list.
                        if (generation != refreshGeneration) return;
                        if (list != null && list.Count > 0)
                        {
                            foreach (StorageCustomerDto item in list)
                            {
                                StorageCustomerVM customerVm = new StorageCustomerVM();
                                customerVm.Id = item.Id;
                                customerVm.CustomName = item.CustomName;
                                customerVm.CustomPhone = item.CustomPhone;
                                customerVm.ObtainCount = item.ObtainCount;
                                customerVm.ObtainVolume = item.ObtainVolume;
                                customerVm.ObtainTunnage = item.ObtainTunnage;
                                customerVm.ObtainLastTime = item.ObtainLastTime;
                                vm.StorageCustomerVMList.Add(customerVm);
                            }
                        }

                        // Only a full page of 30 suggests more data, e.g. 12 rows means the last
                        // page and scroll loading stays closed.
                        if (listPageDto.Flag && list != null && list.Count >= 30)
                        {
                            this.canRefreshPage = true;
                        }
                    }));
                }
            });
            thread.Start();
        }
    }
}
