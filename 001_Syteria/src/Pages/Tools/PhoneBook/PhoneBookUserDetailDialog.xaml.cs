/*
 * Shows a dialog for adding or editing a phone book contact. The parameterless constructor selects
 * add mode. The constructor taking a PhoneBookUserVM selects edit mode and keeps that object. The
 * caller then calls LoadGroups, which fills the group list on the PhoneBookUserDetailVM in
 * DataContext. In edit mode it also copies the existing contact's fields; in add mode it presets
 * the chosen group. Save validates GridForm, copies the fields into locals, and runs the create or
 * modify call in a Staffer. On success it closes the dialog and raises OkClick.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


namespace Syteria.Pages.Tools.PhoneBook
{
    /// <summary>
    /// 用户详细界面
    /// </summary>
    public partial class PhoneBookUserDetailDialog : UserControl
    {
        private PhoneBookUserVM phoneBookUserVm;
        /// <summary>
        /// 窗口操作模式，0为添加，1为修改
        /// </summary>
        public int ActionMode { get; set; } = 0;
        public event Action<PhoneBookUserDetailDialog> OkClick;
        public event Action<PhoneBookUserDetailDialog> CancelClick;
        /// <summary>
        /// 构造函数
        /// </summary>
        public PhoneBookUserDetailDialog()
        {
            this.ActionMode = 0;
            InitializeComponent();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="phoneBookUserVm">用户视图模型</param>
        public PhoneBookUserDetailDialog(PhoneBookUserVM phoneBookUserVm)
        {
            this.ActionMode = 1;
            // Only LoadGroups reads this object; its fields are copied into the dialog's model
            // rather than bound directly.
            this.phoneBookUserVm = phoneBookUserVm;
            InitializeComponent();
        }
        //加载用户组集合
        public void LoadGroups(List<PhoneBookGroupVM> phoneBookGroupVms,long selectGroupId=-1)
        {
            var model = this.DataContext as PhoneBookUserDetailVM;
            // Clearing first means repeated calls replace the list instead of appending
            // duplicates.
            model.GroupVmList.Clear();
            phoneBookGroupVms.ForEach((vm) =>
            {
                model.GroupVmList.Add(vm);
            });

            // Groups are added before GroupId is set, so the id is assigned once the list already
            // holds the group.
            if (this.phoneBookUserVm != null)
            {
                model.GroupId = this.phoneBookUserVm.GroupId;
                model.Id = this.phoneBookUserVm.Id;
                model.Phone = this.phoneBookUserVm.Phone;
                model.Username = this.phoneBookUserVm.Username;
            }
            else
            {
                // When the caller passes no group, GroupId becomes -1.
                model.GroupId = selectGroupId;
            }
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
           // Mode 0 creates a contact; any other value modifies.
           if(this.ActionMode==0)
            {
                this.CreatePhoneBookUser();

            }else
            {
                this.ModifyPhoneBookUser();
            }
        }
        //修改通讯录用户
        private void ModifyPhoneBookUser()
        {
            // Pushes pending form values into the model and collects validation errors; any error
            // stops the save without a service call.
            var errors = this.GridForm.UpdateBindingSources();
            if (errors != null && errors.Count > 0)
            {
                return;
            }
            
            var model = this.DataContext as PhoneBookUserDetailVM;
            var id = model.Id;
            var phone = model.Phone;
            var username = model.Username;
            // These locals are what the Staffer lambda sends, not the model's later state.
            var groupId = model.GroupId;

            //异步通讯客户端
            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (control, dto) =>
            {
                // The dialog closes first, then OkClick notifies subscribers.
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (this.OkClick != null)
                {
                    this.OkClick(this);

                }
            };
            staffer.DoExecute += (o, d) =>
            {
                IPhoneBookService phoneBookService = ServiceFactory.GetSerivce<IPhoneBookService>();
                // The service takes username before phone, the reverse of the order read above.
                BaseDto dto = phoneBookService.ModifyPhoneBookUser(id, username, phone, groupId);
                d.FromBaseDto(dto);
            };
            staffer.Start();


        }
        //创建通讯录用户
        private void CreatePhoneBookUser()
        {
            // Same validation gate as ModifyPhoneBookUser.
            var errors = this.GridForm.UpdateBindingSources();
            if (errors != null && errors.Count > 0)
            {
                return;
            }

            var model = this.DataContext as PhoneBookUserDetailVM;
            var phone = model.Phone;
            var username = model.Username;
            var groupId = model.GroupId;

            //异步通讯客户端
            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (control, dto) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (this.OkClick != null)
                {
                    this.OkClick(this);
                    
                }
            };
            staffer.DoExecute += (o, d) =>
            {
                IPhoneBookService phoneBookService = ServiceFactory.GetSerivce<IPhoneBookService>();
                // No id is sent; only name, phone and group.
                BaseDto dto = phoneBookService.CreatePhoneBookUser(username, phone, groupId);
                d.FromBaseDto(dto);
            };
            staffer.Start();

        }
        //关闭对话框
        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button is the command target.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }
    }
}
