/*
 * Fetches per-specification purchase and sale statistics for a time range and a set of filters
 * from a remote endpoint, and flattens them into one DTO. The class is registered with the service
 * framework and gets its remote client through the constructor. Its single method first turns
 * transport failures into code 1500. It then copies the remote Code and Mistake and maps two named
 * lists of nullable remote models into two DTO lists that are never null.
 */
using System.Collections.Generic;
using Syteria.Biz.Remote;
using Syteria.Biz.Dto;
using Syteria.Biz.Entity;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Dto.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;
using System.Net;

namespace Syteria.Biz.Service.Impl
{
    /// <summary>
    /// Registers this class as the implementation handed out for IRawGarlicStatisticsService.
    /// </summary>
    [ServiceAttribute(typeof(IRawGarlicStatisticsService))]
    public class RawGarlicStatisticsService : IRawGarlicStatisticsService
    {
        /// <summary>
        /// Injected remote client; it is the only data source and is not reassigned after
        /// construction.
        /// </summary>
        private IRawGarlicStatisticsRemote rawGarlicStatisticsRemote;

        public RawGarlicStatisticsService(IRawGarlicStatisticsRemote rawGarlicStatisticsRemote)
        {
            this.rawGarlicStatisticsRemote = rawGarlicStatisticsRemote;
        }

        /// <summary>
        /// All five filter arguments go to the remote call unchanged, as strings, with no parsing
        /// or validation here. The returned DTO always carries a Code; the two lists are set only
        /// when the remote call produced a body.
        /// </summary>
        public RawGarlicStatisticsDto GetSpecStatisticsInfo(string sTime, string eTime, string farmTypeIds, string shipperIds, string shipperNames)
        {
            RawGarlicStatisticsDto rawGarlicStatisticsDto = new RawGarlicStatisticsDto();
            ResponseEntity<RemoteModel<Dictionary<string, List<RawGarlicSpecStatisticsRM>>>> entityInfo = rawGarlicStatisticsRemote.GetSpecStatisticsInfo(sTime, eTime, farmTypeIds, shipperIds, shipperNames);
            // A null response, a 408 or 417 status, or a null body all count as a transport
            // failure. Any other status that comes with a body is treated as a usable reply.
            if (entityInfo == null || entityInfo.HttpStatusCode == HttpStatusCode.RequestTimeout || entityInfo.HttpStatusCode == HttpStatusCode.ExpectationFailed || entityInfo.Body == null)
            {
                rawGarlicStatisticsDto.Code = 1500;
                rawGarlicStatisticsDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rawGarlicStatisticsDto;
            }
            RemoteModel<Dictionary<string, List<RawGarlicSpecStatisticsRM>>> remoteModel = entityInfo.Body;
            // Code and Mistake are copied as they are, with no success check. A remote error code
            // therefore still reaches the list mapping below.
            rawGarlicStatisticsDto.Code = remoteModel.Code;
            rawGarlicStatisticsDto.Mistake = remoteModel.Mistake;
            Dictionary<string,List<RawGarlicSpecStatisticsRM>> data = remoteModel.Data;
            // Data must be non-null and hold both keys, because indexing a Dictionary with an
            // absent key throws KeyNotFoundException. A key mapped to null just produces an empty
            // output list.
            List<RawGarlicSpecStatisticsRM> purchaserSpecStatisticsInfo = data["PurchaserSpecStatisticsList"];
            List<RawGarlicSpecStatisticsRM> saleSpecStatisticsInfo = data["SaleSpecStatisticsList"];
            List<RawGarlicSpecStatisticsDto> purchaserSpecStatisticsList = new List<RawGarlicSpecStatisticsDto>();
            List<RawGarlicSpecStatisticsDto> saleSpecStatisticsList = new List<RawGarlicSpecStatisticsDto>();
            // Null or empty input leaves the output list empty, never null, so callers can iterate
            // both lists without checks.
            if (purchaserSpecStatisticsInfo != null && purchaserSpecStatisticsInfo.Count > 0)
            {
                foreach (RawGarlicSpecStatisticsRM rm in purchaserSpecStatisticsInfo)
                {
                    RawGarlicSpecStatisticsDto rawGarlicSpecStatisticsDto = new RawGarlicSpecStatisticsDto();
                    // GetValueOrDefault turns missing numbers into their type's default. For
                    // example, a null AvgPrice becomes 0, so a caller cannot tell an absent value
                    // from a real zero.
                    rawGarlicSpecStatisticsDto.SpecificationId = rm.SpecificationId.GetValueOrDefault();
                    rawGarlicSpecStatisticsDto.SpecificationName = rm.SpecificationName;
                    rawGarlicSpecStatisticsDto.AvgPrice = rm.AvgPrice.GetValueOrDefault();
                    rawGarlicSpecStatisticsDto.OrderCount = rm.OrderCount.GetValueOrDefault();
                    rawGarlicSpecStatisticsDto.TotalValumeTunnage = rm.TotalValumeTunnage.GetValueOrDefault();
                    rawGarlicSpecStatisticsDto.TotalVolume = rm.TotalVolume.GetValueOrDefault();
                    rawGarlicSpecStatisticsDto.TotalPrice = rm.TotalPrice.GetValueOrDefault();
                    purchaserSpecStatisticsList.Add(rawGarlicSpecStatisticsDto);
                }
            }
            if (saleSpecStatisticsInfo != null && saleSpecStatisticsInfo.Count > 0)
            {
                // Same field-by-field mapping as the purchase loop; if the DTO gains or loses a
                // field, both loops must change together.
                foreach (RawGarlicSpecStatisticsRM rm in saleSpecStatisticsInfo)
                {
                    RawGarlicSpecStatisticsDto rawGarlicSpecStatisticsDto = new RawGarlicSpecStatisticsDto();
                    rawGarlicSpecStatisticsDto.SpecificationId = rm.SpecificationId.GetValueOrDefault();
                    rawGarlicSpecStatisticsDto.SpecificationName = rm.SpecificationName;
                    rawGarlicSpecStatisticsDto.AvgPrice = rm.AvgPrice.GetValueOrDefault();
                    rawGarlicSpecStatisticsDto.OrderCount = rm.OrderCount.GetValueOrDefault();
                    rawGarlicSpecStatisticsDto.TotalValumeTunnage = rm.TotalValumeTunnage.GetValueOrDefault();
                    rawGarlicSpecStatisticsDto.TotalVolume = rm.TotalVolume.GetValueOrDefault();
                    rawGarlicSpecStatisticsDto.TotalPrice = rm.TotalPrice.GetValueOrDefault();
                    saleSpecStatisticsList.Add(rawGarlicSpecStatisticsDto);
                }
            }
            rawGarlicStatisticsDto.PurchaserSpecStatisticsList = purchaserSpecStatisticsList;
            rawGarlicStatisticsDto.SaleSpecStatisticsList = saleSpecStatisticsList;
            return rawGarlicStatisticsDto;
        }
    }
}
