/*
 * Handles the confirm button of the sign-in-expired prompt: it closes the prompt dialog, shows a
 * new login window as the application's main window, then closes the window that hosted the
 * prompt.
 */
using Syteria.Skin.Windows.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Common
{
    public partial class AlertReLoginBox : UserControl
    {
        public AlertReLoginBox()
        {
            InitializeComponent();
        }
        public event RoutedEventHandler OkClick;


        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The hosting window is looked up before the dialog closes. It is null when the prompt
            // is not inside a MainWindow, and then only the login window opens.
            MainWindow mainWindow = Window.GetWindow(this) as MainWindow;
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            LoginWindow loginWindow = new LoginWindow();
            // The login window becomes the main window before the old one closes, which keeps the
            // application running when shutdown follows the main window.
            Application.Current.MainWindow = loginWindow;
            loginWindow.Show();
            if (mainWindow != null)
            {
                mainWindow.IsDirectClosed = true;
                mainWindow.Close();
            }
        }
    }
}
