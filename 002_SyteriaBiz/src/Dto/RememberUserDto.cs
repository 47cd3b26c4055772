namespace Syteria.Biz.Dto
{
    /// <summary>
    /// 记住用户
    /// </summary>
    public class RememberUserDto
    {
        /// <summary>
        /// 登录用户
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// 登录密码
        /// </summary>
        public string Password { get; set; }
    }
}
