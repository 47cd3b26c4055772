/*
 * A dialog that creates or edits one storage customer. The parameterless constructor sets
 * ActionMode 0, meaning create. The id constructor sets ActionMode 1, meaning modify, and stores
 * the id; on Loaded, modify mode fetches that customer and copies its name, phone and description
 * into the ManagerStoragerDetailVM. Save chooses create or modify by ActionMode. Both paths
 * validate the form bindings and the phone, call the service, and on success close the dialog and
 * raise OkClick. Cancel closes the dialog and raises CancelClick, while the close button only
 * closes it.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Biz.Utils;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Syteria.Pages.Manage.Storager
{
    /// <summary>
    /// ManagerStorgerDetailDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ManagerStoragerDetailDialog : UserControl
    {
        private Boolean controlInitalized = false;

        /// <summary>
        /// 客户ID
        /// </summary>
        private Int64 customerId = 0;

        /// <summary>
        /// 操作模式，0-新建，1-修改，2-查看
        /// </summary>
        public int ActionMode { get; set; } = 0;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ManagerStoragerDetailDialog()
        {
            //操作模式，0-新建，1-修改，2-查看
            this.ActionMode = 0;
            this.InitializeComponent();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="customerId">客户ID</param>
        public ManagerStoragerDetailDialog(long customerId)
        {
            // Stored for UserControl_Loaded, which does the remote fetch once the dialog is shown.
            this.customerId = customerId;
            //操作模式，0-新建，1-修改，2-查看
            this.ActionMode = 1;
            this.InitializeComponent();
        }

        /// <summary>
        /// 页面加载函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only modify mode fetches existing data; create mode starts with whatever the view
            // model already holds.
            if (this.ActionMode == 1)
            {
                this.LoadFarmer(this.customerId);
            }
            if(!this.controlInitalized)
                this.controlInitalized = true;
        }

        /// <summary>
        /// 加载存储客户信息
        /// </summary>
        /// <param name="customerId">客户ID</param>
        private void LoadFarmer(long customerId)
        {
            // The fetch runs through the report callback; field updates are marshalled to the UI
            // thread below.
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += delegate (Object o, Staffer.StafferReport d)
            {
                IStorageCustomerService serviceClient = ServiceFactory.GetSerivce<IStorageCustomerService>();
                StorageCustomerDto storageCustomerDto = serviceClient.GetStorageCustomer(customerId);
                // If Flag is false the view model is left untouched and the result still goes to
                // d.FromBaseDto, which receives the failure.
                if (storageCustomerDto.Flag)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // Assumes DataContext is a ManagerStoragerDetailVM; the id is copied too
                        // so ModifyStorageCustomer sends it back.
                        ManagerStoragerDetailVM vm = this.DataContext as ManagerStoragerDetailVM;
                        vm.Id = storageCustomerDto.Id;                       
                        vm.CustomName = storageCustomerDto.CustomName;
                        vm.CustomPhone = storageCustomerDto.CustomPhone;
                        vm.Description = storageCustomerDto.Description;
                    }));
                }
                d.FromBaseDto(storageCustomerDto);
            };
            staffer.Start();
        }

        /// <summary>
        /// 单击关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            //关闭对话框
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        /// <summary>
        /// 单击保存按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Any mode other than 0 saves as a modification.
            if (this.ActionMode == 0)
            {
                this.CreateStorageCustomer();
            }
            else
            {
                this.ModifyStorageCustomer();
            }
        }

        /// <summary>
        /// 修改存储客户
        /// </summary>
        private void ModifyStorageCustomer()
        {
            //校验必填数据项
            List<ValidationError> validationErrors = GridForm.UpdateBindingSources();
            // Any binding validation error aborts the save before a service call is made.
            if (validationErrors.Count > 0)
            {
                return;
            }

            //获取界面控件
            ManagerStoragerDetailVM vm = this.DataContext as ManagerStoragerDetailVM;
            IStorageCustomerService serviceClient = ServiceFactory.GetSerivce<IStorageCustomerService>();
            // Values are read into locals before the call, so the callback sends what the form
            // held when Save was clicked.
            long id = vm.Id;
            string customName = vm.CustomName;
            string customPhone = vm.CustomPhone;
            string description = vm.Description;
            //对手机号进行合法性校验
            if (!string.IsNullOrWhiteSpace(customPhone) && !CheckUtils.CheckPhone(customPhone))
            {
                SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                return;
            }

            Staffer staffer = new Staffer(this);
            // On success the dialog is closed first and then OkClick is raised, which the list
            // page uses to reload.
            staffer.OnSuccess += delegate (Object control, StafferEventArgs dto)
            {
                //关闭当前页面
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                //激发确认事件
                this.OkClick?.Invoke(this);
            };
            staffer.DoExecute += delegate (Object o, Staffer.StafferReport d)
            {
                //调用远程服务，修改存储客户
                BaseDto baseDto = serviceClient.ModifyStorageCustomer(id, customName, customPhone, description);
                // The service result decides whether OnSuccess runs.
                d.FromBaseDto(baseDto);
            };
            staffer.Start();
        }

        /// <summary>
        /// 创建存储客户
        /// </summary>
        private void CreateStorageCustomer()
        {
            //校验必填数据项
            List<ValidationError> validationErrors = GridForm.UpdateBindingSources();
            // Same validation gate as modify: any error stops the create.
            if (validationErrors.Count > 0)
            {
                return;
            }

            //获取界面控件
            ManagerStoragerDetailVM vm = this.DataContext as ManagerStoragerDetailVM;
            string customName = vm.CustomName;
            string customPhone = vm.CustomPhone;
            string description = vm.Description;
            //对手机号进行合法性校验
            if (!string.IsNullOrWhiteSpace(customPhone) && !CheckUtils.CheckPhone(customPhone))
            {
                SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                return;
            }

            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += delegate (Object control, StafferEventArgs dto)
            {
                //关闭当前页面
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                //激发确认事件
                this.OkClick?.Invoke(this);
            };
            staffer.DoExecute += delegate (Object o, Staffer.StafferReport d)
            {
                // No id is sent; only name, phone and description go to the create call.
                IStorageCustomerService serviceClient = ServiceFactory.GetSerivce<IStorageCustomerService>();
                //调用远程服务，创建存储客户
                BaseDto baseDto = serviceClient.CreateStorageCustomer(customName, customPhone, description);
                d.FromBaseDto(baseDto);
            };
            staffer.Start();
        }

        /// <summary>
        /// 单击取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            //关闭对话框
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            //激发取消事件
            this.CancelClick?.Invoke(this);
        }

        /// <summary>
        /// 点击确定按钮事件
        /// </summary>
        public event Action<ManagerStoragerDetailDialog> OkClick;

        /// <summary>
        /// 点击取消按钮事件
        /// </summary>
        public event Action<ManagerStoragerDetailDialog> CancelClick;
    }
}
