using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote.Annotation;
using Syteria.Framework.Remote;
using System.Collections.Generic;

namespace Syteria.Biz.Remote
{
    /// <summary>
    /// 员工工资Api
    /// </summary>
   
    [HttpMappingAttribute("","/api/WorkEmployeeSalary")]
    public interface IWorkEmployeeSalaryRemote
    {
        /// <summary>
        /// 获取员工工资列表
        /// </summary>
        /// <returns></returns>
        [GetMappingAttribute(RouteName = "getEmployeeSalary")]
        [HeaderMapping("Accept-Encoding","UTF-8")]
        ResponseEntity<RemoteModel<List<WorkEmployeeSalaryRM>>> GetEmployeeSalary([ParamMapping("sTime")]string sTime, [ParamMapping("eTime")]string eTime);
    }
}
