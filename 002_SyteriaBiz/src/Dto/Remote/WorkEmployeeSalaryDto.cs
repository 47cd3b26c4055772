
namespace Syteria.Biz.Dto.Remote
{
    public class WorkEmployeeSalaryDto : BaseDto
    {
        /// <summary>
        /// 员工ID
        /// </summary>
        public long EmployeeId { get; set; }

        /// <summary>
        /// 员工姓名
        /// </summary>
        public string EmployeeName { get; set; }

        /// <summary>
        /// 员工编号
        /// </summary>
        public string EmployeeCode { get; set; }

        /// <summary>
        /// 员工性别
        /// </summary>
        public int Sex { get; set; }

        /// <summary>
        /// 部门Id
        /// </summary>
        public long DeptId { get; set; }

        /// <summary>
        /// 部门名称
        /// </summary>
        public string DeptName { get; set; }

        /// <summary>
        /// 考勤日志
        /// </summary>
        public string WorkTime { get; set; }

        /// <summary>
        /// 早班出勤天数
        /// </summary>
        public long MorningShiftDay { get; set; }

        /// <summary>
        /// 早班出勤总计工资
        /// </summary>
        public double MorningShiftSalary { get; set; }

        /// <summary>
        /// 半天出勤天数
        /// </summary>
        public long HalfShiftDay { get; set; }

        /// <summary>
        /// 半天出勤总计工资
        /// </summary>
        public double HalfShiftSalary { get; set; }

        /// <summary>
        /// 全勤出勤天数
        /// </summary>
        public long AllShiftDay { get; set; }

        /// <summary>
        /// 全勤出勤总计工资
        /// </summary>
        public double AllShiftSalary { get; set; }

        /// <summary>
        /// 迟到扣款总计
        /// </summary>
        public double LateChargeSalary { get; set; }

        /// <summary>
        /// 早退扣款总计
        /// </summary>
        public double LeaveChargeSalary { get; set; }

        /// <summary>
        /// 员工工资总计
        /// </summary>
        public double EmployeeSalary { get; set; }
    }
}
