using Syteria.Biz.Dto;
using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// 账户认证服务
    /// </summary>
    public interface IAuthenticationService
    {
        /// <summary>
        /// 登录判断
        /// </summary>
        /// <param name="username">用户登录账号</param>
        /// <param name="password">用户登录密码</param>
        /// <returns></returns>
        LoginDto Login(string username, string password);

        /// <summary>
        /// 登录验证
        /// </summary>
        /// <param name="phone">用户登录手机号</param>
        /// <param name="validateCode">验证码</param>
        /// <returns></returns>
        LoginDto LoginByCode(string phone,  string validateCode);


        /// <summary>
        /// 重置密码
        /// </summary>
        /// <param name="phone">手机号</param>
        /// <param name="validCode">验证码</param>
        /// <param name="password">密码</param>
        /// <param name="confirmPassword">确认密码</param>
        /// <returns></returns>
        FindPasswordDto FindPassword(string phone, string validCode, string password, string confirmPassword);

        /// <summary>
        /// 获取记住的用户信息
        /// </summary>
        /// <returns></returns>
        RememberUserDto GetRememberUser();

        /// <summary>
        /// 记住用户信息
        /// </summary>
        /// <param name="username">用户名</param>
        void RememberUser(string username);

        /// <summary>
        /// 清除用户信息
        /// </summary>
        void ClearRememberUser();

        /// <summary>
        /// 获取用户登录验证码
        /// </summary>
        /// <returns></returns>
        BaseDto GetLoginValidCode(string phoneNumber);
    }
}
