/*
 * Displays a message in a dialog with one OK button, which closes the enclosing dialog host and
 * then notifies subscribers through OkClick.
 */
using System.Windows;
using System.Windows.Controls;
using Syteria.Skin.Windows.Controls;

namespace Syteria.Pages.Common
{
    /// <summary>
    /// AlertBox.xaml 的交互逻辑
    /// </summary>
    public partial class AlertBox : UserControl
    {
        public event RoutedEventHandler OkClick;

        public AlertBox(string content)
        {
            InitializeComponent();
            TxtbAlertContent.Text = content;
        }

        public AlertBox(string title, string content)
        {
            InitializeComponent();
            TxtAlertTitle.Text = title;
            TxtbAlertContent.Text = content;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button is the command target, and the dialog is closed before OkClick
            // runs, so subscribers see it already closed.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            OkClick?.Invoke(this, e);
        }
    }
}
