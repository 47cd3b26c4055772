using System.Collections.Generic;

namespace Syteria.Biz.Entity.Remote
{
    public class WorkAttendanceRM
    {
        /// <summary>
        ///员工id
        /// <summary>
        public long? EmployeeId { get; set; }

        /// <summary>
        ///员工名称
        /// <summary>
        public string EmployeeName { get; set; }

        /// <summary>
        ///应出勤天数
        /// <summary>
        public long? AttendanceDayCount { get; set; }

        /// <summary>
        ///实际出勤
        /// <summary>
        public long? AbsentDayCount { get; set; }

        /// <summary>
        ///迟到早退天数
        /// <summary>
        public long? LateDayCount { get; set; }

        /// <summary>
        ///请假天数
        /// <summary>
        public long? LeaveDayCount { get; set; }

        /// <summary>
        ///考勤年月份
        /// <summary>
        public string WorkDate { get; set; }

        /// <summary>
        ///考勤天详情
        /// <summary>
        public List<WorkAttendanceDayRM> WorkAttendanceDayList { get; set; }
        
    }
}
