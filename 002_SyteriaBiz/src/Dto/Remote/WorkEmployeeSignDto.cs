
namespace Syteria.Biz.Dto.Remote
{
    public class WorkEmployeeSignDto : BaseDto
    {
        public long Id { get; set; }

        /// <summary>
        /// 员工ID
        /// </summary>
        public long EmployeeId { get; set; }

        /// <summary>
        /// 员工编码
        /// </summary>
        public string EmployeeCode { get; set; }

        /// <summary>
        /// 员工姓名
        /// </summary>
        public string EmployeeName { get; set; }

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
        /// 签到时间
        /// </summary>
        public string SignStartTime { get; set; }

        /// <summary>
        /// 签退时间
        /// </summary>
        public string SignEndTime { get; set; }

        /// <summary>
        /// 1：磅房，2：开卸货单
        /// </summary>
        public int SignMode { get; set; }

        /// <summary>
        /// 班次Id
        /// </summary>
        public long WorkShiftId { get; set; }

        /// <summary>
        /// 班次名称
        /// </summary>
        public string WorkShiftName { get; set; }

        /// <summary>
        /// 班次编码
        /// </summary>
        public string WorkShiftCode { get; set; }

        /// <summary>
        /// 出勤日期
        /// </summary>
        public string WorkTime { get; set; }

        /// <summary>
        /// 标准到岗时间
        /// </summary>
        public string ShiftStartTime { get; set; }

        /// <summary>
        /// 标准离岗时间
        /// </summary>
        public string ShiftEndTime { get; set; }

        /// <summary>
        /// 迟到时长
        /// </summary>
        public double LateTime { get; set; }

        /// <summary>
        /// 早退时长
        /// </summary>
        public double LeaveTime { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public string AddTime { get; set; }
    }
}
