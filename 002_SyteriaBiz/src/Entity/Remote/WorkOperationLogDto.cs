/*
 * Carries one work log entry with the employee and department it concerns, a description and its
 * time.
 */
using Syteria.Biz.Dto.Remote;
namespace Syteria.Biz.Entity.Remote
{
	/// <summary>
	///	工作日志响应Dto
	/// </summary>
	public class WorkOperationLogDto : BaseDto
	{
		public long Id { get; set; }

		/// <summary>
		/// EmployeeId and DeptId are strings here, unlike the nullable long ids used by EmployeeRM
		/// and DeptRM.
		/// </summary>
		public string EmployeeId { get; set; }

		public string EmployeeCode { get; set; }

		public string EmployeeName { get; set; }

		public string DeptId { get; set; }

		public string DeptName { get; set; }

		public string Description { get; set; }

		/// <summary>
		/// 日志时间
		/// </summary>
		public string AddTime { get; set; }
	} 
}
