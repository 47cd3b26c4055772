using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    public interface INetGarlicStatisticsService
    {
        /// <summary>
        /// 获取统计分析-单头规格-已有规格
        /// </summary>
        /// <param name="sTime">开始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <returns></returns>
        RemoteCollection<double> GetSingleVolume(string sTime, string eTime);

        /// <summary>
        /// 获取统计分析信息
        /// </summary>
        /// <param name="sTime">开始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <param name="farmTypeIds">农场品种ID</param>
        /// <param name="singleVolumes">单头规格</param>
        /// <param name="shipperIds">批发商ID</param>
        /// <param name="shipperNames">批发商名称</param>
        /// <returns></returns>
        NetGarlicStatisticsDto GetSpecStatisticsInfo(string sTime, string eTime, string farmTypeIds, string singleVolumes, string shipperIds,string shipperNames);
    }
}
