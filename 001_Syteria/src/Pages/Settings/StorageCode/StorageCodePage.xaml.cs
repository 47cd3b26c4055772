/*
 * Lists storage locations and lets staff create, edit and delete them, with every remote call
 * running inside a Staffer job. Refresh fetches all storages and rebuilds the bound StorageVM list
 * on the dispatcher. It runs on navigation and again after each create, edit or delete that
 * reports OK or succeeds. Create and edit both open StorageDetailDialog, empty or filled with an
 * existing id and name. Delete first asks for confirmation, then removes the first selected item
 * and closes the dialog before reloading.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Settings.StorageCode
{
    /// <summary>
    /// StorageCodePage.xaml 的交互逻辑
    /// </summary>
    public partial class StorageCodePage : UserControl, IPage
    {
        public StorageCodePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 页面跳转事件
        /// </summary>
        /// <param name="e"></param>
        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
        }

        /// <summary>
        /// 跳出事件
        /// </summary>
        /// <param name="e"></param>
        public void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        /// <summary>
        /// 跳入事件
        /// </summary>
        /// <param name="e"></param>
        public void OnNavigatedTo(NavigationEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// 即将跳出事件
        /// </summary>
        /// <param name="e"></param>
        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        /// <summary>
        /// Handlers are attached before Start so they are in place when the job runs. The list is
        /// cleared even when the service returns null or an empty list, so the page then shows no
        /// rows rather than stale ones.
        /// </summary>
        public void Refresh()
        {
            var staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                var service = ServiceFactory.GetSerivce<IStorageService>();
                var storageDtoList = service.GetAll("");
                // StorageVmList is bound to the UI, so it is changed only inside
                // Dispatcher.Invoke.
                Dispatcher.Invoke(() =>
                {
                    var vm = this.DataContext as StorageCodeVM;
                    vm.StorageVmList.Clear();
                    if (storageDtoList != null && storageDtoList.Count > 0)
                    {
                        foreach (var storageDto in storageDtoList)
                        {
                            var storageVm = new StorageVM();
                            storageVm.Id = storageDto.Id;
                            storageVm.Name = storageDto.Name;
                            vm.StorageVmList.Add(storageVm);
                        }
                    }
                });
                // The returned list itself is passed to FromBaseDto to report the job's outcome.
                d.FromBaseDto(storageDtoList);
            };
            staffer.Start();
        }

        private void BtnCreate_Click(object sender, RoutedEventArgs e)
        {
            //跳出一个窗口 新建一个条形码管理
            var dialog = new StorageDetailDialog();
            dialog.OkClick += (StorageDetailDialog d) =>
            {
                Refresh();
            };
            SyteriaDialogHost.Show(null, dialog);
        }

        //删除选中的条形码
        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (LBStorageList.SelectedItems != null && LBStorageList.SelectedItems.Count > 0)
            {
                // Only the first selected item is deleted, even if several are selected. It is
                // captured here, so the confirmation handler uses the item chosen at click time.
                var storageVm = LBStorageList.SelectedItems[0] as StorageVM;
                var box = new StorageCodeDeleteBox();
                box.OkClick += (object src, RoutedEventArgs args) =>
                {
                    //这里调用删除接口
                    var staffer = new Staffer(this);
                    staffer.OnSuccess += (control, dto) =>
                    {
                        //删除 现在强行刷新一次
                        SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                        Refresh();
                    };
                    staffer.DoExecute += (o, d) =>
                    {
                        //现在开始删除操作
                        var service = ServiceFactory.GetSerivce<IStorageService>();
                        var baseDto = service.removeStorage(storageVm.Id);
                        d.FromBaseDto(baseDto);
                    };
                    staffer.Start();
                };
                SyteriaDialogHost.Show(null, box);
            }
        }

        private void BtnEdit_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button sits in a list row, so its DataContext is that row's StorageVM.
            var vm = (sender as Button).DataContext as StorageVM;
            var dialog = new StorageDetailDialog(vm.Id, vm.Name);
            dialog.OkClick += (StorageDetailDialog d) =>
            {
                Refresh();
            };
            SyteriaDialogHost.Show(null, dialog);
        }
    }
}
