/*
 * Classifies a start and end time as exactly today, yesterday, this Monday-to-Sunday week or this
 * calendar month, comparing dates only.
 */
using System;

namespace Syteria.Biz.Utils
{
    public class TimeCheckUtils
    {
        /*
         * 判断时间段是今日、昨日、本周（周一至周日）还是本月，都不是则为 None
         */
        public static TimeQuantum CheckTimeQuantum(string sTime, string eTime)
        {
            DateTime start, end;
            if (!DateTime.TryParse(sTime, out start) || !DateTime.TryParse(eTime, out end))
            {
                return TimeQuantum.None;
            }
            DateTime today = DateTime.Today;
            // Shifts DayOfWeek so that Monday is 0. On Sunday (0) it goes back 6 days; on
            // Wednesday (3) it goes back 2.
            DateTime monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            DateTime firstDay = new DateTime(today.Year, today.Month, 1);
            // The checks run in this order, so a range of today to today is ToDay and never a week
            // or month.
            if (start.Date == today && end.Date == today)
            {
                return TimeQuantum.ToDay;
            }
            if (start.Date == today.AddDays(-1) && end.Date == today.AddDays(-1))
            {
                return TimeQuantum.Yesterday;
            }
            if (start.Date == monday && end.Date == monday.AddDays(6))
            {
                return TimeQuantum.CurrentWeek;
            }
            // Month end is the day before next month's first day, for example the 28th or 29th for
            // February.
            if (start.Date == firstDay && end.Date == firstDay.AddMonths(1).AddDays(-1))
            {
                return TimeQuantum.CurrentMonth;
            }
            return TimeQuantum.None;
        }
    }
}
