/*
 * Turns a timestamp into relative text in minutes, hours or days, and falls back to a plain date
 * from 30 days on.
 */
using System;

namespace Syteria.Biz.Utils
{
    public class DateTimeUtils
    {
        /*
         * 发布时间的显示文字：刚刚、n分钟前、n小时前、n天前，30天以上显示日期
         */
        public static string GetTimeText(string dateTime)
        {
            DateTime time;
            if (!DateTime.TryParse(dateTime, out time))
            {
                return dateTime;
            }
            // Compares against local now. A future time gives a negative span and shows as 刚刚.
            // Each unit truncates: 90 minutes shows as 1小时前, and 47 hours shows as 1天前.
            TimeSpan span = DateTime.Now - time;
            if (span.TotalMinutes < 1)
            {
                return "刚刚";
            }
            if (span.TotalHours < 1)
            {
                return (int)span.TotalMinutes + "分钟前";
            }
            if (span.TotalDays < 1)
            {
                return (int)span.TotalHours + "小时前";
            }
            if (span.TotalDays < 30)
            {
                return (int)span.TotalDays + "天前";
            }
            return time.ToString("yyyy-MM-dd");
        }
    }
}
