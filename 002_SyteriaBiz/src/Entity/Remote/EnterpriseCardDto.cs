/*
 * Enterprise card data: company name, phone, address, a QR code and its URL, a config value, a
 * list of target strings and the add time. Id is nullable, so a card can exist without one.
 */
using Syteria.Biz.Dto.Remote;
using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class EnterpriseCardDto : BaseDto
    {
        public long? Id { get; set; }

        public string CompanyName { get; set; }

        public string PhoneNumber { get; set; }

        public string Address { get; set; }

        public string QrCode { get; set; }

        public string QrCodeUrl { get; set; }

        public string ConfigValue { get; set; }

        public List<string> Targets { get; set; }

        public string AddTime { get; set; }
    }
}
