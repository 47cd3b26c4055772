/*
 * 备忘录列表(IMemoService.GetAll)：新建与编辑在 MemoDetailDialog 中进行，保存后刷新列表；删除前先确认。
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Tools.Memo
{
    /// <summary>
    /// 备忘录
    /// </summary>
    public partial class MemoHandlerDialog : UserControl
    {
        public MemoHandlerDialog()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The list reloads each time the dialog is loaded.
            Refresh();
        }

        public void Refresh()
        {
            // The view model is read here; only the changes to its collection go through
            // Dispatcher.Invoke.
            MemoHandlerVM memoHandlerVm = this.DataContext as MemoHandlerVM;
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                IMemoService memoService = ServiceFactory.GetSerivce<IMemoService>();
                RemoteCollection<MemoDto> memoDtoList = memoService.GetAll(null, 0);
                if (memoDtoList.Flag)
                {
                    // The bound collection is cleared and refilled on the UI thread; when Flag is
                    // false the current list stays as it is.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        memoHandlerVm.MemoInfoVmList.Clear();
                        foreach (MemoDto memoDto in memoDtoList)
                        {
                            memoHandlerVm.MemoInfoVmList.Add(new MemoInfoVM()
                            {
                                Id = memoDto.Id,
                                Content = memoDto.Content,
                                AlertDate = memoDto.AlertDate,
                                AlertTime = memoDto.AlertTime,
                                IsAlert = memoDto.IsAlert,
                                AddTime = memoDto.AddTime
                            });
                        }
                    }));
                }
                // Staffer receives the result in every case, whether the call succeeded or not.
                d.FromBaseDto(memoDtoList);
            };
            staffer.Start();
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void BtnCreate_Click(object sender, RoutedEventArgs e)
        {
            MemoDetailDialog dialog = new MemoDetailDialog();
            // OK on the detail dialog reloads the whole list.
            dialog.OkClick += o => Refresh();
            SyteriaDialogHost.Show(null, dialog);
        }

        private void BtnModify_Click(object sender, RoutedEventArgs e)
        {
            // The row's MemoInfoVM, taken from the button's DataContext, supplies the Id of the
            // memo to edit.
            MemoInfoVM memoInfoVm = (sender as Button).DataContext as MemoInfoVM;
            MemoDetailDialog dialog = new MemoDetailDialog(memoInfoVm.Id);
            dialog.OkClick += o => Refresh();
            SyteriaDialogHost.Show(null, dialog);
        }

        private void BtnRemove_Click(object sender, RoutedEventArgs e)
        {
            MemoInfoVM memoInfoVm = (sender as Button).DataContext as MemoInfoVM;
            // Nothing is removed until the user confirms; cancelling the box leaves the memo
            // untouched.
            ConfirmBox box = new ConfirmBox("提示", "你确定要删除吗?");
            // The removal runs inside the OK handler, so each confirmation creates its own
            // Staffer.
            box.OkClick += (src, args) =>
            {
                Staffer staffer = new Staffer(this);
                // The list reloads only after the remove call succeeds.
                staffer.OnSuccess += (control, o) => Refresh();
                staffer.DoExecute += (o, d) =>
                {
                    // memoInfoVm was taken from the clicked row before the box opened, so the Id
                    // removed is the one that was clicked.
                    d.FromBaseDto(ServiceFactory.GetSerivce<IMemoService>().RemoveMemo(memoInfoVm.Id));
                };
                staffer.Start();
            };
            SyteriaDialogHost.Show(null, box);
        }
    }
}
