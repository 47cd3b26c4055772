/*
 * Code-behind whose single handler moves the login frame from this scan-code view to the password
 * page.
 */
using Syteria.Infrastructure;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Login
{
    /// <summary>
    /// ScanCodeLoginPage.xaml 的交互逻辑
    /// </summary>
    public partial class ScanCodeLoginPage : UserControl
    {
        public ScanCodeLoginPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wired to the only button in this control's XAML.
        /// </summary>
        private void BtnPasswrodLogin_Click(object sender, RoutedEventArgs e)
        {
            // Frame and page are named by string, so renaming either breaks this without a compile
            // error.
            PagesHelper.RedirectToPage("LoginFrame", @"/Pages/Login/PasswordLoginPage.xaml", this);
        }
    }
}
