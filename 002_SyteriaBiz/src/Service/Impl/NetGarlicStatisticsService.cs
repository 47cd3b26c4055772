/*
 * Wraps two statistics calls on the injected remote and turns each HTTP response into a result the
 * caller checks through Code and Mistake. Both methods share one gate: a null response, a
 * RequestTimeout or ExpectationFailed status, or a null body all become code 1500 with a fixed
 * network message, and no data. Past that gate, GetSingleVolume passes through the remote's code
 * and fills its list only when that code is 1000. GetSpecStatisticsInfo copies the remote's code
 * and message without a success check, then splits a keyed dictionary into purchaser and sale
 * lists of DTOs. The only state is the remote, set once by the constructor.
 */
using System.Collections.Generic;
using Syteria.Framework.Service.Annotation;
using Syteria.Biz.Remote;
using System.Net;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;

namespace Syteria.Biz.Service.Impl
{
    /// <summary>
    /// Registered through the Service attribute as the implementation of
    /// INetGarlicStatisticsService; each call is independent and reads nothing but the injected
    /// remote.
    /// </summary>
    [Service(typeof(INetGarlicStatisticsService))]
    public class NetGarlicStatisticsService:INetGarlicStatisticsService
    {
        #region Autowired
        /// <summary>
        /// Assigned only in the constructor and shared by both methods; a null remote would fail on
        /// the first call.
        /// </summary>
        INetGarlicStatisticsRemote netGarlicStatisticsRemote;
        public NetGarlicStatisticsService(INetGarlicStatisticsRemote netGarlicStatisticsRemote)
        {
            this.netGarlicStatisticsRemote = netGarlicStatisticsRemote;
        }
        #endregion Autowired

        #region 根据开始时间，结束时间获取统计网大蒜单倍产量数据
        /// <summary>
        /// 根据开始时间，结束时间获取统计网大蒜单倍产量数据
        /// </summary>
        /// <param name="sTime">开始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <returns></returns>
        public RemoteCollection<double> GetSingleVolume(string sTime, string eTime)
        {
            // Starts empty, so every early return hands back a collection with no items and only
            // Code and Mistake set.
            RemoteCollection<double> remoteData = new RemoteCollection<double>();
            ResponseEntity<RemoteModel<List<double>>> responseEntity = netGarlicStatisticsRemote.GetSingleVolume(sTime, eTime);
            // Only these conditions count as a transport failure; any other status, such as 500
            // with a body, falls through and is judged by the body's own Code.
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                remoteData.Code = 1500;
                remoteData.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remoteData;
            }
            RemoteModel<List<double>> remoteMode = responseEntity.Body;

            // The remote code is copied before the check, so both the error path and the success
            // path report it unchanged.
            remoteData.Code = remoteMode.Code;
            // Any code other than 1000 returns the empty collection with the remote's code and
            // message; for example a remote code of 1001 gives Code 1001 and no items.
            if (remoteMode == null || remoteMode.Code != 1000)
            {
                remoteData.Code = remoteMode.Code;
                remoteData.Mistake = remoteMode.Mistake;
                return remoteData;
            }
            List<double> datas = remoteMode.Data;
            // A code of 1000 with null Data still counts as success and returns an empty
            // collection.
            if (datas != null)
            {
                remoteData.AddRange(datas);
            }
            return remoteData;
        }
        #endregion 根据开始时间，结束时间获取统计网大蒜单倍产量数据

        #region 根据开始时间，结束时间，农残类型，规格，采购商或是供应商的统计规格数据
        /// <summary>
        /// 根据开始时间，结束时间，农残类型，规格，采购商或是供应商的统计规格数据
        /// </summary>
        /// <param name="sTime">开始时间</param>
        /// <param name="eTime">结束时间</param>
        /// <param name="farmTypeIds">农残类型数组，如（1,2,3）</param>
        /// <param name="singleVolumes">规格数组，如(5000,5500)</param>
        /// <param name="shipperIds">供应商数组用户ID，如(11212,11213)</param>
        /// <param name="shipperNames">供应商数组用户名称</param>
        /// <returns></returns>
        public NetGarlicStatisticsDto GetSpecStatisticsInfo(string sTime, string eTime, string farmTypeIds, string singleVolumes, string shipperIds, string shipperNames)
        {
            // Its two lists stay unset until the end of the method, so any early return leaves
            // them null.
            NetGarlicStatisticsDto netGarlicStatisticsDto = new NetGarlicStatisticsDto();

            ResponseEntity<RemoteModel<Dictionary<string, List<NetGarlicSpecStatisticsRM>>>> responseEntity = netGarlicStatisticsRemote.GetSpecStatisticsInfo(sTime, eTime, farmTypeIds,singleVolumes, shipperIds, shipperNames);
            // Same transport gate as GetSingleVolume: these cases give code 1500 and no lists.
            if (responseEntity == null || responseEntity.HttpStatusCode == HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == HttpStatusCode.ExpectationFailed || responseEntity.Body == null)
            {
                netGarlicStatisticsDto.Code = 1500;
                netGarlicStatisticsDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return netGarlicStatisticsDto;
            }

            RemoteModel<Dictionary<string, List<NetGarlicSpecStatisticsRM>>> remoteModel = responseEntity.Body;
            // Code and Mistake are copied without checking for 1000, so data present under any
            // code is still mapped below.
            netGarlicStatisticsDto.Code = remoteModel.Code;
            netGarlicStatisticsDto.Mistake = remoteModel.Mistake;

            Dictionary<string, List<NetGarlicSpecStatisticsRM>> remoteData = remoteModel.Data;
            // With no Data the DTO keeps the remote's code and message, and both lists stay null
            // because the assignments at the end are skipped.
            if (remoteData == null)
            {
                return netGarlicStatisticsDto;
            }
            // Both keys must exist: the Dictionary indexer throws KeyNotFoundException for a
            // missing key, while a key that maps to null is handled by the checks below.
            List<NetGarlicSpecStatisticsRM> purchaserSpecStatisticsRMList = remoteData["PurchaserSpecStatisticsList"];
            List<NetGarlicSpecStatisticsRM> saleSpecStatisticsRMList = remoteData["SaleSpecStatisticsList"];

            // Created empty, so once Data is present each list on the result is non-null, even
            // when the remote sent none for that side.
            List<NetGarlicSpecStatisticsDto> purchaserSpecStatisticsDtoList = new List<NetGarlicSpecStatisticsDto>();
            List<NetGarlicSpecStatisticsDto> saleSpecStatisticsDtoList = new List<NetGarlicSpecStatisticsDto>();

            if (purchaserSpecStatisticsRMList!=null && purchaserSpecStatisticsRMList.Count>0)
            {
                foreach(NetGarlicSpecStatisticsRM netGarlicSpecStatisticsRM in purchaserSpecStatisticsRMList)
                {
                    NetGarlicSpecStatisticsDto netGarlicSpecStatisticsDto = new NetGarlicSpecStatisticsDto();
                    // GetValueOrDefault turns each missing number into zero, so a missing AvgPrice
                    // reads as 0 and cannot be told apart from a real 0.
                    netGarlicSpecStatisticsDto.SpecificationId = netGarlicSpecStatisticsRM.SpecificationId.GetValueOrDefault();
                    netGarlicSpecStatisticsDto.SpecificationName = netGarlicSpecStatisticsRM.SpecificationName;
                    netGarlicSpecStatisticsDto.Amount = netGarlicSpecStatisticsRM.Amount.GetValueOrDefault();
                    netGarlicSpecStatisticsDto.AvgPrice = netGarlicSpecStatisticsRM.AvgPrice.GetValueOrDefault();
                    netGarlicSpecStatisticsDto.OrderCount = netGarlicSpecStatisticsRM.OrderCount.GetValueOrDefault();
                    netGarlicSpecStatisticsDto.TotalValumeTunnage = netGarlicSpecStatisticsRM.TotalValumeTunnage.GetValueOrDefault();
                    netGarlicSpecStatisticsDto.TotalVolume = netGarlicSpecStatisticsRM.TotalVolume.GetValueOrDefault();
                    netGarlicSpecStatisticsDto.TotalPrice = netGarlicSpecStatisticsRM.TotalPrice.GetValueOrDefault();
                    netGarlicSpecStatisticsDto.RemainVolume = netGarlicSpecStatisticsRM.RemainVolume.GetValueOrDefault();
                    purchaserSpecStatisticsDtoList.Add(netGarlicSpecStatisticsDto);

                }

            }

            if (saleSpecStatisticsRMList != null && saleSpecStatisticsRMList.Count > 0)
            {
                // Mirrors the purchaser mapping field for field; a field added to one loop must be
                // added to the other to keep the two lists alike.
                foreach (NetGarlicSpecStatisticsRM netGarlicSpecStatisticsRM in saleSpecStatisticsRMList)
                {
                    NetGarlicSpecStatisticsDto netGarlicSpecStatisticsDto = new NetGarlicSpecStatisticsDto();
                    netGarlicSpecStatisticsDto.SpecificationId = netGarlicSpecStatisticsRM.SpecificationId.GetValueOrDefault();
                    netGarlicSpecStatisticsDto.SpecificationName = netGarlicSpecStatisticsRM.SpecificationName;
                    netGarlicSpecStatisticsDto.Amount = netGarlicSpecStatisticsRM.Amount.GetValueOrDefault();
                    netGarlicSpecStatisticsDto.AvgPrice = netGarlicSpecStatisticsRM.AvgPrice.GetValueOrDefault();
                    netGarlicSpecStatisticsDto.OrderCount = netGarlicSpecStatisticsRM.OrderCount.GetValueOrDefault();
                    netGarlicSpecStatisticsDto.TotalValumeTunnage = netGarlicSpecStatisticsRM.TotalValumeTunnage.GetValueOrDefault();
                    netGarlicSpecStatisticsDto.TotalVolume = netGarlicSpecStatisticsRM.TotalVolume.GetValueOrDefault();
                    netGarlicSpecStatisticsDto.TotalPrice = netGarlicSpecStatisticsRM.TotalPrice.GetValueOrDefault();
                    netGarlicSpecStatisticsDto.RemainVolume = netGarlicSpecStatisticsRM.RemainVolume.GetValueOrDefault();
                    saleSpecStatisticsDtoList.Add(netGarlicSpecStatisticsDto);

                }

            }

            // Assigned only here, after both loops, so a caller sees either both lists or neither.
            netGarlicStatisticsDto.PurchaserSpecStatisticsList = purchaserSpecStatisticsDtoList;
            netGarlicStatisticsDto.SaleSpecStatisticsList = saleSpecStatisticsDtoList;

            return netGarlicStatisticsDto;
        }
        #endregion 根据开始时间，结束时间，农残类型，规格，采购商或是供应商的统计规格数据

    }
}
