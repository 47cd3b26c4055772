/*
 * Carries one payment record. PayType holds a nullable numeric code and PayTypeText a separate
 * display string.
 */
namespace Syteria.Biz.Entity.Remote
{
    public class AccountPaymentRM
    {
        public long? Id { get; set; }

        public string Payer { get; set; }

        public string PayerPhoneNumber { get; set; }

        /// <summary>
        /// Nothing here keeps PayType and PayTypeText in step, so setting one does not update the
        /// other.
        /// </summary>
        public int? PayType { get; set; }

        public string PayTypeText { get; set; }

        /// <summary>
        /// PayTime is a string, so no date format is checked here.
        /// </summary>
        public string PayTime { get; set; }

        public double? PayMoney { get; set; }

        public double? PlusMoney { get; set; }

        public string Description { get; set; }

        public string AddTime { get; set; }
    }
}
