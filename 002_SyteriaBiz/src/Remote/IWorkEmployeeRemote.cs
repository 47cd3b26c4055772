using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote.Annotation;
using Syteria.Framework.Remote;
using System.Collections.Generic;

namespace Syteria.Biz.Remote
{
    /// <summary>
    /// 员工管理Api
    /// </summary>
   
    [HttpMappingAttribute("","/api/WorkEmployee")]
    public interface IWorkEmployeeRemote
    {
        /// <summary>
        /// 获取员工列表
        /// </summary>
        /// <returns></returns>
        [GetMappingAttribute(RouteName = "getAll")]
        [HeaderMapping("Accept-Encoding","UTF-8")]
        ResponseEntity<RemoteModel<List<EmployeeRM>>> GetAll([ParamMapping("employeeCode")]string employeeCode, [ParamMapping("employeeName")]string employeeName, [ParamMapping("createTime")]string createTime);

        /// <summary>
        /// 获取员工信息
        /// </summary>
        /// <returns></returns>
        [PostMappingAttribute(RouteName = "getEmployee")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<EmployeeRM>> GetEmployee(long id);

        /// <summary>
        /// 创建员工
        /// </summary>
        /// <param name="employeeName">员工姓名</param>
        /// <param name="employeeCode">身份证号</param>
        /// <param name="sex">性别</param> 
        /// <param name="workShiftCode">班次Id</param>
        /// <param name="deptId">部门Id</param>
        /// <param name="identity">工种</param>
        /// <returns></returns>
        [PostMappingAttribute(RouteName = "createEmployee")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> CreateEmployee(
            [ParamMapping("employeeName")] string employeeName, 
            [ParamMapping("employeeCode")]string employeeCode,
            [ParamMapping("sex")]int sex,                
            [ParamMapping("workShiftCode")]string workShiftCode, 
            [ParamMapping("deptId")]long deptId, 
            [ParamMapping("identity")]int identity);

        /// <summary>
        /// 修改员工
        /// </summary>
        /// <param name="id">员工Id</param>
        /// <param name="employeeName">员工姓名</param>
        /// <param name="sex">性别</param> 
        /// <param name="workShiftCode">班次Id</param>
        /// <param name="deptId">部门Id</param>
        /// <param name="identity">工种</param>    
        /// <returns></returns>
        [PostMappingAttribute(RouteName = "modifyEmployee")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> ModifyEmployee(
          [ParamMapping("id")] long id,     
          [ParamMapping("employeeName")] string employeeName,        
          [ParamMapping("sex")]int sex,
          [ParamMapping("workShiftCode")]string workShiftCode,
          [ParamMapping("deptId")]long deptId,         
          [ParamMapping("identity")]int identity);
      
        /// <summary>
        /// 删除员工
        /// </summary>
        /// <param name="id">员工Id</param>
        /// <returns></returns>
        [PostMappingAttribute(RouteName = "removeEmployee")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemoveEmployee([ParamMapping("id")] long id);
    }
}
