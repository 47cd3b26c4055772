/*
 * Casting a member to int gives its width in millimetres, so Paper58mm gives 58.
 */
namespace Syteria.Framework.Stamp
{
    /// <summary>
    /// 纸张宽度(值为毫米数，设置中保存的就是这个数)
    /// </summary>
    public enum PaperWidth
    {
        Paper80mm = 80,
        Paper76mm = 76,
        Paper58mm = 58
    }
}
