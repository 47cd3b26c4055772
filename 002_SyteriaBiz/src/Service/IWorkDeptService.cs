using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// 部门管理.
    /// </summary>
    public interface IWorkDeptService
    {
        /// <summary>
        /// 获取部门列表
        /// </summary>
        /// <param name="deptName">部门名称</param>
        /// <param name="addTime">添加时间</param>
        RemoteCollection<DeptDto> GetAll(long deptId, string deptName, string addTime);

        /// <summary>
        /// 获取部门详情
        /// </summary>
        /// <param name="deptId">部门Id</param>
        DeptDto GetDept(long deptId);

        /// <summary>
        /// 创建部门
        /// </summary>
        /// <param name="deptName">部门名称</param>
        BaseDto CreateDept(string deptName);

        /// <summary>
        /// 修改部门
        /// </summary>
        /// <param name="id">部门Id</param>
        /// <param name="deptName">部门名称</param>
        BaseDto ModifyDept(long id, string deptName);

        /// <summary>
        /// 删除部门
        /// </summary>
        /// <param name="id">部门Id</param>
        BaseDto RemoveDept(long id);
    }
}
