using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// 员工工资.
    /// </summary>
    public interface IWorkEmployeeSalaryService
    {
        /// <summary>
        /// 获取所有员工工资.
        /// </summary>
        /// <param name="sTime"> 开始时间.</param>
        /// <param name="eTime"> 结束时间.</param>
        RemoteCollection<WorkEmployeeSalaryDto> GetEmployeeSalary(string sTime, string eTime);
    }
}
