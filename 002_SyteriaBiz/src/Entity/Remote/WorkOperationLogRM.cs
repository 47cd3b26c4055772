namespace Syteria.Biz.Entity.Remote
{
    public class WorkOperationLogRM
    {
        public long? Id { get; set; }

        /// <summary>
        ///员工ID
        /// <summary>
        public string EmployeeId { get; set; }

        /// <summary>
        ///员工CODE
        /// <summary>
        public string EmployeeCode { get; set; }

        /// <summary>
        ///员工名称
        /// <summary>
        public string EmployeeName { get; set; }

        /// <summary>
        ///部门ID
        /// <summary>
        public string DeptId { get; set; }

        /// <summary>
        ///部门名称
        /// <summary>
        public string DeptName { get; set; }

        /// <summary>
        ///['行为描述']
        /// <summary>
        public string Description { get; set; }

        /// <summary>
        ///添加时间
        /// <summary>
        public string AddTime { get; set; }
        
    }
}
