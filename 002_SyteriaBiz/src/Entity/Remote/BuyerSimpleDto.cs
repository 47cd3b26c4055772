/*
 * Reduced buyer record holding only the id, name, phone number and Enabled flag.
 */
using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Entity.Remote
{
    public class BuyerSimpleDto : BaseDto
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public string PhoneNumber { get; set; }

        public bool Enabled { get; set; }
    }
}
