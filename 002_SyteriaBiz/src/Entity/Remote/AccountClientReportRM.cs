/*
 * Carries one client's account summary: receipt and payment order counts and money totals. All are
 * nullable, so a missing value stays distinct from zero.
 */
namespace Syteria.Biz.Entity.Remote
{
    public class AccountClientReportRM
    {
        public long? ClientId { get; set; }

        public string ClientName { get; set; }

        public string ClientPhone { get; set; }

        public long? ReceiptOrderCount { get; set; }

        public long? PaymentOrderCount { get; set; }

        public double? TotalReceiptMoney { get; set; }

        public double? TotalPaymentMoney { get; set; }

        public double? DiffMoney { get; set; }
    }
}
