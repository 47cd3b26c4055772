using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Service
{
    public interface IRawGarlicStatisticsService
    {
        /// <summary>
        /// 获取统计分析信息
        /// </summary>
        /// <param name="sTime">开始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <param name="farmTypeIds">农场品种ID</param>
        /// <param name="shipperIds">批发商ID</param>
        /// <param name="shipperNames">批发商名称</param>
        /// <returns></returns>
        RawGarlicStatisticsDto GetSpecStatisticsInfo(string sTime, string eTime, string farmTypeIds, string shipperIds, string shipperNames);
    }
}
