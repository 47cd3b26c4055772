using System.Collections.Generic;

namespace Syteria.Biz.Dto.Remote
{
    public class WorkAttendanceDto : BaseDto
    {
        public long EmployeeId { get; set; }

        /// <summary>
        /// 员工姓名
        /// </summary>
        public string EmployeeName { get; set; }

        /// <summary>
        /// 出勤天数
        /// </summary>
        public long AttendanceDayCount { get; set; }

        /// <summary>
        /// 缺勤天数
        /// </summary>
        public long AbsentDayCount { get; set; }

        /// <summary>
        /// 迟到天数
        /// </summary>
        public long LateDayCount { get; set; }

        /// <summary>
        /// 早退天数
        /// </summary>
        public long LeaveDayCount { get; set; }

        /// <summary>
        /// 日志（月份）
        /// </summary>
        public string WorkDate { get; set; }

        public List<WorkAttendanceDayDto> WorkAttendanceDayList { get; set; }
    }

    public class WorkAttendanceDayDto : BaseDto
    {
        /// <summary>
        /// 日志
        /// </summary>
        public int Day { get; set; }

        /// <summary>
        /// 考勤状态（detail：详细,未考勤；0：正常上班，1：迟到，2：早退，-1：没有考勤，3：休假,4：公休）
        /// </summary>
        public int Status { get; set; }
    }
}
