/*
 * Declares two read-only statistics calls under /api/NetGarlicStatistics. Both are filtered by a
 * time window passed as strings and return ResponseEntity<RemoteModel<T>>.
 */
using System.Collections.Generic;
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote.Annotation;
using Syteria.Framework.Remote;

namespace Syteria.Biz.Remote
{
    [HttpMapping("", "/api/NetGarlicStatistics")]
    public interface INetGarlicStatisticsRemote
    {
        /// <summary>
        /// GetSingleVolume returns a bare list of doubles, with no key tying each value to a
        /// record.
        /// </summary>
        [GetMapping(RouteName = "getSingleVolume")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<double>>> GetSingleVolume([ParamMapping("sTime")] string sTime, [ParamMapping("eTime")] string eTime);

        /// <summary>
        /// The result groups NetGarlicSpecStatisticsRM lists under string keys. Multi-value filters
        /// such as farmTypeIds and shipperIds each arrive as a single string.
        /// </summary>
        [GetMapping(RouteName = "getSpecStatisticsInfo")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<Dictionary<string, List<NetGarlicSpecStatisticsRM>>>> GetSpecStatisticsInfo([ParamMapping("sTime")] string sTime, [ParamMapping("eTime")] string eTime, [ParamMapping("farmTypeIds")] string farmTypeIds, [ParamMapping("singleVolumes")] string singleVolumes, [ParamMapping("shipperIds")] string shipperIds, [ParamMapping("shipperNames")] string shipperNames);

    }
}
