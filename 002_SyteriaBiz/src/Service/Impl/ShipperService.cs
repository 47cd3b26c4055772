/*
 * Wraps the shipper remote client so that each shipper query or change returns a DTO carrying a
 * result code and message instead of a raw HTTP response. Each public method makes one
 * IShipperRemote call. A null response, a 408 RequestTimeout, a 417 ExpectationFailed or a null
 * body becomes code 1500 with a fixed network-failure message. Otherwise the remote Code and
 * Mistake are carried over, and the payload is copied into DTOs only when Code is 1000. The
 * injected remote client is the only state, so calls share nothing else and need no particular
 * order.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Framework.Service.Annotation;
using System.Collections.Generic;
using System.Net;

namespace Syteria.Biz.Service.Impl
{
    /// <summary>
    /// 配送点服务接口实现
    /// </summary>
    [Service(typeof(IShipperService))]
    public class ShipperService : IShipperService
    {
        /// <summary>
        /// 配送点远程调用
        /// </summary>
        private IShipperRemote shipperRemote;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="shipperRemote"></param>
        public ShipperService(IShipperRemote shipperRemote)
        {
            // This is the only field and is set once here. Each method below makes exactly one
            // call through it.
            this.shipperRemote = shipperRemote;
        }

        /// <summary>
        /// 获取配送点列表
        /// </summary>
        /// <param name="shipperName">配送点名称</param>
        /// <param name="enabled">是否有效</param>
        /// <returns></returns>
        public RemoteCollection<ShipperDto> GetShippers(string shipperName = null, bool? enabled = null)
        {
            // The same object is both the item list and the status carrier, so callers should read
            // Code before trusting the items. It starts empty, so a failed call returns no items.
            RemoteCollection<ShipperDto> remoteCollection = new RemoteCollection<ShipperDto>();

            //HTTP响应实体
            var entity = shipperRemote.GetAll(shipperName, enabled);
            //判断是否请求超时或服务器报错
            if (entity == null || entity.HttpStatusCode == HttpStatusCode.RequestTimeout || entity.HttpStatusCode == HttpStatusCode.ExpectationFailed || entity.Body == null)
            {
                //1500 HTTP请求失败
                remoteCollection.Code = 1500;
                // The message says the HTTP request failed, probably because of an unstable
                // network. Every method uses this text with code 1500, so callers can tell
                // transport failures apart from codes returned by the remote side.
                remoteCollection.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remoteCollection;
            }

            RemoteModel<List<ShipperRM>> resultEntity = entity.Body;
            // Code and Mistake are copied before the success check. Any code other than 1000
            // therefore reaches the caller with its message and an empty list.
            remoteCollection.Code = resultEntity.Code;
            remoteCollection.Mistake = resultEntity.Mistake;

            //数据处理
            if (resultEntity != null && resultEntity.Code == 1000)
            {
                List<ShipperRM> shipperRMList = resultEntity.Data;
                // A success with null Data yields an empty collection with code 1000 rather than
                // an exception.
                if (shipperRMList != null)
                foreach (var item in shipperRMList)
                {
                    ShipperDto shipperDto = new ShipperDto();
                    // A null Id becomes 0 and a null Enabled becomes false, so DTO consumers never
                    // see null in these two fields. Name, phone, username, address and add time
                    // are copied as they are.
                    shipperDto.Id = item.Id.GetValueOrDefault();
                    shipperDto.Name = item.Name;
                    shipperDto.PhoneNumber = item.PhoneNumber;
                    shipperDto.Username = item.Username;
                    shipperDto.Address = item.Address;
                    shipperDto.AddTime = item.AddTime;
                    shipperDto.Enabled = item.Enabled.GetValueOrDefault();
                    // Items are appended in the order the remote list returned them.
                    remoteCollection.Add(shipperDto);
                }
            }

            return remoteCollection;
        }

        /// <summary>
        /// 获取配送点【分页】列表
        /// </summary>
        /// <param name="shipperName">配送点名称</param>
        /// <param name="enabled">是否有效</param>
        /// <param name="pageIndex">页码索引</param>
        /// <param name="pageSize">页面大小</param>
        /// <returns></returns>
        public ListPageDto<ShipperDto> GetShipperByPage(string shipperName, bool? enabled, int pageIndex, int pageSize)
        {
            // Paging fields are filled only on the success path. After a transport failure the
            // caller gets only Code 1500 and the message, and Data and the paging properties keep
            // their defaults.
            ListPageDto<ShipperDto> listPageDto = new ListPageDto<ShipperDto>();
            // The items are collected here first and attached as Data only after every row has
            // been converted.
            RemoteCollection<ShipperDto> remoteCollection = new RemoteCollection<ShipperDto>();

            //HTTP响应实体
            var entity = shipperRemote.GetAllByPage(shipperName, enabled, pageIndex, pageSize);
            //判断请求是否超时或服务器报错
            if (entity == null || entity.HttpStatusCode == HttpStatusCode.RequestTimeout || entity.HttpStatusCode == HttpStatusCode.ExpectationFailed || entity.Body == null)
            {
                //1500 HTTP请求失败
                listPageDto.Code = 1500;
                listPageDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return listPageDto;
            }

            //remote.Entity.RemoteModel
            RemoteModel<ListPageRM<ShipperRM>> remoteModel = entity.Body;
            // As in GetShippers, the remote Code and Mistake are passed on before the 1000 check,
            // so a remote error comes back with its message and no page data.
            listPageDto.Code = remoteModel.Code;
            listPageDto.Mistake = remoteModel.Mistake;

            //数据处理
            if (remoteModel != null && remoteModel.Code == 1000)
            {
                //remote.Entity.ListPageRM
                ListPageRM<ShipperRM> remoteListPage = remoteModel.Data;
                // A success with a null page leaves Data and all paging fields at their defaults
                // while Code stays 1000.
                if (remoteListPage != null)
                {
                    //remote.Entity.ShipperRM
                    List<ShipperRM> remoteShipperList = remoteListPage.Data;

                    // Rows use the same mapping as GetShippers, so a null Id becomes 0 and a null
                    // Enabled becomes false.
                    foreach (var item in remoteShipperList)
                    {
                        ShipperDto shipperDto = new ShipperDto();
                        shipperDto.Id = item.Id.GetValueOrDefault();
                        shipperDto.Name = item.Name;
                        shipperDto.PhoneNumber = item.PhoneNumber;
                        shipperDto.Username = item.Username;
                        shipperDto.Address = item.Address;
                        shipperDto.AddTime = item.AddTime;
                        shipperDto.Enabled = item.Enabled.GetValueOrDefault();
                        remoteCollection.Add(shipperDto);
                    }

                    listPageDto.Data = remoteCollection;
                    // The paging metadata is copied unchanged from the remote page rather than
                    // recomputed from pageIndex and pageSize. A request for page 3 with size 20
                    // reports whatever NowPage, TotalPage and TotalCount the remote side returned.
                    listPageDto.HasNext = remoteListPage.HasNext;
                    listPageDto.HasPrevious = remoteListPage.HasPrevious;
                    listPageDto.TotalCount = remoteListPage.TotalCount;
                    listPageDto.TotalPage = remoteListPage.TotalPage;
                    listPageDto.PrePage = remoteListPage.PrePage;
                    listPageDto.NowPage = remoteListPage.NowPage;
                    listPageDto.PageSize = remoteListPage.PageSize;
                }
            }

            return listPageDto;
        }

        /// <summary>
        /// 获取配送点【可过滤、不分页】列表
        /// </summary>
        /// <param name="shipperName">配送点名称</param>
        /// <param name="enabled">是否有效</param>
        /// <param name="pageIndex">页码索引</param>
        /// <param name="pageSize">页面大小</param>
        /// <returns></returns>
        public RemoteCollection<ShipperDto> GetShippers(string shipperName, bool? enabled, int pageIndex, int pageSize)
        {
            // This follows the same flow as the optional-argument overload. It calls GetAll with
            // the name and enabled filters and returns the whole filtered list in one collection.
            RemoteCollection<ShipperDto> remoteCollection = new RemoteCollection<ShipperDto>();

            //HTTP响应实体
            var entity = shipperRemote.GetAll(shipperName, enabled);
            //判断是否请求超时或服务器报错
            if (entity == null || entity.HttpStatusCode == HttpStatusCode.RequestTimeout || entity.HttpStatusCode == HttpStatusCode.ExpectationFailed || entity.Body == null)
            {
                //1500 HTTP请求失败
                remoteCollection.Code = 1500;
                remoteCollection.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remoteCollection;
            }

            RemoteModel<List<ShipperRM>> resultEntity = entity.Body;
            // The remote Code and Mistake are carried over before the 1000 check, so a remote
            // error returns its message with an empty list.
            remoteCollection.Code = resultEntity.Code;
            remoteCollection.Mistake = resultEntity.Mistake;

            //数据处理
            if (resultEntity != null && resultEntity.Code == 1000)
            {
                List<ShipperRM> shipperRMList = resultEntity.Data;
                // A success with null Data gives an empty collection rather than an exception.
                if (shipperRMList != null)
                foreach (var item in shipperRMList)
                {
                    ShipperDto shipperDto = new ShipperDto();
                    shipperDto.Id = item.Id.GetValueOrDefault();
                    shipperDto.Name = item.Name;
                    shipperDto.PhoneNumber = item.PhoneNumber;
                    shipperDto.Username = item.Username;
                    shipperDto.Address = item.Address;
                    shipperDto.AddTime = item.AddTime;
                    shipperDto.Enabled = item.Enabled.GetValueOrDefault();
                    // The field mapping matches the other list methods, including 0 for a null Id
                    // and false for a null Enabled.
                    remoteCollection.Add(shipperDto);
                }
            }

            return remoteCollection;
        }

        /// <summary>
        /// 获取配送点详情
        /// </summary>
        /// <param name="id">配送点编号</param>
        /// <returns></returns>
        public ShipperDto GetShipper(long id)
        {
            // A single DTO carries both status and shipper data. On any failure its Id stays 0 and
            // the other data fields keep their defaults.
            ShipperDto shipperDto = new ShipperDto();

            //HTTP响应实体
            var entity = shipperRemote.GetShipper(id);
            //判断是否请求超时或服务器报错
            if (entity == null || entity.HttpStatusCode == HttpStatusCode.RequestTimeout || entity.HttpStatusCode == HttpStatusCode.ExpectationFailed || entity.Body == null)
            {
                //1500 HTTP请求失败
                shipperDto.Code = 1500;
                shipperDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return shipperDto;
            }

            RemoteModel<ShipperRM> resultEntity = entity.Body;
            // Status is copied before the 1000 check, so a remote error such as an unknown id
            // reaches the caller through Code and Mistake.
            shipperDto.Code = resultEntity.Code;
            shipperDto.Mistake = resultEntity.Mistake;

            //数据处理
            if (resultEntity != null && resultEntity.Code == 1000)
            {
                ShipperRM shipperRM = resultEntity.Data;
                // A success with null Data leaves the data fields at their defaults. Callers then
                // see code 1000 with Id 0.
                if (shipperRM != null)
                {
                    shipperDto.Id = shipperRM.Id.GetValueOrDefault();
                    shipperDto.Name = shipperRM.Name;
                    shipperDto.PhoneNumber = shipperRM.PhoneNumber;
                    shipperDto.Username = shipperRM.Username;
                    shipperDto.Address = shipperRM.Address;
                    shipperDto.AddTime = shipperRM.AddTime;
                    // As in the list methods, a null Id becomes 0 and a null Enabled becomes
                    // false.
                    shipperDto.Enabled = shipperRM.Enabled.GetValueOrDefault();
                }
            }

            return shipperDto;
        }

        /// <summary>
        /// 新增配送点
        /// </summary>
        /// <param name="shipperName">配送点名称</param>
        /// <param name="phone">联系电话</param>
        /// <param name="address">地址</param>
        /// <param name="enabled">是否有效</param>
        /// <returns></returns>
        public BaseDto CreateShipper(string shipperName, string phone, string address, bool enabled)
        {
            // BaseDto carries only status. The body is typed RemoteModel<object>, and nothing from
            // its Data is read back.
            BaseDto baseDto = new BaseDto();

            //HTTP响应实体
            var entity = shipperRemote.CreateShipper(shipperName, phone, address, enabled);
            //判断是否请求超时或服务器报错
            if (entity == null || entity.HttpStatusCode == HttpStatusCode.RequestTimeout || entity.HttpStatusCode == HttpStatusCode.ExpectationFailed || entity.Body == null)
            {
                //1500 HTTP请求失败
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }

            RemoteModel<object> resultEntity = entity.Body;
            // Any code other than 1000 returns the remote Code and Mistake together, unlike the
            // success path below.
            if (resultEntity == null || resultEntity.Code != 1000)
            {
                baseDto.Code = resultEntity.Code;
                baseDto.Mistake = resultEntity.Mistake;
                return baseDto;
            }

            //数据处理
            baseDto.Code = resultEntity.Code;
            // On success only Code, which is 1000 here, is set, so Mistake keeps whatever default
            // BaseDto gives it.
            return baseDto;
        }

        /// <summary>
        /// 修改配送点
        /// </summary>
        /// <param name="id">配送点编号</param>
        /// <param name="shipperName">配送点名称</param>
        /// <param name="phone">联系电话</param>
        /// <param name="address">地址</param>
        /// <param name="enabled">是否有效</param>
        /// <returns></returns>
        public BaseDto ModifyShipper(long id, string shipperName, string phone, string address, bool enabled)
        {
            // This has the same shape as CreateShipper, with the shipper id passed first so the
            // remote side can identify the record to change.
            BaseDto baseDto = new BaseDto();

            //HTTP响应实体
            var entity = shipperRemote.ModifyShipper(id, shipperName, phone, address, enabled);
            //判断是否请求超时或服务器报错
            if (entity == null || entity.HttpStatusCode == HttpStatusCode.RequestTimeout || entity.HttpStatusCode == HttpStatusCode.ExpectationFailed || entity.Body == null)
            {
                //1500 HTTP请求失败
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }

            RemoteModel<object> resultEntity = entity.Body;
            // Any code other than 1000 returns the remote Code and its Mistake message unchanged.
            if (resultEntity == null || resultEntity.Code != 1000)
            {
                baseDto.Code = resultEntity.Code;
                baseDto.Mistake = resultEntity.Mistake;
                return baseDto;
            }

            //数据处理
            baseDto.Code = resultEntity.Code;
            // On success only Code 1000 is returned, and the changed record is not read back.
            return baseDto;
        }

        /// <summary>
        /// 删除配送点
        /// </summary>
        /// <param name="id">配送点编号</param>
        /// <returns></returns>
        public BaseDto DeleteShipper(long id)
        {
            // This has the same shape as CreateShipper, with only the id sent.
            BaseDto baseDto = new BaseDto();

            //HTTP响应实体
            var entity = shipperRemote.DeleteShipper(id);
            //判断是否请求超时或服务器报错
            if (entity == null || entity.HttpStatusCode == HttpStatusCode.RequestTimeout || entity.HttpStatusCode == HttpStatusCode.ExpectationFailed || entity.Body == null)
            {
                //1500 HTTP请求失败
                baseDto.Code = 1500;
                baseDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return baseDto;
            }

            RemoteModel<object> resultEntity = entity.Body;
            // Any code other than 1000 returns the remote Code and Mistake, so callers can show
            // the reason a delete was refused.
            if (resultEntity == null || resultEntity.Code != 1000)
            {
                baseDto.Code = resultEntity.Code;
                baseDto.Mistake = resultEntity.Mistake;
                return baseDto;
            }

            //数据处理
            baseDto.Code = resultEntity.Code;
            // On success only Code 1000 is set, and Mistake keeps its default.
            return baseDto;
        }
    }
}
