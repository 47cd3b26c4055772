using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// 员工管理.
    /// </summary>
    public interface IWorkEmployeeService
    {
        /// <summary>
        /// 获取员工列表.
        /// </summary>
        /// <param name="employeeCode"> 员工号.</param>
        /// <param name="employeeName"> 员工名称.</param>
        /// <param name="createTime"> 创建时间.</param>
        RemoteCollection<EmployeeDto> GetAll(string employeeCode, string employeeName, string createTime);

        /// <summary>
        /// 根据id获取员工详情.
        /// </summary>
        /// <param name="id"> 员工Id.</param>
        EmployeeDto GetEmployee(long id);

        /// <summary>
        /// 创建员工.
        /// </summary>
        /// <param name="employeeName"> 员工名称.</param>
        /// <param name="employeeCode"> 员工号.</param>
        /// <param name="sex"> 性别.</param>
        /// <param name="workShiftCode"> 员工班次.</param>
        /// <param name="deptId"> 所属部门 部门Id.</param>
        /// <param name="identity"> 员工身份.</param>
        BaseDto CreateEmployee(string employeeName, string employeeCode, int sex, string workShiftCode,long deptId,
            int identity);

        /// <summary>
        /// 修改员工.
        /// </summary>
        /// <param name="id"> 员工Id.</param>
        /// <param name="employeeName"> 员工名称.</param>
        /// <param name="sex"> 性别.</param>
        /// <param name="workShiftCode"> 班次.</param>
        /// <param name="deptId"> 所属部门 部门Id.</param>
        /// <param name="identity"> 员工身份.</param>
        BaseDto ModifyEmployee(long id, string employeeName, int sex, string workShiftCode,long deptId,
            int identity);

        /// <summary>
        /// 删除员工.
        /// </summary>
        /// <param name="id"> 员工Id.</param>
        BaseDto RemoveEmployee(long id);
    }
}
