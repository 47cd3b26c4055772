/*
 * Declares one call that fetches the home page report as a HomeDto.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    public interface IHomeService
    {
        /// <summary>
        /// 获取报表
        /// </summary>
        /// <returns></returns>
        HomeDto getHomeReport();

    }
}
