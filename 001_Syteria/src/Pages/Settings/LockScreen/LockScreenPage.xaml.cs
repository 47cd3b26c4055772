/*
 * Loads the idle lock time from the common service into one of four radio buttons, and sends the
 * chosen value to the settings service on save. Refresh runs each time the page is navigated to
 * and again after a successful save. The save reads only the lockTime field, never the controls.
 * The Checked handlers and the text box's TextChanged handler keep that field current, and Refresh
 * sets it indirectly by checking a radio and writing the text. Back-end calls run inside Staffer
 * DoExecute handlers, and control updates go through Dispatcher.Invoke.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;

namespace Syteria.Pages.Settings.LockScreen
{
    /// <summary>
    /// LockScreenPage.xaml 的交互逻辑
    /// </summary>
    public partial class LockScreenPage : UserControl,IPage
    {
        /// <summary>
        /// Minutes sent on save: -1 from the none radio, 5, 30, or the parsed custom text, where
        /// blank text gives 0.
        /// </summary>
        private long lockTime;
        public LockScreenPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The navigation members are empty; only OnNavigatedTo acts, reloading the setting each
        /// time the page is shown.
        /// </summary>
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

        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh()
        {
            // Resets the box first, so a preset value from the service leaves 0 in it rather than
            // an earlier custom number.
            TxtbLockTime.Text = "0";
            var staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
                                      {
                                          var service = ServiceFactory.GetSerivce<ICommonService>();
                                          var dto = service.GetCurrentLockScreenTime();
                                          var time = dto.DataValue;
                                          Dispatcher.Invoke(new Action(() =>
                                                                           {
                                                                               // Any value other than -1, 5 or 30 is shown as
                                                                               // custom. For 15, checking RBCustomLock fires its
                                                                               // Checked handler, which reads the "0" set above and
                                                                               // stores 0. Setting Text to "15" then fires
                                                                               // TextChanged, and because custom is now checked,
                                                                               // lockTime becomes 15.
                                                                               if (time == -1)
                                                                               {
                                                                                   RBNoneLock.IsChecked = true;
                                                                               }
                                                                               else if(time==5)
                                                                               {
                                                                                   RBFiveLock.IsChecked = true;
                                                                               }
                                                                               else if (time == 30)
                                                                               {
                                                                                   RBThirtyLock.IsChecked = true;
                                                                               }
                                                                               else
                                                                               {
                                                                                   RBCustomLock.IsChecked = true;
                                                                                   TxtbLockTime.Text = Convert.ToString(time);
                                                                               }
                                                                           }));
                                          d.FromBaseDto(dto);
                                      };
            staffer.Start();
         }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            var staffer = new Staffer(this);
            // After a successful save the page reloads the stored value, so the selection shows
            // what the back end now holds.
            staffer.OnSuccess += (control, o) =>
                                     {
                                         Refresh();
                                     };
            staffer.DoExecute += (o, d) =>
                                      {
                                          var service = ServiceFactory.GetSerivce<ISettingsServicie>();
                                          var dto = service.SaveLockScreenTime(lockTime);
                                          // The confirmation appears only when the returned Flag
                                          // is true, and the hint box is shown through
                                          // Dispatcher.Invoke so it runs on the control's UI
                                          // thread.
                                          if(dto.Flag)
                                          {
                                              Dispatcher.Invoke(new Action(() =>
                                                                               {
                                                                                   SyteriaAlertHost.Show(new HintBox("保存成功"));
                                                                               }));
                                          }
                                          d.FromBaseDto(dto);
                                      };
            staffer.Start();
        }

        private void RBNoneLock_OnChecked(object sender, RoutedEventArgs e)
        {
            lockTime = -1;
        }

        private void RBFiveLock_OnChecked(object sender, RoutedEventArgs e)
        {
            lockTime = 5;
        }

        private void RBThirtyLock_OnChecked(object sender, RoutedEventArgs e)
        {
            lockTime = 30;
        }

        private void RBCustomLock_OnChecked(object sender, RoutedEventArgs e)
        {
              // Checking custom picks up whatever number is already in the box, and blank or
              // whitespace text counts as 0.
              var text = TxtbLockTime.Text;
              int parsed;
              if (string.IsNullOrWhiteSpace(text))
                  lockTime = 0;
              else if (int.TryParse(text, out parsed))
                  lockTime = parsed;
        }

        private void TxtbPageCount_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // IsChecked is a nullable bool, so both HasValue and Value are tested. Edits made
            // while another radio is checked leave lockTime alone; the number is taken up only
            // when custom is later checked.
            if (RBCustomLock.IsChecked.HasValue && RBCustomLock.IsChecked.Value)
            {
                var text = TxtbLockTime.Text;
                int parsed;
                if (string.IsNullOrWhiteSpace(text))
                    lockTime = 0;
                else if (int.TryParse(text, out parsed))
                    lockTime = parsed;
            }
        }
    }
}
