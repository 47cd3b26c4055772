/*
 * Shows a hint text in the alert host and hides itself when the close button is clicked or 2.2
 * seconds after it first loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Syteria.Skin.Windows.Controls;
using System.Threading;

namespace Syteria.Pages.Common
{
    /// <summary>
    /// Interaction logic for HintBox.xaml
    /// </summary>
    public partial class HintBox : UserControl
    {
        private Timer timer;
        public HintBox(string hint)
        {
            InitializeComponent();
            this.TxtbHint.Text = hint;
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            SyteriaAlertHost.Hiden(this);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if(timer == null)
            {
                // Created only once, so a repeated Loaded event does not start a second countdown.
                timer = new Timer(HidenTimeCallBack, null, 2200, 2200);
            }
        }

        private void HidenTimeCallBack(object state)
        {
            // Stops further callbacks before hiding; the callback runs on a thread-pool thread, so
            // the hide is sent to the UI thread.
            timer.Change(-1, -1);

            this.Dispatcher.Invoke(new Action(() =>
            {
                SyteriaAlertHost.Hiden(this);
            }));
            timer.Dispose();
        }
    }
}
