/*
 * Describes one receipt: payee and phone, ReceiptMoney and PlusMoney as doubles, a numeric
 * ReceiptType beside its display text, receipt and add times as strings, and a description.
 * Nothing keeps ReceiptType and ReceiptTypeText in step.
 */
using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Entity.Remote
{
    public class AccountReceiptDto : BaseDto
    {
        public long Id { get; set; }

        public string Payee { get; set; }

        public string PayeePhoneNumber { get; set; }

        public double ReceiptMoney { get; set; }

        public string ReceiptTime { get; set; }

        public string ReceiptTypeText { get; set; }

        public int ReceiptType { get; set; }

        public double PlusMoney { get; set; }

        public string Description { get; set; }

        public string AddTime { get; set; }
    }
}
