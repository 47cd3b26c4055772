using System.Windows;
using System.Windows.Controls;
using Syteria.Pages.Common;
using Syteria.Pages.Tools.Calculator;
using Syteria.Pages.Tools.Memo;
using Syteria.Pages.Tools.BusinessCard;
using Syteria.Pages.Tools.PhoneBook;
using Syteria.Pages.Tools.Sms;
using Syteria.Infrastructure;
using Syteria.Skin.Windows.Controls;

namespace Syteria.Pages.Tools
{
    /// <summary>
    /// 应用工具箱
    /// </summary>
    public partial class ToolsGuidePage : UserControl
    {
        public ToolsGuidePage()
        {
            InitializeComponent();
        }

        private void BtnContacts_Click(object sender, RoutedEventArgs e)
        {
            PhoneBookDialog dialog = new PhoneBookDialog();
            SyteriaDialogHost.Show(null, dialog);
        }

        private void BtnSms_Click(object sender, RoutedEventArgs e)
        {
            SmsHandlerDialog dialog = new SmsHandlerDialog();
            SyteriaDialogHost.Show(null, dialog);
        }

        private void BtnAttendance_Click(object sender, RoutedEventArgs e)
        {
            PagesHelper.RedirectToPage("PageContentFrame", "/Pages/Tools/Attendance/AttendanceManagerPage.xaml", this);
        }

        private void BtnBill_Click(object sender, RoutedEventArgs e)
        {
            // Bill is the only tool that navigates rather than opening a dialog: PagesHelper is
            // given the frame by its name "PageContentFrame", and this page as the starting
            // element.
            PagesHelper.RedirectToPage("PageContentFrame", "/Pages/Tools/Bill/BillManagerPage.xaml",this);
        }

        private void BtnBusinessCard_Click(object sender, RoutedEventArgs e)
        {
            BizCardDialog dialog = new BizCardDialog();
            SyteriaDialogHost.Show(null, dialog);
        }

        private void BtnBoardcast_Click(object sender, RoutedEventArgs e)
        {
            PagesHelper.RedirectToPage("PageContentFrame", "/Pages/Tools/Boardcast/Hall/BoardcastHallPage.xaml", this);
        }

        private void BtnMemo_Click(object sender, RoutedEventArgs e)
        {
            MemoHandlerDialog dialog = new MemoHandlerDialog();
            SyteriaDialogHost.Show(null, dialog);
        }

        private void BtnCalc_Click(object sender, RoutedEventArgs e)
        {
            CalculatorHandleDialog dialog = new CalculatorHandleDialog();
            SyteriaDialogHost.Show(null, dialog);
        }
    }
}
