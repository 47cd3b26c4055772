namespace Syteria.Biz.Dto
{
    /// <summary>
    /// 返回码
    /// </summary>
    public class CodeId
    {
        /// <summary>
        /// 成功
        /// </summary>
        public const int CODE_1000 = 1000;
    }
}
