namespace Syteria.Biz.Utils
{
    /// <summary>
    /// 时间枚举.
    /// </summary>
    public enum TimeQuantum
    {
        // 无.
        None = 0,

        // 今日.
        ToDay = 101,

        // 昨日.
        Yesterday = 102,

        // 本周.
        CurrentWeek = 103,

        // 本月
        CurrentMonth = 104,

        // 界面中使用的别名.
        Today = ToDay,
        Current = ToDay,
        ThisWeek = CurrentWeek,
        ThisMonth = CurrentMonth,
    }
}
