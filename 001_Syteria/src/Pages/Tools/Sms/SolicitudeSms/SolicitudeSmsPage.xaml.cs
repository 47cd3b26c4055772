/*
 * Loads and saves the trade SMS settings: an on/off switch, the message text and a send delay in
 * seconds. Each time the page is shown, Refresh runs the service read inside a Staffer task and
 * copies a successful result into the SolicitudeSmsVM data context. Saving reads the view model,
 * checks the text, then runs the service write in another Staffer task and refreshes when it
 * succeeds.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Tools.Sms.SolicitudeSms
{
    /// <summary>
    /// SolicitudeSmsPage.xaml 的交互逻辑
    /// </summary>
    public partial class SolicitudeSmsPage : UserControl, IPage
    {
        /// <summary>
        /// Pairs each combo label with its delay in seconds; a repeated label would throw when
        /// added in the constructor.
        /// </summary>
        private Dictionary<string, double> timeDictionary = new Dictionary<string, double>();
        public SolicitudeSmsPage()
        {
            InitializeComponent();

            timeDictionary.Add("0秒", 0);
            timeDictionary.Add("5秒", 5);
            timeDictionary.Add("10秒",10);
            timeDictionary.Add("15秒", 15);
            timeDictionary.Add("30秒", 30);


            CboTradeSendTime.ItemsSource = timeDictionary;
        }

        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
            
        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
         
        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // Reloads every time the page is shown, so edits left unsaved earlier are replaced by
            // the stored settings.
            Refresh();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
         
        }


        public void Refresh()
        {
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                //异步任务
                ISmsService smsSerivce = ServiceFactory.GetSerivce<ISmsService>();
                SmsTradeConfigDto dto = smsSerivce.GetTradeSmsConfig();
                // The view model is updated only when Flag is set, but the result is still handed
                // to d either way.
                if (dto.Flag)
                {
                    // The task body is not on the UI thread, so changes to the bound view model go
                    // through the Dispatcher.
                    this.Dispatcher.Invoke(()=> {
                        SolicitudeSmsVM vm = this.DataContext as SolicitudeSmsVM;
                        vm.SwitchState = dto.SwitchState;
                        vm.SendContent = dto.SmsContent;
                        vm.TradeSendTime = dto.SendTradeTime;
                    });
                   
                }
                d.FromBaseDto(dto);
            };
            staffer.Start();
        }

        private void BtnSaveSms_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as SolicitudeSmsVM;
            // These are read on the UI thread before the task starts, so the task never touches
            // the view model.
            bool switchState = vm.SwitchState;
            double tradeTime = vm.TradeSendTime;
            string smsContent = vm.SendContent;

            // Text is required only when the switch is on; turning it off with empty text still
            // saves.
            if (switchState)
            {
                if (string.IsNullOrWhiteSpace(smsContent))
                {
                    SyteriaDialogHost.Show(null, new AlertBox("短信内容不能为空"));
                    return;
                }
            }
            

            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (src, args) => {
                // Reloads after a successful save so the page shows the stored values.
                Refresh();
            };
            staffer.DoExecute += (o, d) =>
            {
                //异步任务
                ISmsService smsSerivce = ServiceFactory.GetSerivce<ISmsService>();
                var dto = smsSerivce.SaveTradeSmsConfig(switchState,tradeTime,smsContent);
                d.FromBaseDto(dto);
            };
            staffer.Start();
            
        }

        private void TxtbSmsContent_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            SolicitudeSmsVM vm = this.DataContext as SolicitudeSmsVM;
            // Keeps the character counter in step with each edit; for example, typing "abc" sets
            // it to 3.
            vm.SendContentLen = TxtbSmsContent.Text.Length;
        }
    }
}
