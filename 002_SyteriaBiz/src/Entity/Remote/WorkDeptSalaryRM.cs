namespace Syteria.Biz.Entity.Remote
{
    public class WorkDeptSalaryRM
    {
        public long? Id { get; set; }

        /// <summary>
        ///部门ID
        /// <summary>
        public long? DeptId { get; set; }

        /// <summary>
        ///部门名称
        /// <summary>
        public string DeptName { get; set; }

        /// <summary>
        ///性别(1:男 2：女 3:不限)
        /// <summary>
        public int? Sex { get; set; }

        /// <summary>
        ///上半天工资
        /// <summary>
        public double? MorningShiftSalary { get; set; }

        /// <summary>
        ///下半天工资
        /// <summary>
        public double? HalfShiftSalary { get; set; }

        /// <summary>
        ///全天工作工资
        /// <summary>
        public double? AllShiftSalary { get; set; }

        /// <summary>
        ///迟到：罚款/每小时
        /// <summary>
        public double? LateCharge { get; set; }

        /// <summary>
        ///早退：罚款/每小时
        /// <summary>
        public double? LeaveCharge { get; set; }

        public string LastUpdateTime { get; set; }

        public string AddTime { get; set; }
        
    }
}
