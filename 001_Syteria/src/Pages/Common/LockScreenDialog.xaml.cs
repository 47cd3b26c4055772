/*
 * Unlocks the screen by hashing the typed password with SHA-256 and sending the hash to the
 * purchaser service through a Staffer. A Staffer success closes this dialog, and a failure with
 * code 500400400 shows an alert. The forget button leaves the lock screen entirely: it opens the
 * login window on the password-recovery page and closes the window that hosts this dialog.
 */
using Syteria.Skin.Windows.Controls;
using Syteria.Cores;
using Syteria.Biz.Utils;
using Syteria.Framework.Factory;
using Syteria.Biz.Service;
using Syteria.ViewModel;

namespace Syteria.Pages.Common
{
    /// <summary>
    /// LockScreenDialog.xaml 的交互逻辑
    /// </summary>
    public partial class LockScreenDialog
    {
        public LockScreenDialog()
        {
            InitializeComponent();
        }

        private void BtnUnLock_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //密码加密  解锁
            LockScreenVM lockScreenVM = DataContext as LockScreenVM;
            // The hash is computed once here on the click, and the execute handler below captures
            // it, so only the hash reaches UnLockScreen.
            string md5Password = CommonUtils.GenerateSha256(lockScreenVM.Password);
            Staffer staffer = new Staffer(this);
            staffer.OnFailure += delegate (object src, StafferEventArgs arg)
            {
                // Only code 500400400 raises an alert; other failure codes show nothing from this
                // handler.
                if (arg.Code == 500400400)  SyteriaDialogHost.Show(null, new AlertBox(arg.Mistake));
            };

            staffer.OnSuccess += delegate (object src, StafferEventArgs arg)
            {
                // The clicked button is the command target, so the dialog host that contains this
                // button is the one closed.
                SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as System.Windows.Controls.Button);
            };

            staffer.DoExecute += delegate (object o, Staffer.StafferReport d)
            {
                IPurchaserService svc = ServiceFactory.GetSerivce<IPurchaserService>();
                Biz.Dto.Remote.BaseDto baseDto = svc.UnLockScreen(md5Password);
                // The code check runs before FromBaseDto, so Handled is already cleared for
                // 500400400 when the report is filled.
                if (baseDto.Code == 500400400) d.Handled = false;
                d.FromBaseDto(baseDto, "出错了");
            };

            // Start comes last so all three handlers are attached before it runs.
            staffer.Start();
        }

        private void BtnForget_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            LoginWindow loginWindow = new LoginWindow("/Pages/Login/FindPasswordPage.xaml");
            // The login window becomes the application's main window and is shown before the old
            // window closes.
            System.Windows.Application.Current.MainWindow = loginWindow;
            loginWindow.Show();
            MainWindow mainWindow = System.Windows.Window.GetWindow(this) as MainWindow;
            // Set before Close so the window's closing logic can read it.
            mainWindow.IsDirectClosed = true;
            mainWindow.Close();
        }

        private void UserControl_Load(object sender, System.Windows.RoutedEventArgs e)
        {
            // Focuses the password box when the dialog loads, so the user can type at once.
            PboxPassword.Focus();
        }
    }
}
