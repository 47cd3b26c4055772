/*
 * Declares the read and save calls for one enterprise card as an HTTP client under
 * /api/EnterpriseCard; GetEnterpriseCard takes no id.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System;
using System.Text;

namespace Syteria.Biz.Remote
{
    [HttpMapping("/api/EnterpriseCard")]
    public interface IEnterpriseCardRemote
    {

        [GetMapping(RouteName = "getEnterpriseCard")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<EnterpriseCardRM>> GetEnterpriseCard();


        /// <summary>
        /// All five fields go in one POST, so a save sends the whole card rather than single
        /// changes.
        /// </summary>
        [PostMapping(RouteName = "saveEnterpriseCard")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<Object>> SaveEnterpriseCard([ParamMapping("qrCode")] String qrCode, [ParamMapping("companyName")] String companyName, [ParamMapping("address")] String address, [ParamMapping("phone")] String phone, [ParamMapping("configValue")] String configValue);
    }
}
