/*
 * 安全设置：手机号、验证码与新密码，字段与找回密码的表单相同。
 */

namespace Syteria.ViewModel
{
    /// <summary>
    /// 安全设置
    /// </summary>
    public class SafeSetupVM : FindPasswordVM
    {
    }
}
