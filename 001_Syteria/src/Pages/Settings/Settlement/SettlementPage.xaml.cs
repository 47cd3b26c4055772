/*
 * Lists the settlement methods offered by the common service and lets staff save which one is
 * selected. Refresh loads the account types, including each one's Selected flag from the server,
 * and rebuilds the bound list on the dispatcher. It runs on navigation and after each successful
 * save. Saving sends the first selected type's value to the settings service and shows a hint when
 * it is accepted. Nothing is written to the local data dictionary here.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Settings.Settlement
{
    /// <summary>
    /// SettlementPage.xaml 的交互逻辑
    /// </summary>
    public partial class SettlementPage : UserControl, IPage
    {
        public SettlementPage()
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

        public void Refresh()
        {
            var staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                var service = ServiceFactory.GetSerivce<ICommonService>();
                // The server's Selected flag decides which method starts selected. The list is
                // cleared even on a null or empty result, which leaves no rows.
                var accountTypeDtoList = service.GetAccountTypes();
                Dispatcher.Invoke(() =>
                {
                    var vm = this.DataContext as SettlementVM;
                    vm.AccountTypeVmList.Clear();
                    if (accountTypeDtoList != null && accountTypeDtoList.Count > 0)
                    {
                        foreach (var accountTypeDto in accountTypeDtoList)
                        {
                            var accountTypeVm = new AccountTypeVM();
                            accountTypeVm.TypeValue = accountTypeDto.Value;
                            accountTypeVm.Name = accountTypeDto.Name;
                            accountTypeVm.Selected = accountTypeDto.Selected;
                            vm.AccountTypeVmList.Add(accountTypeVm);
                        }
                    }
                });
                // The returned list itself is passed to FromBaseDto to report the job's outcome.
                d.FromBaseDto(accountTypeDtoList);
            };
            staffer.Start();
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as SettlementVM;
            // Several types may be Selected, and the first in list order is the one saved. With
            // none selected, an alert is shown and no request is made.
            var currentAccountTypeVm = vm.AccountTypeVmList.FirstOrDefault((typeVm) => typeVm.Selected == true);
            if (currentAccountTypeVm == null)
            {
                var box = new AlertBox("请选中一个结算方式");
                SyteriaDialogHost.Show(null, box);
                return;
            }
            // Captured before the job starts, so later selection changes don't affect the value
            // sent.
            var typeValue = currentAccountTypeVm.TypeValue;
            var staffer = new Staffer(this);
            // After a successful save the list is reloaded from the server, so the Selected flags
            // reflect the saved choice.
            staffer.OnSuccess += (control, o) =>
            {
                Refresh();
            };
            staffer.DoExecute += (o, d) =>
            {
                var service = ServiceFactory.GetSerivce<ISettingsServicie>();
                var baseDto = service.saveAccountType(typeValue);
                if (baseDto.Flag)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        SyteriaAlertHost.Show(new HintBox("保存成功"));
                    });
                }
                d.FromBaseDto(baseDto);
            };
            staffer.Start();
        }
    }
}
