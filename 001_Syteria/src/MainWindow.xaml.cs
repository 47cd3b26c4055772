/*
 * Main shell window: menu items load pages into PageContentFrame, and header buttons open member,
 * safety and log dialogs. On load it fills MainVM with the purchaser's nickname and membership end
 * time, checks membership and shows a pay notice if it is not opened, then starts Poll on a
 * background thread. Mouse and key previews keep lastInputTime current, and each minute Poll
 * compares it with the lock-screen minutes. Membership checks and polling run on their own threads
 * and return to the UI thread through Dispatcher.Invoke.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Infrastructure;
using Syteria.Pages.Common;
using Syteria.Pages.Members;
using Syteria.Pages.Tools.Memo;
using Syteria.Skin.Presentation;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Syteria
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 后台轮询：每分钟读取锁屏时间与备忘录提醒
        /// </summary>
        public static Thread thread;

        /// <summary>
        /// 为真时关闭主窗口不退出程序（重新登录、忘记密码时由登录窗口接替）
        /// </summary>
        public bool IsDirectClosed { get; set; }

        /// <summary>
        /// Written by the input previews and read inside Poll's dispatched callback, so it is only
        /// touched on the UI thread.
        /// </summary>
        private DateTime lastInputTime = DateTime.Now;
        /// <summary>
        /// Kept so that Poll does not open a second lock screen while the current one is still
        /// loaded.
        /// </summary>
        private LockScreenDialog lockScreenDialog;
        /// <summary>
        /// Created once and reused; its product list is rebuilt each time it is shown.
        /// </summary>
        private CheckMemberDialog checkMemberDialog;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Selecting the first menu raises SelectionChanged, which navigates the frame to that
            // menu's page.
            MainMenus.SelectedIndex = 0;
            RefreshPurchaserInfo();
            //未开通会员时先显示付费通知，关闭后打开开通会员
            CheckMember(dto => SyteriaDialogHost.Show(null, new PayLetterDialog(this)));
            // A background thread does not keep the process alive once the application shuts down.
            thread = new Thread(Poll) { IsBackground = true };
            thread.Start();
        }

        private void MainWindow_OnClosed(object sender, EventArgs e)
        {
            if (thread != null)
            {
                thread.Abort();
                thread = null;
            }
            if (!IsDirectClosed)
            {
                Application.Current.Shutdown();
            }
        }

        // 菜单切换
        private void MainMenus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                Link link = e.AddedItems[0] as Link;
                PagesHelper.RedirectToPage(PageContentFrame, link.UrlSource);
            }
        }

        // 点击已选中的菜单（不触发切换）：重新打开它的页面
        private void MainMenus_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ContainerFromElement walks up from the clicked visual to its ListBoxItem; a click
            // outside any item gives null and is ignored.
            ListBoxItem item = MainMenus.ContainerFromElement((DependencyObject)e.OriginalSource) as ListBoxItem;
            if (item != null && item.IsSelected)
            {
                PagesHelper.RedirectToPage(PageContentFrame, (MainMenus.SelectedItem as Link).UrlSource);
            }
        }

        private void BtnMember_Click(object sender, RoutedEventArgs e)
        {
            CheckOpenedMember();
        }

        private void BtnSafeSetup_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.Show(null, new SafeSetupDialog());
        }

        private void BtnHandleLog_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.Show(null, new HandleLogDialog());
        }

        /// <summary>
        /// 显示备忘录详情
        /// </summary>
        /// <param name="memoId">备忘录Id</param>
        public void ShowMemoDetail(long memoId)
        {
            // Activate brings this window to the front before the dialog opens in MainDialogHost.
            Activate();
            SyteriaDialogHost.Show(MainDialogHost.Name, new MemoDetailDialog(memoId));
        }

        /// <summary>
        /// 重新读取采购商信息（开通会员后会员到期时间会变）
        /// </summary>
        public void RefreshPurchaserInfo()
        {
            MainVM mainVM = DataContext as MainVM;
            Staffer staffer = new Staffer(this);
            // Nickname and end time change only when Flag is true; d.FromBaseDto hands the whole
            // result to Staffer in either case.
            staffer.DoExecute += (o, d) =>
            {
                IPurchaserService purchaserService = ServiceFactory.GetSerivce<IPurchaserService>();
                PurchaserDto purchaserDto = purchaserService.GetPurchasernfo();
                if (purchaserDto.Flag)
                {
                    mainVM.Nickname = purchaserDto.Nickname;
                    mainVM.EffectiveEndTime = purchaserDto.EffectiveEndTime;
                }
                d.FromBaseDto(purchaserDto);
            };
            staffer.Start();
        }

        /// <summary>
        /// 检测会员，未开通时打开开通会员对话框
        /// </summary>
        public void CheckOpenedMember()
        {
            CheckMember(dto =>
            {
                if (checkMemberDialog == null)
                {
                    checkMemberDialog = new CheckMemberDialog(this);
                }
                CheckMemberVM memberVM = checkMemberDialog.DataContext as CheckMemberVM;
                // Cleared first so that reopening the reused dialog does not duplicate products.
                memberVM.MemberProductList.Clear();
                if (dto.SysMemberProductList != null)
                {
                    foreach (var productDto in dto.SysMemberProductList)
                    {
                        memberVM.MemberProductList.Add(new MemberProductVM()
                        {
                            Id = productDto.Id,
                            MemberProductName = productDto.ShortName,
                            Remark = productDto.Remark,
                            Recommended = productDto.Recommended,
                            SalePrice = productDto.SalePrice,
                            SavePrice = productDto.SavePrice
                        });
                    }
                }
                if (memberVM.MemberProductList.Count > 0)
                {
                    // Preselects the first product; an empty list leaves SelectedMemberProductId
                    // as it was.
                    memberVM.SelectedMemberProductId = memberVM.MemberProductList.First().Id;
                }
                SyteriaDialogHost.Show(null, checkMemberDialog);
            });
        }

        /// <summary>
        /// 检测会员；会员检测的结果 Opened 为1（未开通）时在界面线程执行 notOpened
        /// </summary>
        private void CheckMember(Action<CheckMemberDto> notOpened)
        {
            // A separate thread keeps the service call off the UI thread; nothing is shown when
            // Flag is false or Opened holds any value other than 1.
            new Thread(() =>
            {
                IMemberCenterService memberCenterService = ServiceFactory.GetSerivce<IMemberCenterService>();
                CheckMemberDto dto = memberCenterService.Check();
                if (dto.Flag && dto.Opened == 1)
                {
                    // Dispatcher.Invoke is needed because notOpened opens dialogs, which must run
                    // on the UI thread.
                    Dispatcher.Invoke(new Action(() => notOpened(dto)));
                }
            }).Start();
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            lastInputTime = DateTime.Now;
            base.OnPreviewMouseMove(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Preview events see mouse and key input before child controls can mark it handled, so
            // any input resets the idle clock.
            lastInputTime = DateTime.Now;
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// 每分钟：空闲超过设置的锁屏时间（分钟，-1不锁屏）时锁屏；显示到期的备忘录提醒
        /// </summary>
        private void Poll()
        {
            while (true)
            {
                // Because the sleep comes first, the first lock or alert can come no earlier than
                // one minute after the window loads.
                Thread.Sleep(60000);
                // Both service calls run on this background thread; only the UI work below is
                // passed to the dispatcher.
                DataDto<long> lockScreenTime = ServiceFactory.GetSerivce<ICommonService>().GetCurrentLockScreenTime();
                RemoteCollection<MemoDto> memos = ServiceFactory.GetSerivce<IMemoService>().GetAlertMemoBy();
                Dispatcher.Invoke(new Action(() =>
                {
                    // Example: with a lock time of 5 and the last input 6 minutes ago, the screen
                    // locks; a value of 0 or -1 never locks. The IsLoaded check stops a lock
                    // screen that is still shown from being replaced.
                    if (lockScreenTime.Flag && lockScreenTime.DataValue > 0
                        && DateTime.Now - lastInputTime >= TimeSpan.FromMinutes(lockScreenTime.DataValue)
                        && (lockScreenDialog == null || !lockScreenDialog.IsLoaded))
                    {
                        lockScreenDialog = new LockScreenDialog();
                        SyteriaDialogHost.Show(MainDialogHost.Name, lockScreenDialog);
                    }
                    if (memos.Flag)
                    {
                        foreach (MemoDto memo in memos)
                        {
                            // One MemoAlert window opens per returned memo, carrying its text and
                            // id.
                            new MemoAlert(this) { MemoText = memo.Content, id = memo.Id }.Show();
                        }
                    }
                }));
            }
        }
    }
}
