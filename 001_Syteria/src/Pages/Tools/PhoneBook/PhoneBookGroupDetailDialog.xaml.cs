/*
 * A dialog for adding a phone book group or renaming an existing one. The constructor that is used
 * sets ActionMode, and in edit mode the Loaded handler copies the given id and name into the view
 * model. Save checks the form's bindings, then runs the service call through a Staffer; on success
 * it closes the dialog host and raises OkClick. The DataContext must be a PhoneBookGroupDetailVM
 * before loading or saving.
 */
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.ViewModel;
using Syteria.Skin.Windows.Controls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Tools.PhoneBook
{
    /// <summary>
    /// PhoneBookGroupDetailDialog.xaml 的交互逻辑
    /// </summary>
    public partial class PhoneBookGroupDetailDialog : UserControl
    {
        /// <summary>
        /// A value of 0 makes Save create a group and any other value makes it modify one, but
        /// Loaded only fills the form when the value is 1.
        /// </summary>
        public int ActionMode { get; set; } = 0;

        /// <summary>
        /// These hold the values given to the edit constructor and keep their defaults in create
        /// mode.
        /// </summary>
        private long groupId;
        private string groupName;

        /// <summary>
        /// OkClick is raised only after a successful save, once the dialog has been closed.
        /// </summary>
        public event System.Action<PhoneBookGroupDetailDialog> OkClick = null;
        public event System.Action<PhoneBookGroupDetailDialog> CancelClick = null;

        public PhoneBookGroupDetailDialog()
        {
            this.ActionMode = 0;
            InitializeComponent();
        }

        public PhoneBookGroupDetailDialog(long groupId, string groupName)
        {
            this.ActionMode = 1;
            this.groupId = groupId;
            this.groupName = groupName;
            InitializeComponent();
        }

        /// <summary>
        /// 保存记录，根据弹出时是添加还是修改决定保存的方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            if (this.ActionMode == 0)
            {
                CreatePhoneBookGroup();
            }
            else
            {
                ModifyPhoneBookGroup();
            }
        }

        private void ModifyPhoneBookGroup()
        {
            // Saving goes ahead only when the returned error list is null or empty; otherwise the
            // method returns and the dialog stays open.
            List<ValidationError> validationErrors = StackPanelForm.UpdateBindingSources();
            if (validationErrors != null && validationErrors.Count > 0)
            {    // 表单验证错误
                return;
            }

            PhoneBookGroupDetailVM vm = this.DataContext as PhoneBookGroupDetailVM;
            // The name and id are copied into locals before Start, so the DoExecute delegate works
            // with fixed values rather than reading the view model later.
            string groupName = vm.GroupName;
            long groupId = this.groupId;

            /// 以线程的方式执行
            var staffer = new Staffer(this);
            staffer.OnSuccess += delegate (object control, StafferEventArgs dto)
            {
                // The dialog is closed before OkClick is raised, so handlers run after the dialog
                // is gone.
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                /// 触发事件
                if (this.OkClick != null)
                {
                    this.OkClick(this);
                }
            };

            staffer.DoExecute += delegate (object o, Staffer.StafferReport d)
            {
                IPhoneBookService phoneBookService = ServiceFactory.GetSerivce<IPhoneBookService>();
                var res = phoneBookService.ModifyPhoneBookGroup(groupId, groupName);
                // Only an OnSuccess handler is attached, so this control does nothing further when
                // the save does not succeed.
                d.FromBaseDto(res);
            };

            staffer.Start();
        }

        private void CreatePhoneBookGroup()
        {
            List<ValidationError> validationErrors = StackPanelForm.UpdateBindingSources();
            if (validationErrors != null && validationErrors.Count > 0)
            {    // 表单验证错误
                return;
            }

            // In create mode only the name is sent; the service is given no id.
            PhoneBookGroupDetailVM vm = this.DataContext as PhoneBookGroupDetailVM;
            string groupName = vm.GroupName;

            /// 以线程的方式执行
            var staffer = new Staffer(this);
            staffer.OnSuccess += delegate (object control, StafferEventArgs dto)
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                /// 触发事件
                if (this.OkClick != null)
                {
                    this.OkClick(this);
                }
            };

            staffer.DoExecute += delegate (object o, Staffer.StafferReport d)
            {
                IPhoneBookService phoneBookService = ServiceFactory.GetSerivce<IPhoneBookService>();
                var res = phoneBookService.CreatePhoneBookGroup(groupName);
                d.FromBaseDto(res);
            };

            staffer.Start();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In create mode the view model is left as it is.
            if (this.ActionMode == 1)
            {
                LoadGroup(this.groupId, this.groupName);
            }
        }

        private void LoadGroup(long groupId, string groupName)
        {
            PhoneBookGroupDetailVM vm = this.DataContext as PhoneBookGroupDetailVM;
            vm.GroupId = groupId;
            vm.GroupName = groupName;
        }

        /// <summary>
        /// 对话框关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            // This closes the dialog with the button as the command target and raises neither
            // event.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }
    }
}
