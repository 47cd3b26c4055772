namespace Syteria.Framework.Stamp
{
    /// <summary>
    /// 水平对齐
    /// </summary>
    public enum Align
    {
        Left,
        Center,
        Right,
        Stretch
    }

    /// <summary>
    /// 垂直对齐
    /// </summary>
    public enum Vlign
    {
        Top,
        Center,
        Bottom,
        Stretch
    }
}
