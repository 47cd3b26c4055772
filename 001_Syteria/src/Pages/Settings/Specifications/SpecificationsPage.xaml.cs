/*
 * Shows the two fixed specification groups, standard and 7 cm, and lets staff pick which one is
 * active. Refresh rebuilds both groups from the DataConstants dictionaries on every call. It then
 * asks the common service which group is current, stores that value locally under
 * data_value_current_spec_group and ticks the matching group. Saving sends the ticked group's
 * value to the settings service, writes the same local key on success and refreshes. The screen,
 * the server and the local copy then all hold the same value.
 */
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

namespace Syteria.Pages.Settings.Specifications
{
    /// <summary>
    /// SpecificationsPage.xaml 的交互逻辑
    /// </summary>
    public partial class SpecificationsPage : UserControl, IPage
    {
        public SpecificationsPage()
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
        /// The group lists are built synchronously on the calling thread; only the current-group
        /// lookup goes through the Staffer job.
        /// </summary>
        public void Refresh()
        {
            var vm = this.DataContext as SpecificationsVM;
            //加载规格组列表
            vm.SpecificationGroupVmList.Clear();
            //标准版
            var defaultSpecGroupVm = new SpecificationGroupVM();
            // Id and GroupValue carry the same number, 10000 for standard and 20000 for 7 cm.
            // GroupValue is the string sent to the server and compared with its reply.
            defaultSpecGroupVm.Id = 10000;
            defaultSpecGroupVm.GroupName = "标准版";
            defaultSpecGroupVm.GroupValue = "10000";
            foreach (var key in DataConstants.DefaultNetGarlicSpecDictionary.Keys)
            {
                SpecificationVM specificationVm = new SpecificationVM();
                // Each dictionary key becomes the displayed name and its value the specification
                // id. Rows follow the dictionary's key order.
                specificationVm.SpecificationId = DataConstants.DefaultNetGarlicSpecDictionary[key];
                specificationVm.SpecificationName = key;
                defaultSpecGroupVm.SpecificationList.Add(specificationVm);
            }
            vm.SpecificationGroupVmList.Add(defaultSpecGroupVm);

            //7公分版
            var sevenSpecGroupVm = new SpecificationGroupVM();
            sevenSpecGroupVm.Id = 20000;
            sevenSpecGroupVm.GroupName = "7公分版";
            sevenSpecGroupVm.GroupValue = "20000";
            foreach (var key in DataConstants.SevenNetGarlicSpecDictionary.Keys)
            {
                SpecificationVM specificationVm = new SpecificationVM();
                specificationVm.SpecificationId = DataConstants.SevenNetGarlicSpecDictionary[key];
                specificationVm.SpecificationName = key;
                sevenSpecGroupVm.SpecificationList.Add(specificationVm);
            }
            vm.SpecificationGroupVmList.Add(sevenSpecGroupVm);

            var staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                var service = ServiceFactory.GetSerivce<ICommonService>();
                var specificationGroupValue = service.GetCurrentSpecGroup();
                // When Flag is false nothing is stored or ticked, so both groups stay unchosen and
                // a save attempt hits the select-a-group alert.
                if (specificationGroupValue.Flag)
                {
                    //存放当前选中的规格组value
                    var dataDictionaryService = ServiceFactory.GetSerivce<IDataDictionaryService>();
                    var groupValueId = specificationGroupValue.DataValue;
                    dataDictionaryService.AddDataDictionary("data_value_current_spec_group", groupValueId);
                    // Both groups are new objects from this call, so at most one is ticked here.
                    // The captured locals are the same instances added to the list above.
                    this.Dispatcher.Invoke(() =>
                    {
                        //根据返回的value 决定默认选中项
                        if (groupValueId == "20000")
                        {
                            sevenSpecGroupVm.Choosed = true;
                        }
                        else
                        {
                            defaultSpecGroupVm.Choosed = true;
                        }
                    });
                }
                d.FromBaseDto(specificationGroupValue);
            };
            staffer.Start();
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as SpecificationsVM;
            // If more than one group is ticked, the first in list order wins, and standard comes
            // before 7 cm.
            var currentSpecGroupVm = vm.SpecificationGroupVmList.FirstOrDefault((groupVm) => groupVm.Choosed == true);
            if (currentSpecGroupVm == null)
            {
                var box = new AlertBox("请选中一个规格组");
                SyteriaDialogHost.Show(null, box);
                return;
            }
            // Read before the job starts, so the job sends this value even if the selection
            // changes meanwhile.
            var groupValue = currentSpecGroupVm.GroupValue;
            var staffer = new Staffer(this);
            staffer.OnSuccess += (control, o) =>
            {
                Refresh();
            };
            staffer.DoExecute += (o, d) =>
            {
                var service = ServiceFactory.GetSerivce<ISettingsServicie>();
                var baseDto = service.changeChoosedSpecGroup(groupValue);
                if (baseDto.Flag)
                {
                    //存放当前选中的规格组value
                    var dataDictionaryService = ServiceFactory.GetSerivce<IDataDictionaryService>();
                    // The value is stored locally only after the server accepts the change, which
                    // keeps the local copy in step with the server.
                    dataDictionaryService.AddDataDictionary("data_value_current_spec_group", groupValue);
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
