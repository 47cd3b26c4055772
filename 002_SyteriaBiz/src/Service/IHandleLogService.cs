using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    /// <summary>
    /// 操作日志
    /// </summary>
    public interface IHandleLogService
    {
        /// <summary>
        /// 获取操作日志列表
        /// </summary>
        /// <param name="dayTime">日期</param>
        /// <param name="typeCode">日志类型条件</param>
        /// <returns></returns>
        RemoteCollection<HandleLogDto> GetAll(string dayTime,string typeCode);

        /// <summary>
        /// 获取操作日志列表
        /// </summary>
        /// <param name="dayTime">日期</param>
        /// <param name="typeCode">日志类型条件</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页数量</param>
        /// <returns></returns>
        ListPageDto<HandleLogDto> GetAllByPage(string dayTime, string typeCode, int pageIndex, int pageSize);
    }
}
