using System.Windows;
using System.Windows.Controls;
using Syteria.Skin.Windows.Controls;

namespace Syteria.Pages.Common
{
    /// <summary>
    /// 功能尚未开放的提示
    /// </summary>
    public partial class ToDoBox : UserControl
    {
        public ToDoBox()
        {
            InitializeComponent();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }
    }
}
