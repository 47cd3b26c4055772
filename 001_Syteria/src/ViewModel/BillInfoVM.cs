/*
 * 账单：往来客户、付款方式，付款单与收款单的列表行和详情。
 */
using Syteria.Skin.Presentation;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 往来客户
    /// </summary>
    public class AccountClientVM : NotifyPropertyChanged
    {
        /// <summary>
        /// A plain name and phone pair held in auto-properties, so changes raise no notification
        /// from this class.
        /// </summary>
        public string Name { get; set; }

        public string Phone { get; set; }
    }

    /// <summary>
    /// 付款方式
    /// </summary>
    public class PayTypeVM : NotifyPropertyChanged
    {
        /// <summary>
        /// PayTypeId is an int, the same type as PayType on PaymentInfoVM and PaymentDetailVM.
        /// PayTypeName is its display text.
        /// </summary>
        public int PayTypeId { get; set; }

        public string PayTypeName { get; set; }
    }

    /// <summary>
    /// 客户账单
    /// </summary>
    public class BillClientInfoVM : NotifyPropertyChanged
    {
    }

    /// <summary>
    /// 付款单列表的一行
    /// </summary>
    public class PaymentInfoVM : NotifyPropertyChanged
    {
        /// <summary>
        /// RowNum is separate from Id. It is a stored long, and nothing here derives it from the
        /// row's position in a list.
        /// </summary>
        public long RowNum { get; set; }

        public long Id { get; set; }

        public string Payer { get; set; }

        public string PayerPhoneNumber { get; set; }

        /// <summary>
        /// PayTypeText and PayType are assigned independently. This class does not look the text up
        /// from the int.
        /// </summary>
        public string PayTypeText { get; set; }

        public int PayType { get; set; }

        /// <summary>
        /// PlusMoney and PayMoney are both doubles, and this class does not relate one to the
        /// other.
        /// </summary>
        public double PlusMoney { get; set; }

        /// <summary>
        /// PayTime is a string, so no date format is enforced here.
        /// </summary>
        public string PayTime { get; set; }

        public double PayMoney { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// 付款单详情
    /// </summary>
    public class PaymentDetailVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Derives from NotifyPropertyChanged, not RequiredFieldsVM, so no field is listed as
        /// required. Every setter raises OnPropertyChanged with its name as a literal, even for an
        /// unchanged value.
        /// </summary>
        private long id;
        public long Id
        {
            get { return id; }
            set { id = value; OnPropertyChanged("Id"); }
        }

        private string payer;
        public string Payer
        {
            get { return payer; }
            set { payer = value; OnPropertyChanged("Payer"); }
        }

        private string payerPhoneNumber;
        public string PayerPhoneNumber
        {
            get { return payerPhoneNumber; }
            set { payerPhoneNumber = value; OnPropertyChanged("PayerPhoneNumber"); }
        }

        private double payMoney;
        public double PayMoney
        {
            get { return payMoney; }
            set { payMoney = value; OnPropertyChanged("PayMoney"); }
        }

        private string payTime;
        public string PayTime
        {
            get { return payTime; }
            set { payTime = value; OnPropertyChanged("PayTime"); }
        }

        /// <summary>
        /// PayType is an int that reads 0 until a payment type is assigned.
        /// </summary>
        private int payType;
        public int PayType
        {
            get { return payType; }
            set { payType = value; OnPropertyChanged("PayType"); }
        }

        private string description;
        public string Description
        {
            get { return description; }
            set { description = value; OnPropertyChanged("Description"); }
        }
    }

    /// <summary>
    /// 收款单列表的一行
    /// </summary>
    public class ReceiptInfoVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Same shape as PaymentInfoVM, with Payee and Receipt names in place of Payer and Pay. It
        /// is also made of auto-properties that raise no notification.
        /// </summary>
        public long RowNum { get; set; }

        public long Id { get; set; }

        public string Payee { get; set; }

        public string PayeePhoneNumber { get; set; }

        public string ReceiptTypeText { get; set; }

        public int ReceiptType { get; set; }

        public double PlusMoney { get; set; }

        public string ReceiptTime { get; set; }

        public double ReceiptMoney { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// 收款单详情
    /// </summary>
    public class ReceiptDetailVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Mirrors PaymentDetailVM: notifying setters with literal names, and no required-field
        /// base.
        /// </summary>
        private long id;
        public long Id
        {
            get { return id; }
            set { id = value; OnPropertyChanged("Id"); }
        }

        private string payee;
        public string Payee
        {
            get { return payee; }
            set { payee = value; OnPropertyChanged("Payee"); }
        }

        private string payeePhoneNumber;
        public string PayeePhoneNumber
        {
            get { return payeePhoneNumber; }
            set { payeePhoneNumber = value; OnPropertyChanged("PayeePhoneNumber"); }
        }

        private double receiptMoney;
        public double ReceiptMoney
        {
            get { return receiptMoney; }
            set { receiptMoney = value; OnPropertyChanged("ReceiptMoney"); }
        }

        private string receiptTime;
        public string ReceiptTime
        {
            get { return receiptTime; }
            set { receiptTime = value; OnPropertyChanged("ReceiptTime"); }
        }

        /// <summary>
        /// ReceiptType is an int that reads 0 until assigned.
        /// </summary>
        private int receiptType;
        public int ReceiptType
        {
            get { return receiptType; }
            set { receiptType = value; OnPropertyChanged("ReceiptType"); }
        }

        private string description;
        public string Description
        {
            get { return description; }
            set { description = value; OnPropertyChanged("Description"); }
        }
    }
}
