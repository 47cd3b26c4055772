/*
 * One SMS message record: recipient and phone, content, send number, type, status, send time,
 * owning purchaser and a deletion flag, with times kept as strings.
 */
using Syteria.Biz.Entity;

namespace Syteria.Biz.Dto.Remote
{
    public class SmsDto : BaseDto
    {
        public long Id { get; set; }

        public string Accepter { get; set; }

        public string AccepterPhone { get; set; }

        public string Content { get; set; }

        public string SendNo { get; set; }

        /// <summary>
        /// The type code and SmsTypeText are separate fields, and nothing here derives one from the
        /// other.
        /// </summary>
        public int SmsType { get; set; }

        public string SmsTypeText { get; set; }

        public string SendTime { get; set; }

        public int Status { get; set; }

        public long PurchaserId { get; set; }

        public bool Deleted { get; set; }

        public string LastUpdateTime { get; set; }

        public string AddTime { get; set; }

        public SmsDto()
        {
        }
    }
}
