using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Service
{
    public interface IPurchaserService
    {
        /// <summary>
        /// 获取采收方账户信息
        /// </summary>
        /// <returns></returns>
        PurchaserDto GetPurchasernfo();

        /// <summary>
        /// 获取采购方企业信息
        /// </summary>
        /// <returns></returns>
        PurchaserCompanyInfoDto GetPurchaserCompanyInfo();

        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="phone">手机号</param>
        /// <param name="validCode">验证码</param>
        /// <param name="password">密码</param>
        /// <param name="confirmPassword">确认密码</param>
        /// <returns></returns>
        RegisterDto Register(
            string phone,
            string validCode,
            string password,
            string confirmPassword);

        /// <summary>
        /// 获取采购方注册短信验证码
        /// </summary>
        /// <param name="phone">手机号</param>
        /// <returns></returns>
        BaseDto GetRegisterValidCode(string phone);

        /// <summary>
        /// 获取采购方忘记密码短信验证码
        /// </summary>
        /// <param name="phone">手机号</param>
        /// <returns></returns>
        BaseDto GetForgetPasswordValidCode(string phone);

        /// <summary>
        /// 解锁当前屏幕
        /// </summary>
        /// <param name="password">登录密码</param>
        /// <returns></returns>
        BaseDto UnLockScreen(string password);
    }
}
