/*
 * Declares the account and login calls as an attribute-driven HTTP client contract. Every method
 * is a POST under /api/Auth, and each argument is sent under the name given in its ParamMapping.
 * Each call returns a ResponseEntity wrapping a RemoteModel: Login and LoginByCode carry a string
 * payload, while FindPassword and SendLoginValidCode carry an untyped Object. The phone-code flow
 * takes two calls in order: SendLoginValidCode for the phone first, then LoginByCode with the same
 * phone and the code that was sent.
 */
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System;
using System.Text;

namespace Syteria.Biz.Remote
{
    /// <summary>
    /// Two values are given here, an empty first one and the base path, unlike ICommonRemote and
    /// IEnterpriseCardRemote, which pass only the path; each RouteName below names an endpoint
    /// under this path.
    /// </summary>
    [HttpMapping("", "/api/Auth")]
    public interface IAuthenticationRemote
    {
        /*************账户管理接口开始***************/
        /// <summary>
        /// 登陆
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        [PostMapping(RouteName = "login")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<Entity.Remote.RemoteModel<String>> Login([ParamMapping("username")] String username, [ParamMapping("password")] String password);

        /// <summary>
        /// 登陆
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="phoneCode"></param>
        /// <returns></returns>
        [PostMapping(RouteName = "loginByCode")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<Entity.Remote.RemoteModel<String>> LoginByCode([ParamMapping("phone")] String phone, [ParamMapping("phoneCode")] String phoneCode);


        /// <summary>
        /// 找回密码
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="validCode"></param>
        /// <param name="password"></param>
        /// <param name="confirmPassword"></param>
        /// <returns></returns>
        [PostMapping(RouteName = "findPassword")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<Entity.Remote.RemoteModel<Object>> FindPassword([ParamMapping("phone")] String phone, [ParamMapping("validCode")] String validCode, [ParamMapping("password")] String password, [ParamMapping("confirmPassword")] String confirmPassword);


        /// <summary>
        ///  发送登陆验证码
        /// </summary>
        /// <param name="phone"></param>
        /// <returns></returns>
        [PostMapping(RouteName = "sendLoginValidCode")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<Entity.Remote.RemoteModel<Object>> SendLoginValidCode([ParamMapping("phone")] String phone);
    }
}
