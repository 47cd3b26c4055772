namespace Syteria.Cores
{
    /// <summary>
    /// 业务员事件处理
    /// </summary>
    public delegate void StafferEventHandler(object sender, StafferEventArgs e);
}
