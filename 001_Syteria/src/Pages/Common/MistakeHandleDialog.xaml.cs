/*
 * Shows an error message with a retry and a confirm button, raising OnRefresh or OnConfrim and
 * then hiding the dialog host. A one-second DispatcherTimer counts up on the retry button's
 * caption and fires the retry on its own once the count reaches 30. Each of the three paths stops
 * the timer before raising its event.
 */
using Syteria.Skin.Windows.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Syteria.Pages.Common
{
    /// <summary>
    /// Interaction logic for MistakeHandleDialog.xaml
    /// </summary>
    public partial class MistakeHandleDialog : UserControl
    {
        public event Action OnRefresh;
        public event Action OnConfrim;

        //计时器
        private DispatcherTimer timer;
        //计时器计数
        private volatile int timerLimit = 0;

        public MistakeHandleDialog()
        {
            InitializeComponent();
        }

        public MistakeHandleDialog(string mistake)
        {
            InitializeComponent();
            this.TxbMistake.Text = mistake;
        }

        public MistakeHandleDialog(string title,string mistake)
        {
            InitializeComponent();
            this.TxtbMistakeTitle.Text = title;
            this.TxbMistake.Text = mistake;
        }

        /// <summary>
        /// A new timer is made on each Loaded event, and its Tick runs on the UI thread.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(1000);
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {

            // The check runs before the increment: ticks 1 to 30 show counts 1 to 30, and tick 31,
            // about 31 seconds after load, finds 30, retries and hides.
            if (timerLimit == 30)
            {
                timer.Stop();
                OnRefresh?.Invoke();
                SyteriaDialogHost.Hiden();
            }
            timerLimit++;
            this.BtnRefresh.Content = string.Format("重新请求({0})", timerLimit);
        }

        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            timer.Stop();
            OnRefresh?.Invoke();
            SyteriaDialogHost.Hiden();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            timer.Stop();
            OnConfrim?.Invoke();
            SyteriaDialogHost.Hiden();
        }
    }
}
