/*
 * Runs a dialog that creates or edits one payment record and can print it as a receipt. The view
 * model in DataContext holds the form values: Load fills it from the service in edit mode, and the
 * text-changed handlers push edits into it once Load has run. Save validates the form and rejects
 * amounts that are not above zero. It then reads the view model into locals and hands the service
 * call to a Staffer, which closes the dialog and raises OkClick on success. Print validates the
 * same form and writes the view model's current values to the locally configured printer, without
 * saving.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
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

namespace Syteria.Pages.Tools.Bill.Payment
{
    /// <summary>
    /// PaymentDetailDialog.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentDetailDialog : UserControl
    {
        /// <summary>
        /// 0：新增付款单，1：修改付款单
        /// </summary>
        public int ActionMode { get; set; } = 0;


        /// <summary>
        /// Raised only after a successful create or modify, once the dialog has been closed, so
        /// subscribers can refresh their data.
        /// </summary>
        public event Action<PaymentDetailDialog> OkClick;
        /// <summary>
        /// Raised after the dialog is closed through the cancel button.
        /// </summary>
        public event Action<PaymentDetailDialog> CancelClick;
        /// <summary>
        /// Record to load and modify; only the orderId constructor sets it, so in any other case it
        /// stays 0.
        /// </summary>
        private long orderId;
        /// <summary>
        /// Becomes true at the end of the first Load; until then the text-changed handlers skip
        /// pushing values to the view model.
        /// </summary>
        private bool controlInitalized;


        public PaymentDetailDialog()
        {
            ActionMode= 0;
            InitializeComponent();
        }

        /// <summary>
        /// Puts the dialog in modify mode, so Load fetches this record and Save calls
        /// ModifyPayment.
        /// </summary>
        public PaymentDetailDialog(long orderId)
        {
            ActionMode = 1;
            this.orderId = orderId;
            InitializeComponent();
        }


        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog that hosts the clicked button before notifying subscribers.
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
            CancelClick?.Invoke(this);
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Only mode 0 creates; any other ActionMode value modifies.
            if (ActionMode == 0)
            {
                CreatePayment();
            }
            else
            {
                ModifyPayment();
            }
        }

        private void ModifyPayment()
        {
            // Pushes every binding in the form into the view model and returns the validation
            // errors; a non-empty list aborts the save and leaves the dialog open.
            List<ValidationError> errs = GridForm.UpdateBindingSources();
            if (errs.Count > 0)
            {
                return;
            }
            PaymentDetailVM vm = this.DataContext as PaymentDetailVM;
            // Values are copied into locals here, so the service call captured by the delegate
            // sends them as they were at save time, not later view-model contents.
            long id = orderId;
            string payer = vm.Payer;
            string phone = vm.PayerPhoneNumber;
            int payType = vm.PayType;
            double money = vm.PayMoney;
            string payTime = CommonUtils.ConvertCommonDateTime(vm.PayTime);
            string description = vm.Description;
            // The service is not called for zero or negative amounts, e.g. 0 or -5 show the alert
            // and keep the dialog open.
            if (money <= 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("付款金额必须大于0"));
                return;
            }
            Staffer staffer = new Staffer(this);
            // Closes with this control as the command target, since no button sender is available
            // inside the callback.
            staffer.OnSuccess += delegate
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                OkClick?.Invoke(this);
            };
            staffer.DoExecute += delegate (object o, Staffer.StafferReport d)
            {
                IAccountPaymentService accountPaymentService = ServiceFactory.GetSerivce<IAccountPaymentService>();
                BaseDto dto = accountPaymentService.ModifyPayment(id, payer, phone, payType, money, payTime, description);
                // Hands the service result to the Staffer, which decides whether OnSuccess fires.
                d.FromBaseDto(dto);
            };
            staffer.Start();
        }

        /// <summary>
        /// Same steps as ModifyPayment except that no id is sent, so the service creates a new
        /// record.
        /// </summary>
        private void CreatePayment()
        {
            List<ValidationError> errs = GridForm.UpdateBindingSources();
            if (errs.Count > 0)
            {
                return;
            }
            PaymentDetailVM vm = this.DataContext as PaymentDetailVM;
            string payer = vm.Payer;
            string phone = vm.PayerPhoneNumber;
            double money = vm.PayMoney;
            string payTime = CommonUtils.ConvertCommonDateTime(vm.PayTime);
            string description = vm.Description;
            int payType = vm.PayType;
            if (money <= 0)
            {
                SyteriaDialogHost.Show(null, new AlertBox("付款金额必须大于0"));
                return;
            }

            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += delegate
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                OkClick?.Invoke(this);
            };
            staffer.DoExecute += delegate (object o, Staffer.StafferReport d)
            {
                IAccountPaymentService accountPaymentService = ServiceFactory.GetSerivce<IAccountPaymentService>();
                BaseDto dto = accountPaymentService.CreatePayment(payer, phone, payType, money, payTime, description);
                d.FromBaseDto(dto);
            };
            staffer.Start();
        }

        private void UserControl_Load(object sender, RoutedEventArgs e)
        {
            // Only modify mode loads existing data; create mode starts from whatever the view
            // model already holds.
            if (this.ActionMode == 1)
            {
                LoadPayment(orderId);
            }
            // Set after the load is started, so text changes made while Load runs are not pushed
            // back through the bindings.
            if (!controlInitalized)
                controlInitalized = true;
        }

        /// <summary>
        /// Has no OnSuccess handler: the form stays open and is filled when the fetch succeeds.
        /// </summary>
        private void LoadPayment(long orderId)
        {
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += delegate (object o, Staffer.StafferReport d)
            {
                IAccountPaymentService accountPaymentService = ServiceFactory.GetSerivce<IAccountPaymentService>();
                AccountPaymentDto dto = accountPaymentService.GetAccountPayment(orderId);
                // When Flag is false the view model is left unchanged, and the result is still
                // passed to the Staffer below.
                if (dto.Flag)
                {
                    // The view model is written through the control's Dispatcher, so its bound
                    // properties change on the UI thread.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        PaymentDetailVM vm = this.DataContext as PaymentDetailVM;
                        vm.Id = dto.Id;
                        vm.Payer = dto.Payer;
                        vm.PayMoney = dto.PayMoney;
                        vm.PayType = dto.PayType;
                        vm.PayerPhoneNumber = dto.PayerPhoneNumber;
                        vm.Description = dto.Description;
                        vm.PayTime = dto.PayTime;

                    }));
                }

                d.FromBaseDto(dto);
            };
            staffer.Start();
        }

        private void DtpRecieptTime_OnSelectedDateTimeChanged(object sender, SelectionChangedEventArgs e)
        {
            // Pushes each date change into the view model at once rather than waiting for the next
            // form-wide update.
            if (this.controlInitalized)
                (sender as SyteriaDateTimePicker).UpdateBindingSources();
        }

        private void TxtbPaymentMoney_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (controlInitalized)
                (sender as TextBox).UpdateBindingSources();
        }


        private void TxtbPhone_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (controlInitalized)
                (sender as TextBox).UpdateBindingSources();
        }
        private void TxtbPaymentClient_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (controlInitalized)
                (sender as TextBox).UpdateBindingSources();
        }

        private void BtnPrinter_Click(object sender, RoutedEventArgs e)
        {
            // Printing uses the same validation as saving but does not check the amount or call
            // the service, so unsaved edits are what get printed.
            List<ValidationError> errs = GridForm.UpdateBindingSources();
            if (errs.Count > 0)
            {
                return;
            }
            PaymentDetailVM vm = this.DataContext as PaymentDetailVM;
            ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
            PrinterInfoDto printer = commonService.GetLocalPrinter();
            // A printer chosen in settings is needed first, then a positive printer type, which is
            // cast to PaperWidth below.
            if (string.IsNullOrWhiteSpace(printer.PrinterName))
            {
                SyteriaDialogHost.Show(null, new AlertBox("请在“设置”-“打印设置”中选择打印机。"));
                return;
            }
            if (!(printer.PrinterType > 0))
            {
                SyteriaDialogHost.Show(null, new AlertBox("还未设置打印机类型，请设置打印机类型"));
                return;
            }
            string printerName = printer.PrinterName;
            int printerType = printer.PrinterType;
            Framework.Stamp.Printer stampPrinter = Framework.Stamp.PrinterFactory.GetPrinter(printerName, (Framework.Stamp.PaperWidth)printerType);
            // Copy count comes from the local printer settings.
            stampPrinter.PageCount = (short)printer.PageCount;
            Framework.Stamp.Boundary margin = new Framework.Stamp.Boundary(0, 3, 0, 3);
            // The title row uses its own zero margin, a font size of 18 and centre alignment; the
            // three blank rows below separate it from the detail lines.
            stampPrinter.PrintText("付款单", "*", "auto", new Framework.Stamp.Boundary(0), 18, Framework.Stamp.Align.Center);
            stampPrinter.NewRow();
            stampPrinter.NewRow();
            stampPrinter.NewRow();
            stampPrinter.PrintText("客户姓名：" + vm.Payer, "*", margin);
            stampPrinter.NewRow();
            stampPrinter.PrintText("联系电话：" + vm.PayerPhoneNumber, "*", margin);
            stampPrinter.NewRow();
            // Only pay types 1 to 5 have a label, so any other value prints no payment-method
            // line.
            switch (vm.PayType)
            {
                case 1:
                    stampPrinter.PrintText("付款方式：现金", "*", margin);
                    stampPrinter.NewRow();
                    break;
                case 2:
                    stampPrinter.PrintText("付款方式：转账", "*", margin);
                    stampPrinter.NewRow();
                    break;
                case 3:
                    stampPrinter.PrintText("付款方式：微信", "*", margin);
                    stampPrinter.NewRow();
                    break;
                case 4:
                    stampPrinter.PrintText("付款方式：支付宝", "*", margin);
                    stampPrinter.NewRow();
                    break;
                case 5:
                    stampPrinter.PrintText("付款方式：支票", "*", margin);
                    stampPrinter.NewRow();
                    break;

            }
            stampPrinter.PrintText("付款金额：" + vm.PayMoney.ToString(), "2*", margin);
            stampPrinter.NewRow();
            stampPrinter.PrintText("付款日期：" + vm.PayTime, "2*", margin);
            stampPrinter.NewRow();
            // The remarks line is the last row, so no NewRow follows it.
            stampPrinter.PrintText("备    注：" + vm.Description, "2*", margin);
            try
            {
                // Only the Start call is wrapped, so errors raised while the printer is being set
                // up are not turned into this alert.
                stampPrinter.Start();
            }
            catch (Exception ex)
            {
                SyteriaDialogHost.Show(new AlertBox("打印出错了。原因：" + ex.Message));
            }
        }
    }
}
