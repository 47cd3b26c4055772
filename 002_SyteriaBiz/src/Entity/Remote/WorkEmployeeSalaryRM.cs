namespace Syteria.Biz.Entity.Remote
{
    public class WorkEmployeeSalaryRM
    {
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
        ///年月份
        /// <summary>
        public string WorkTime { get; set; }

        /// <summary>
        ///上半天次数
        /// <summary>
        public long? MorningShiftDay { get; set; }

        /// <summary>
        ///上半天工资
        /// <summary>
        public double? MorningShiftSalary { get; set; }

        /// <summary>
        ///下半天次数
        /// <summary>
        public long? HalfShiftDay { get; set; }

        /// <summary>
        ///下半天工资
        /// <summary>
        public double? HalfShiftSalary { get; set; }

        /// <summary>
        ///全天次数
        /// <summary>
        public long? AllShiftDay { get; set; }

        /// <summary>
        ///全天工资
        /// <summary>
        public double? AllShiftSalary { get; set; }

        /// <summary>
        ///迟到罚款工资
        /// <summary>
        public double? LateChargeSalary { get; set; }

        /// <summary>
        ///早退罚款工资
        /// <summary>
        public double? LeaveChargeSalary { get; set; }

        /// <summary>
        ///个人总工资
        /// <summary>
        public double? EmployeeSalary { get; set; }
        
    }
}
