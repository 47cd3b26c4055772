/*
 * Per-client report row holding receipt and payment order counts, the money total for each, and a
 * DiffMoney figure. All are plain fields, so nothing here ties DiffMoney to the two totals.
 */
using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Entity.Remote
{
    public class AccountClientReportDto : BaseDto
    {
        public long ClientId { get; set; }

        public string ClientName { get; set; }

        public string ClientPhone { get; set; }

        public long ReceiptOrderCount { get; set; }

        public long PaymentOrderCount { get; set; }

        public double TotalReceiptMoney { get; set; }

        public double TotalPaymentMoney { get; set; }

        public double DiffMoney { get; set; }
    }
}
