/*
 * Carries one receipt record. ReceiptType holds a nullable numeric code and ReceiptTypeText a
 * separate display string.
 */
namespace Syteria.Biz.Entity.Remote
{
    public class AccountReceiptRM
    {
        public long? Id { get; set; }

        public string Payee { get; set; }

        public string PayeePhoneNumber { get; set; }

        public double? ReceiptMoney { get; set; }

        /// <summary>
        /// ReceiptTime is a string, so no date format is checked here.
        /// </summary>
        public string ReceiptTime { get; set; }

        /// <summary>
        /// Nothing here keeps ReceiptType and ReceiptTypeText in step, so setting one does not
        /// update the other.
        /// </summary>
        public int? ReceiptType { get; set; }

        public string ReceiptTypeText { get; set; }

        public double? PlusMoney { get; set; }

        public string Description { get; set; }

        public string AddTime { get; set; }
    }
}
