/*
 * Named group of SMS contacts, each with a name and phone. The constructor leaves SmsContactList
 * null, so create the list before adding contacts.
 */
using System.Collections.Generic;
using Syteria.Biz.Entity;

namespace Syteria.Biz.Dto.Remote
{
    public class SmsContactGroupDto : BaseDto
    {
        public string GroupName { get; set; }

        public List<SmsContactDto> SmsContactList { get; set; }

        public SmsContactGroupDto()
        {
        }
    }

    public class SmsContactDto : BaseDto
    {
        public string ContactName { get; set; }

        public string Phone { get; set; }

        public SmsContactDto()
        {
        }
    }

}
