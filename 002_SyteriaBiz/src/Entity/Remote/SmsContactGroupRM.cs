/*
 * Named group of SMS contacts. SmsContactList has no initializer, so it stays null until assigned.
 */
using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class SmsContactGroupRM
    {
        /// <summary>
        ///群组名称
        /// <summary>
        public string GroupName { get; set; }

        /// <summary>
        ///联系人集合
        /// <summary>
        public List<SmsContactRM> SmsContactList { get; set; }
        
    }
}
