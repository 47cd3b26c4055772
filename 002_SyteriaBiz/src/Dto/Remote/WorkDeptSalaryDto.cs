using Syteria.Biz.Entity;

namespace Syteria.Biz.Dto.Remote
{
    public class WorkDeptSalaryDto : BaseDto
    {
        public long Id { get; set; }

        /// <summary>
        /// 部门Id
        /// </summary>
        public long DeptId { get; set; }

        /// <summary>
        /// 部门名称
        /// </summary>
        public string DeptName { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public int Sex { get; set; }

        /// <summary>
        /// 上早班时工资
        /// </summary>
        public double MorningShiftSalary { get; set; }

        /// <summary>
        /// 上半天班时工资
        /// </summary>
        public double HalfShiftSalary { get; set; }

        /// <summary>
        /// 上全天班时工资
        /// </summary>
        public double AllShiftSalary { get; set; }

        /// <summary>
        /// 迟到扣款
        /// </summary>
        public double LateCharge { get; set; }

        /// <summary>
        /// 早退扣款
        /// </summary>
        public double LeaveCharge { get; set; }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        public string LastUpdateTime { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string AddTime { get; set; }
    }
}
