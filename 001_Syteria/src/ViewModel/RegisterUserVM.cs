/*
 * 注册用户的表单：与找回密码的表单字段相同（手机号、验证码、密码、确认密码）。
 */

namespace Syteria.ViewModel
{
    /// <summary>
    /// 注册用户
    /// </summary>
    public class RegisterUserVM : FindPasswordVM
    {
    }
}
