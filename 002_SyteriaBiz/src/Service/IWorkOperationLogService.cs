using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// 操作记录.
    /// </summary>
    public interface IWorkOperationLogService
    {
        /// <summary>
        /// 获取操作记录列表.
        /// </summary>
        /// <param name="addTime"> 操作时间（天）.</param>
        RemoteCollection<WorkOperationLogDto> GetAll(string addTime);
    }
}
