/*
 * Backs a dialog that creates a receipt or edits an existing one, and prints the current values as
 * a slip. The constructor used sets ActionMode: the parameterless one creates, and the one taking
 * an id edits, loading that receipt into the ReceiptDetailVM DataContext once the control loads.
 * Saving pushes the form's bindings, stops on validation errors or a non-positive amount, then
 * runs the create or modify service call through a Staffer. On success the Staffer closes the host
 * dialog and raises OkClick; Cancel closes it and raises CancelClick. Printing reads the same view
 * model and writes it line by line to the locally configured printer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Syteria.Biz.Service;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows.Controls;
using Syteria.Extension;
using Syteria.Biz.Utils;
using Syteria.ViewModel;
using Syteria.Cores;
using Syteria.Pages.Common;
using Syteria.Framework.Stamp;

namespace Syteria.Pages.Tools.Bill.Receipt
{
    public partial class ReceiptDetailDialog : UserControl
    {
        /// <summary>
        /// Id of the receipt being edited; it is only set by the edit constructor and stays 0 in
        /// create mode.
        /// </summary>
        private long orderId;
        /// <summary>
        /// Stays false until the first Loaded event, so the change handlers below do not push
        /// bindings while the form is still being set up.
        /// </summary>
        private bool controlInitalized;

        /// <summary>
        /// 0 means create and 1 means edit; BtnSave_Click and UserControl_Load branch on it, and
        /// any other value is treated as edit by the save path.
        /// </summary>
        public int ActionMode { get; set; } = 0;
        public event Action<ReceiptDetailDialog> OkClick;
        public event Action<ReceiptDetailDialog> CancelClick;

        public ReceiptDetailDialog()
        {
            ActionMode = 0;

            InitializeComponent();
        }

        public ReceiptDetailDialog(long orderId)
        {
            ActionMode = 1;
            this.orderId = orderId;

            InitializeComponent();
        }



        /// <summary>
        /// The dialog is closed before CancelClick fires, so listeners see it already dismissed.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);

            if (CancelClick != null)
            {
                CancelClick(this);
            }
        }

        /// <summary>
        /// Routes Save to the create or update call according to the mode fixed at construction.
        /// </summary>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            if (ActionMode == 0)
            {
                CreateReceipt();
            }
            else
            {
                ModifyReceipt();
            }
        }

        /// <summary>
        /// Mirrors CreateReceipt but sends the stored orderId so the service updates that receipt
        /// instead of adding one.
        /// </summary>
        private void ModifyReceipt()
        {
            // Writes every bound editor back to the view model and collects the errors; any error
            // aborts silently and leaves the dialog open.
            List<ValidationError> validationErrors = GridForm.UpdateBindingSources();
            if (validationErrors.Count > 0)
            {
                return;
            }

            ReceiptDetailVM receiptDetailVM = this.DataContext as ReceiptDetailVM;

            // The fields are copied into locals so the DoExecute closure uses the values read
            // here, not later edits.
            var id = orderId;
            string payee = receiptDetailVM.Payee;
            var phone = receiptDetailVM.PayeePhoneNumber;
            var money = receiptDetailVM.ReceiptMoney;
            var receiptTime = CommonUtils.ConvertCommonDateTime(receiptDetailVM.ReceiptTime);
            var description = receiptDetailVM.Description;
            int receiptType = receiptDetailVM.ReceiptType;

            // Zero and negative amounts are rejected with an alert before any service call, and
            // the dialog stays open.
            if (money <= 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("收款金额必须大于0"));
                return;
            }

            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (control, dto) =>
            {
                // This control is the command target, so the host that contains it closes; OkClick
                // is raised afterwards.
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (OkClick != null)
                {
                    OkClick(this);
                }
            };
            staffer.DoExecute += (o, d) =>
            {
                IAccountReceiptService accountReceiptService = ServiceFactory.GetSerivce<IAccountReceiptService>();

                var ret = accountReceiptService.ModifyReceipt(id, payee, phone, receiptType, money, receiptTime, description);
                // The service result is copied into the Staffer's dto, which decides whether
                // OnSuccess runs.
                d.FromBaseDto(ret);
            };
            staffer.Start();
        }

        /// <summary>
        /// Same validation, snapshot and amount check as ModifyReceipt, but calls CreateReceipt
        /// without an id.
        /// </summary>
        private void CreateReceipt()
        {
            List<ValidationError> validationErrors = GridForm.UpdateBindingSources();
            if (validationErrors.Count > 0)
            {
                return;
            }

            ReceiptDetailVM receiptDetailVM = this.DataContext as ReceiptDetailVM;

            string payee = receiptDetailVM.Payee;
            var phone = receiptDetailVM.PayeePhoneNumber;
            var money = receiptDetailVM.ReceiptMoney;
            var receiptTime = CommonUtils.ConvertCommonDateTime(receiptDetailVM.ReceiptTime);
            var description = receiptDetailVM.Description;
            int receiptType = receiptDetailVM.ReceiptType;

            if (money <= 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("收款金额必须大于0"));
                return;
            }


            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (control, dto) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (OkClick != null)
                {
                    OkClick(this);
                }
            };
            staffer.DoExecute += (o, d) =>
            {
                IAccountReceiptService accountReceiptService = ServiceFactory.GetSerivce<IAccountReceiptService>();

                var ret = accountReceiptService.CreateReceipt(payee, phone, receiptType, money, receiptTime, description);
                d.FromBaseDto(ret);
            };
            staffer.Start();

        }

        /// <summary>
        /// In edit mode this starts the fetch first and then marks the control initialized, so
        /// later text and date changes push to the view model at once.
        /// </summary>
        private void UserControl_Load(object sender, RoutedEventArgs e)
        {
            if (ActionMode == 1)
            {
                LoadReceipt(orderId);
            }

            if (!this.controlInitalized)
                this.controlInitalized = true;
        }

        /// <summary>
        /// Fetches one receipt by id and copies it into the view model only when the result's Flag
        /// is set; either way the result is handed to the Staffer.
        /// </summary>
        private void LoadReceipt(long orderId)
        {
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                IAccountReceiptService accountReceiptService = ServiceFactory.GetSerivce<IAccountReceiptService>();
                var data = accountReceiptService.GetAccountReceipt(orderId);
                if (data.Flag)
                {
                    // Dispatcher.Invoke makes the view-model writes run on this control's UI
                    // thread whatever thread runs DoExecute.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        ReceiptDetailVM receiptDetailVM = this.DataContext as ReceiptDetailVM;
                        receiptDetailVM.Id = data.Id;
                        receiptDetailVM.Payee = data.Payee;
                        receiptDetailVM.ReceiptMoney = data.ReceiptMoney;
                        receiptDetailVM.ReceiptType = data.ReceiptType;
                        receiptDetailVM.PayeePhoneNumber = data.PayeePhoneNumber;
                        receiptDetailVM.Description = data.Description;
                        receiptDetailVM.ReceiptTime = data.ReceiptTime;
                    }));
                }
                d.FromBaseDto(data);
            };
            staffer.Start();
        }

        /// <summary>
        /// After load, each edit is pushed to its binding straight away rather than waiting for the
        /// default update trigger.
        /// </summary>
        private void DtpRecieptTime_OnSelectedDateTimeChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.controlInitalized)
                (sender as SyteriaDateTimePicker).UpdateBindingSources();
        }

        private void TxtbReceiptMoney_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.controlInitalized)
                (sender as TextBox).UpdateBindingSources();
        }

        private void TxtbPhone_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.controlInitalized)
                (sender as TextBox).UpdateBindingSources();
        }

        private void TxtbReceiptClient_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.controlInitalized)
                (sender as TextBox).UpdateBindingSources();
        }

        /// <summary>
        /// The binding push here ignores validation errors, so whatever the view model holds is
        /// printed.
        /// </summary>
        private void BtnPrinter_Click(object sender, RoutedEventArgs e)
        {
            GridForm.UpdateBindingSources();

            var receiptVM = (this.DataContext as ReceiptDetailVM);

            var commService = ServiceFactory.GetSerivce<ICommonService>();
            // Printing needs a printer name and a positive type; either missing shows an alert and
            // prints nothing.
            var printerInfo = commService.GetLocalPrinter();
            if (string.IsNullOrWhiteSpace(printerInfo.PrinterName))
            {
                SyteriaDialogHost.Show(null, new AlertBox("请在“设置”-“打印设置”中选择打印机。"));
                return;
            }

            if (printerInfo.PrinterType <= 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("还未设置打印机类型，请设置打印机类型"));
                return;
            }

            var printerName = printerInfo.PrinterName;
            var printType = printerInfo.PrinterType;
            // The stored printer type is cast straight to PaperWidth, so it must match one of that
            // enum's values.
            var printer = PrinterFactory.GetPrinter(printerName, (PaperWidth)printType, null);
            // Sets how many copies of the slip are printed.
            printer.PageCount = (short)printerInfo.PageCount;

            // The same margins are reused for every line; the title uses size 18, centred,
            // followed by three blank rows.
            Boundary boundary = new Boundary(0f, 3f, 0f, 3f);
            printer.PrintText("收款单", "*", "auto", boundary, 18, Align.Center, Vlign.Center);
            printer.NewRow();
            printer.NewRow();
            printer.NewRow();

            printer.PrintText("客户姓名：" + receiptVM.Payee, "*", boundary, Align.Left);
            printer.NewRow();

            printer.PrintText("联系电话：" + receiptVM.PayeePhoneNumber, "*", boundary, Align.Left);
            printer.NewRow();

            // ReceiptType codes 1 to 5 each print their own payment-method label; any other code
            // prints no payment line at all.
            switch (receiptVM.ReceiptType)
            {
                case 1:
                    printer.PrintText("收款方式：现金", "*", boundary, Align.Left);
                    printer.NewRow();
                    break;
                case 2:
                    printer.PrintText("收款方式：转账", "*", boundary, Align.Left);
                    printer.NewRow();
                    break;
                case 3:
                    printer.PrintText("收款方式：微信", "*", boundary, Align.Left);
                    printer.NewRow();
                    break;
                case 4:
                    printer.PrintText("收款方式：支付宝", "*", boundary, Align.Left);
                    printer.NewRow();
                    break;
                case 5:
                    printer.PrintText("收款方式：支票", "*", boundary, Align.Left);
                    printer.NewRow();
                    break;
            }

            printer.PrintText("收款金额：" + receiptVM.ReceiptMoney.ToString(), "*", boundary, Align.Left);
            printer.NewRow();

            // A blank or whitespace ReceiptTime prints an empty date; otherwise it is parsed and
            // reprinted as yyyy-MM-dd HH:mm:ss.
            printer.PrintText("收款日期：" + (string.IsNullOrWhiteSpace(receiptVM.ReceiptTime) ? "" : Convert.ToDateTime(receiptVM.ReceiptTime).ToString("yyyy-MM-dd HH:mm:ss")), "*", boundary, Align.Left);
            printer.NewRow();

            printer.PrintText("备    注：" + receiptVM.Description, "*", boundary, Align.Left);

            // Only the final Start call is guarded; a failure there is shown in an alert with the
            // exception message.
            try
            {
                printer.Start();
            }
            catch (Exception ex)
            {
                SyteriaDialogHost.Show(new AlertBox("打印出错了。原因：" + ex.Message));
            }
        }
    }
}
