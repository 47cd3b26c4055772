/*
 * Declares the purchaser account calls under the /api/Purchaser path: two GET lookups that return
 * purchaser and company models, and POST calls for registration, sending verification codes and
 * unlocking the screen. Every method wraps its payload in ResponseEntity<RemoteModel<T>> and sends
 * Accept-Encoding: UTF-8.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;

namespace Syteria.Biz.Remote
{
    [HttpMapping("", "/api/Purchaser")]
    public interface IPurchaserRemote
    {
        [GetMapping(RouteName = "getPurchaserInfo")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<PurchaserRM>> GetPurchaserInfo();

        [GetMapping(RouteName = "getPurchaserCompanyInfo")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<PurchaserCompanyInfoRM>> GetPurchaserCompanyInfo();

        /// <summary>
        /// No comparison of password and confirmPassword happens in this declaration; both are sent
        /// as separate named parameters, along with phone and validCode.
        /// </summary>
        [PostMapping(RouteName = "register")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> Register([ParamMapping("phone")] string phone,
            [ParamMapping("validCode")] string validCode,
            [ParamMapping("password")] string password,
            [ParamMapping("confirmPassword")] string confirmPassword);

        /// <summary>
        /// Registration codes and forgotten-password codes use separate routes, and each is keyed
        /// only by phone.
        /// </summary>
        [PostMapping(RouteName = "getRegisterValidCode")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> GetRegisterValidCode([ParamMapping("phone")] string phone);

        [PostMapping(RouteName = "getForgetPasswordValidCode")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> GetForgetPasswordValidCode([ParamMapping("phone")] string phone);

        [PostMapping(RouteName = "unLockScreen")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> UnLockScreen([ParamMapping("password")] string password);
    }
}
