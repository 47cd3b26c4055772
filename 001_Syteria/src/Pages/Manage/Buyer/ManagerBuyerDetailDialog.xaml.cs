/*
 * Creates a new buyer or edits an existing one, depending on ActionMode: the parameterless
 * constructor sets 0 (create) and the id constructor sets 1 (modify). In modify mode the Loaded
 * handler fetches the buyer through IBuyerService inside a Staffer job and copies its fields into
 * the ManagerBuyerDetailVM data context through the dispatcher. Save checks the form and the
 * phone, reads the edited values from that view model, and then runs CreateBuyer or ModifyBuyer in
 * another Staffer job. On success the dialog closes itself and raises OkClick so the opener can
 * react.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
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


namespace Syteria.Pages.Manage.Buyer
{
    /// <summary>
    /// ManagerBuyerDetailDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ManagerBuyerDetailDialog : System.Windows.Controls.UserControl
    {
        private Boolean controlInitalized = false;

        /// <summary>
        /// Set only by the id constructor, and read only when ActionMode is 1.
        /// </summary>
        private long buyerId;
        public event Action<ManagerBuyerDetailDialog> OkClick;
        public event Action<ManagerBuyerDetailDialog> CancelClick;
        /// <summary>
        /// 0 means create and 1 means modify. UserControl_Loaded loads data only for 1, while
        /// BtnSave_Click treats any value other than 0 as modify.
        /// </summary>
        public int ActionMode { get; set; } = 0;

        public ManagerBuyerDetailDialog()
        {
            this.ActionMode = 0;
            InitializeComponent();
        }

        public ManagerBuyerDetailDialog(long buyerId)
        {
            this.buyerId = buyerId;
            this.ActionMode = 1;
            InitializeComponent();
        }

        /// <summary>
        /// There is no guard here, so LoadBuyer runs on every Loaded event in modify mode and
        /// overwrites the view model each time.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.ActionMode == 1)
            {
                this.LoadBuyer(this.buyerId);
            }

            if (!this.controlInitalized)
                this.controlInitalized = true;
        }

        private void LoadBuyer(long buyerId)
        {
            // The service call runs inside the Staffer's DoExecute handler, and the result DTO is
            // handed to the report through FromBaseDto.
            Staffer staffer = new Staffer(this);

            staffer.DoExecute += (Object o, Staffer.StafferReport d) =>
            {
                IBuyerService buyerService = ServiceFactory.GetSerivce<IBuyerService>();
                BuyerDto buyerDto = buyerService.GetBuyer(buyerId);
                // View-model fields are overwritten only when the response Flag is set.
                // Dispatcher.Invoke runs the assignments on the UI thread that owns the data
                // context.
                if (buyerDto.Flag)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        ManagerBuyerDetailVM managerBuyerDetailVm = this.DataContext as ManagerBuyerDetailVM;
                        managerBuyerDetailVm.Id = buyerDto.Id;
                        managerBuyerDetailVm.BuyerName = buyerDto.Name;
                        managerBuyerDetailVm.Phone = buyerDto.PhoneNumber;
                        managerBuyerDetailVm.Description = buyerDto.Description;
                    }
                    );
                }

                // The DTO is reported whether or not Flag is set, so the Staffer also receives the
                // outcome of a failed lookup.
                d.FromBaseDto(buyerDto);
            };

            staffer.Start();
        }


        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            if (this.ActionMode == 0)
            {
                this.CreateBuyer();
            }
            else
            {
                this.ModifyBuyer();
            }
        }

        private void ModifyBuyer()
        {
            IBuyerService buyerService;
            long id;
            String buyerName;
            String phone;
            String description;

            // Any validation error from the form grid stops the save before the view model is
            // read.
            List<ValidationError> errors = GridForm.UpdateBindingSources();
            if (errors.Count > 0)
            {
                return;
            }

            // Values are copied into locals before the job starts, so the lambdas send exactly
            // what was in the form at the moment Save was clicked.
            ManagerBuyerDetailVM managerBuyerDetailVm = this.DataContext as ManagerBuyerDetailVM;
            buyerService = ServiceFactory.GetSerivce<IBuyerService>();
            id = managerBuyerDetailVm.Id;
            buyerName = managerBuyerDetailVm.BuyerName;
            phone = managerBuyerDetailVm.Phone;
            description = managerBuyerDetailVm.Description;

            // An empty or whitespace phone is accepted. A non-blank phone must pass
            // CheckUtils.CheckPhone; otherwise an alert is shown and nothing is sent.
            if (!String.IsNullOrWhiteSpace(phone) && !CheckUtils.CheckPhone(phone))
            {
                SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                return;
            }

            Staffer staffer = new Staffer(this);
            // On success the dialog closes itself first and then passes itself to the OkClick
            // subscribers.
            staffer.OnSuccess += (Object control, StafferEventArgs dto) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (OkClick != null)
                {
                    OkClick(this);
                }
            };

            staffer.DoExecute += (Object o, Staffer.StafferReport d) =>
            {
                // The service was resolved on the calling thread above and is captured here,
                // whereas CreateBuyer resolves its service inside the job.
                BaseDto baseDto = buyerService.ModifyBuyer(id,buyerName, phone, description);
                d.FromBaseDto(baseDto);
            };

            staffer.Start();
        }

        private void CreateBuyer()
        {
            String buyerName;
            String phone;
            String description;

            // Uses the same validation and phone rules as ModifyBuyer, but no id is read or sent.
            List<ValidationError> errors = GridForm.UpdateBindingSources();
            if (errors.Count > 0)
            {
                return;
            }

            ManagerBuyerDetailVM managerBuyerDetailVm = this.DataContext as ManagerBuyerDetailVM;
            buyerName = managerBuyerDetailVm.BuyerName;
            phone = managerBuyerDetailVm.Phone;
            description = managerBuyerDetailVm.Description;


            if (!String.IsNullOrWhiteSpace(phone) && !CheckUtils.CheckPhone(phone))
            {
                SyteriaDialogHost.Show(new AlertBox("您输入的手机号不存在或不合法！"));
                return;
            }

            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (Object control, StafferEventArgs dto) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (OkClick != null)
                {
                    OkClick(this);
                }
            };

            staffer.DoExecute += (Object o, Staffer.StafferReport d) =>
            {
                IBuyerService buyerService = ServiceFactory.GetSerivce<IBuyerService>();
                BaseDto baseDto = buyerService.CreateBuyer(buyerName, phone, description);
                d.FromBaseDto(baseDto);
            };

            staffer.Start();
        }

        /// <summary>
        /// Closes the dialog without raising OkClick or CancelClick, so the opener is not notified.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

    }


}
