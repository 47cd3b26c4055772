namespace Syteria.Biz.Entity.Remote
{
    public class WorkEmployeeSignRM
    {
        /// <summary>
        ///数据ID
        /// <summary>
        public long? Id { get; set; }

        /// <summary>
        ///员工ID
        /// <summary>
        public long? EmployeeId { get; set; }

        /// <summary>
        ///员工名称
        /// <summary>
        public string EmployeeName { get; set; }

        /// <summary>
        ///员工code
        /// <summary>
        public string EmployeeCode { get; set; }

        /// <summary>
        ///性别(1:男 2：女 3:不限)
        /// <summary>
        public int? Sex { get; set; }

        /// <summary>
        ///部门ID
        /// <summary>
        public long? DeptId { get; set; }

        /// <summary>
        ///部门名称
        /// <summary>
        public string DeptName { get; set; }

        /// <summary>
        ///签到时间
        /// <summary>
        public string SignStartTime { get; set; }

        /// <summary>
        ///签退时间
        /// <summary>
        public string SignEndTime { get; set; }

        /// <summary>
        ///签到模式 1：手动 2：自动（扫描二维码）
        /// <summary>
        public int? SignMode { get; set; }

        /// <summary>
        ///班次ID
        /// <summary>
        public long? WorkShiftId { get; set; }

        /// <summary>
        ///班次名称
        /// <summary>
        public string WorkShiftName { get; set; }

        /// <summary>
        ///班次code
        /// <summary>
        public string WorkShiftCode { get; set; }

        /// <summary>
        ///班次时间
        /// <summary>
        public string WorkTime { get; set; }

        /// <summary>
        ///工作开始时间
        /// <summary>
        public string ShiftStartTime { get; set; }

        /// <summary>
        ///工作结束时间
        /// <summary>
        public string ShiftEndTime { get; set; }

        /// <summary>
        ///迟到：多少小时
        /// <summary>
        public double? LateTime { get; set; }

        /// <summary>
        ///早退：多少小时
        /// <summary>
        public double? LeaveTime { get; set; }

        /// <summary>
        ///添加时间
        /// <summary>
        public string AddTime { get; set; }
        
    }
}
