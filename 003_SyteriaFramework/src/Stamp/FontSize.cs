namespace Syteria.Framework.Stamp
{
    /// <summary>
    /// 行的字体大小(列各自带字体大小)
    /// </summary>
    public enum FontSize
    {
    }
}
