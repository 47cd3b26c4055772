/*
 * Loads operation log entries page by page, filtered by the day and type code held in the
 * HandleLogVM data context. A search, run on load or by the search button, resets to page 1,
 * clears the list and fetches 30 rows on a Staffer worker. Scrolling to the bottom fetches the
 * next page on a plain thread and appends it. Both paths hand results back through
 * Dispatcher.Invoke and drop them if searchVersion has changed since the request began. The
 * canRefreshPage flag lets only one scroll-triggered load run at a time, and blocks further loads
 * once a short page shows the end.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.ViewModel;
using Syteria.Biz.Service;
using Syteria.Skin.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.ComponentModel;

namespace Syteria.Pages.Common
{
    /// <summary>
    /// Interaction logic for HandleLogDialog.xaml
    /// </summary>
    public partial class HandleLogDialog : UserControl
    {
        /// <summary>
        /// Cleared when any load starts and set again only when a result shows more rows may exist,
        /// so scroll events during a load or after the last page do nothing.
        /// </summary>
        private bool canRefreshPage = true;

        /// <summary>
        /// Bumped by each new search; every request captures the value it started with, and results
        /// carrying an older value are ignored.
        /// </summary>
        private int searchVersion = 0;

        /// <summary>
        /// Maps each label shown in the type combo box to the code sent to the service; the
        /// dictionary itself is the combo's ItemsSource.
        /// </summary>
        private Dictionary<string, string> logTypeDictionary = new Dictionary<string, string>();


        public HandleLogDialog()
        {
            InitializeComponent();

            logTypeDictionary.Add("购销", "PurchaserAndSeller");
            logTypeDictionary.Add("冷库", "Storage");
            logTypeDictionary.Add("管理", "Manager");
            logTypeDictionary.Add("记账本", "Account");
            logTypeDictionary.Add("设置", "Settings");
            logTypeDictionary.Add("安全设置", "SafeSettings");
            logTypeDictionary.Add("登录", "Login");
            this.CboTypeList.ItemsSource = logTypeDictionary;
        }


        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null,sender as Button);
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            RefreshData();
        }

        private void RefreshData()
        {
            HandleLogVM handleLogVm = this.DataContext as HandleLogVM;
            handleLogVm.PageIndex = 1;
            this.canRefreshPage = false;
            // Incrementing before capture makes any search or page load still in flight stale, so
            // its late result cannot overwrite or append to this search's list.
            int version = ++this.searchVersion;
            // The view-model values are copied into locals here so the background lambda uses the
            // filters as they were when the search began.
            int pageIndex = handleLogVm.PageIndex;
            string dayTime = "";
            if (handleLogVm.AddTime.HasValue)
            {
                dayTime = handleLogVm.AddTime.Value.ToString("yyyy-MM-dd");
            }
            string typeCode = handleLogVm.TypeCode;

            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                IHandleLogService service = ServiceFactory.GetSerivce<IHandleLogService>();
                // The page size 30 must match the 30 that RefreshPageData uses to decide whether
                // another page may exist.
                var page = service.GetAllByPage(dayTime, typeCode, pageIndex, 30);
                if(page!=null)
                {
                    List<Biz.Entity.Remote.HandleLogDto> handleLogDtoList = page.Data;
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (version != this.searchVersion)
                        {
                            return;
                        }
                        handleLogVm.HandleLogInfoVmList.Clear();
                        if (handleLogDtoList != null && handleLogDtoList.Count > 0)
                        {
                            foreach (var item in handleLogDtoList)
                            {
                                HandleLogInfoVM handleLogInfoVM = new HandleLogInfoVM();
                                handleLogInfoVM.Id = item.Id;
                                handleLogInfoVM.TypeCodeName = item.TypeName;
                                handleLogInfoVM.HandleTime = item.AddTime;
                                handleLogInfoVM.Description = item.Description;
                                handleLogVm.HandleLogInfoVmList.Add(handleLogInfoVM);
                            }
                        }

                        // Paging is re-enabled only when the grid has rows; an empty result leaves
                        // scroll loading off until the next search.
                        if (DGHandleLogList.Items.Count > 0)
                        {
                            this.canRefreshPage = true;
                            this.DGHandleLogList.ScrollIntoView(this.DGHandleLogList.Items[0]);
                        }
                    }));
                }
                d.FromBaseDto(page);
            };
            staffer.Start();
        }

        private void UserControl_loaded(object sender, RoutedEventArgs e)
        {
            RefreshData();
        }

        private void DGHandleLogList_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
            // Zero vertical change, as from a resize or horizontal scroll, must not trigger a page
            // load.
            if(e.VerticalChange!=0)
            {
                double v = e.VerticalOffset;
                double maxHeight = scrollViewer.ScrollableHeight;
                // Exact equality means only reaching the very bottom triggers a load.
                if (v == maxHeight)
                {
                    if (canRefreshPage)
                    {
                        canRefreshPage = false;
                        RefreshPageData();
                    }
                }
            }
        }

        private void RefreshPageData()
        {
            HandleLogVM handleLogVm = this.DataContext as HandleLogVM;
            string dayTime = "";
            if (handleLogVm.AddTime.HasValue)
            {
                dayTime = handleLogVm.AddTime.Value.ToString("yyyy-MM-dd");
            }
            string typeCode = handleLogVm.TypeCode;

            int version = this.searchVersion;
            // PageIndex is advanced before the fetch, so the first scroll after a search, which
            // starts at page 1, asks for page 2.
            int pageIndex = ++handleLogVm.PageIndex;

                Thread thread = new Thread(new ThreadStart(() =>
                {
                    IHandleLogService service = ServiceFactory.GetSerivce<IHandleLogService>();
                    var page = service.GetAllByPage(dayTime, typeCode, pageIndex, 30);
                    if (page != null)
                    {
                        List<Biz.Entity.Remote.HandleLogDto> handleLogDtoList = page.Data;
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            if (version != this.searchVersion)
                            {
                                return;
                            }
                            if (handleLogDtoList != null && handleLogDtoList.Count > 0)
                            {
                                foreach (var item in handleLogDtoList)
                                {
                                    HandleLogInfoVM handleLogInfoVM = new HandleLogInfoVM();
                                    handleLogInfoVM.Id = item.Id;
                                    handleLogInfoVM.TypeCodeName = item.TypeName;
                                    handleLogInfoVM.HandleTime = item.AddTime;
                                    handleLogInfoVM.Description = item.Description;
                                    handleLogVm.HandleLogInfoVmList.Add(handleLogInfoVM);
                                }
                            }

                            // A full page keeps paging open; a short page, for example 12 rows, is
                            // taken as the last one and leaves canRefreshPage false, as does a
                            // null page or a false Flag.
                            if (page.Flag && handleLogDtoList != null && handleLogDtoList.Count >= 30)
                            {
                                this.canRefreshPage = true;
                            }
                        }));
                    }

                }));
                thread.Start();
        }
    }
}
