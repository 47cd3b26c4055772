using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote.Annotation;
using Syteria.Framework.Remote;
using System.Collections.Generic;

namespace Syteria.Biz.Remote
{
    /// <summary>
    /// 管理日志Api
    /// </summary>
   
    [HttpMappingAttribute("","/api/WorkOperationLog")]
    public interface IWorkOperationLogRemote
    {
        /// <summary>
        /// 获取日志列表
        /// </summary>
        /// <returns></returns>
        [GetMappingAttribute(RouteName = "getAll")]
        [HeaderMapping("Accept-Encoding","UTF-8")]
        ResponseEntity<RemoteModel<List<WorkOperationLogRM>>> GetAll([ParamMapping("addTime")]string addTime);
    }
}
