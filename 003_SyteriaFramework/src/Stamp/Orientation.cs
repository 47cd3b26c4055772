namespace Syteria.Framework.Stamp
{
    /// <summary>
    /// 线的方向
    /// </summary>
    public enum Orientation
    {
        Horizontal,
        Vertical
    }
}
