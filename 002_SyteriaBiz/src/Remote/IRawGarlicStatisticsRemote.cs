/*
 * Declares one unpaged statistics call under /api/RawGarlicStatistics. It filters by time range,
 * farm type ids and shippers, and returns Dictionary<string, List<RawGarlicSpecStatisticsRM>>,
 * which groups statistic rows under string keys.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System.Collections.Generic;

namespace Syteria.Biz.Remote
{
    [HttpMapping("", "/api/RawGarlicStatistics")]
    public interface IRawGarlicStatisticsRemote
    {
        [GetMapping(RouteName = "getSpecStatisticsInfo")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<Dictionary<string, List<RawGarlicSpecStatisticsRM>>>> GetSpecStatisticsInfo(
            [ParamMapping("sTime")] string sTime,
            [ParamMapping("eTime")] string eTime,
            [ParamMapping("farmTypeIds")]string farmTypeIds,
            [ParamMapping("shipperIds")] string shipperIds,
            [ParamMapping("shipperNames")] string shipperNames);
    }
}
