/*
 * Wraps each call on the injected broadcast remote client and turns its ResponseEntity reply into
 * a result object for the caller, so callers get a code and message instead of raw HTTP state.
 * Every method takes the same path: call the remote once; treat a null entity, a RequestTimeout or
 * ExpectationFailed status, or a null body as a transport failure with code 1500 and a fixed
 * network message; otherwise copy the remote Code and Mistake, and map payload data only on
 * success. The two filtered lists, the loop list and GetBroadcast copy the same eleven BroadcastRM
 * fields, with missing numeric values becoming zero.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;
using System.Collections.Generic;
using System.Net;

namespace Syteria.Biz.Service.Impl
{
    /// <summary>
    /// The Service attribute binds this class to IBroadcastService; the remote client passed to the
    /// constructor is the only state its methods share.
    /// </summary>
    [Service(typeof(IBroadcastService))]
    public class BroadcastService : IBroadcastService
    {

        /// <summary>
        /// Set once in the constructor and never reassigned; every public method makes exactly one
        /// call on it.
        /// </summary>
        private IBroadcastRemote broadcastRemote;

        public BroadcastService(IBroadcastRemote broadcastRemote)
        {
            this.broadcastRemote = broadcastRemote;
        }

        /// <summary>
        /// 获取广播列表
        /// </summary>
        /// <param name="content"></param>
        /// <param name="farmTypeId"></param>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <returns></returns>
        public RemoteCollection<BroadcastDto> GetCommonBroadcast(string content, long farmTypeId, string sTime, string eTime)
        {
            // Created before the remote call so that every exit, including the failure branch,
            // returns a non-null collection.
            RemoteCollection<BroadcastDto> rc = new RemoteCollection<BroadcastDto>();
            ResponseEntity<RemoteModel<List<BroadcastRM>>> entity = broadcastRemote.GetCommonBroadcast(content, farmTypeId, sTime, eTime);
            // Any other HTTP status with a non-null body, such as a server error, falls through,
            // and the remote's own Code then decides the outcome.
            if (entity == null || entity.HttpStatusCode == HttpStatusCode.RequestTimeout || entity.HttpStatusCode == HttpStatusCode.ExpectationFailed || entity.Body == null)
            {
                // 1500 is the local code for a transport failure, kept apart from the success code
                // 1000 tested below so callers can tell a network problem from a remote rejection.
                rc.Code = 1500;
                // The message says the HTTP request failed and that the network may be unstable.
                rc.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rc;
            }

            RemoteModel<List<BroadcastRM>> rm = entity.Body;

            // Code and Mistake are copied before the success test, so a remote reply with Code
            // 1001 reaches the caller as an empty collection carrying 1001 and the remote's
            // message.
            rc.Code = rm.Code;
            rc.Mistake = rm.Mistake;

            // Only Code 1000 counts as success; any other code skips the mapping and returns the
            // collection empty.
            if (rm != null && rm.Code == 1000)
            {
                // A null Data list is treated as empty, so a successful reply with no data gives
                // an empty collection with Code 1000.
                List<BroadcastRM> data = rm.Data ?? new List<BroadcastRM>();
                foreach (BroadcastRM tmp in data)
                {
                    BroadcastDto d = new BroadcastDto();
                    // GetValueOrDefault turns a missing Id into 0, as it does below for Volume and
                    // FarmTypeId; text fields and AddTime are copied as they are, nulls included.
                    d.Id = tmp.Id.GetValueOrDefault();
                    d.Content = tmp.Content;
                    d.Image = tmp.Image;
                    d.Location = tmp.Location;
                    d.Phone = tmp.Phone;
                    d.Title = tmp.Title;
                    d.Volume = tmp.Volume.GetValueOrDefault();
                    d.ImageUrl = tmp.ImageUrl;
                    d.FarmTypeId = tmp.FarmTypeId.GetValueOrDefault();
                    d.FarmTypeName = tmp.FarmTypeName;
                    d.AddTime = tmp.AddTime;
                    // Items are added in the order the remote returned them.
                    rc.Add(d);
                }
            }

            return rc;
        }

        /// <summary>
        /// 获取个人广播列表
        /// </summary>
        /// <param name="content"></param>
        /// <param name="farmTypeId"></param>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <returns></returns>
        public RemoteCollection<BroadcastDto> GetSelfBroadcast(string content, long farmTypeId, string sTime, string eTime)
        {
            RemoteCollection<BroadcastDto> rc = new RemoteCollection<BroadcastDto>();
            // Same flow and the same filters as GetCommonBroadcast, only a different remote call;
            // the mapping block is repeated in all four readers, so a new BroadcastRM field must
            // be added in each of them.
            ResponseEntity<RemoteModel<List<BroadcastRM>>> entity = broadcastRemote.GetSelfBroadcast(content, farmTypeId, sTime, eTime);
            if (entity == null || entity.HttpStatusCode == HttpStatusCode.RequestTimeout || entity.HttpStatusCode == HttpStatusCode.ExpectationFailed || entity.Body == null)
            {
                rc.Code = 1500;
                rc.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rc;
            }

            RemoteModel<List<BroadcastRM>> rm = entity.Body;

            rc.Code = rm.Code;
            rc.Mistake = rm.Mistake;

            if (rm != null && rm.Code == 1000)
            {
                List<BroadcastRM> data = rm.Data ?? new List<BroadcastRM>();
                foreach (BroadcastRM tmp in data)
                {
                    BroadcastDto d = new BroadcastDto();
                    d.Id = tmp.Id.GetValueOrDefault();
                    d.Content = tmp.Content;
                    d.Image = tmp.Image;
                    d.Location = tmp.Location;
                    d.Phone = tmp.Phone;
                    d.Title = tmp.Title;
                    d.Volume = tmp.Volume.GetValueOrDefault();
                    d.ImageUrl = tmp.ImageUrl;
                    d.FarmTypeId = tmp.FarmTypeId.GetValueOrDefault();
                    d.FarmTypeName = tmp.FarmTypeName;
                    d.AddTime = tmp.AddTime;
                    rc.Add(d);
                }
            }

            return rc;
        }

        /// <summary>
        /// 获取轮训
        /// </summary>
        /// <returns></returns>
        public RemoteCollection<BroadcastDto> GetLoopBroadcast()
        {
            RemoteCollection<BroadcastDto> rc = new RemoteCollection<BroadcastDto>();
            // Takes no filters; the failure handling and mapping match the two filtered lists.
            ResponseEntity<RemoteModel<List<BroadcastRM>>> entity = broadcastRemote.GetLoopBroadcast();
            if (entity == null || entity.HttpStatusCode == HttpStatusCode.RequestTimeout || entity.HttpStatusCode == HttpStatusCode.ExpectationFailed || entity.Body == null)
            {
                rc.Code = 1500;
                rc.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rc;
            }

            RemoteModel<List<BroadcastRM>> rm = entity.Body;

            rc.Code = rm.Code;
            rc.Mistake = rm.Mistake;

            if (rm != null && rm.Code == 1000)
            {
                List<BroadcastRM> data = rm.Data ?? new List<BroadcastRM>();
                foreach (BroadcastRM tmp in data)
                {
                    BroadcastDto d = new BroadcastDto();
                    d.Id = tmp.Id.GetValueOrDefault();
                    d.Content = tmp.Content;
                    d.Image = tmp.Image;
                    d.Location = tmp.Location;
                    d.Phone = tmp.Phone;
                    d.Title = tmp.Title;
                    d.Volume = tmp.Volume.GetValueOrDefault();
                    d.ImageUrl = tmp.ImageUrl;
                    d.FarmTypeId = tmp.FarmTypeId.GetValueOrDefault();
                    d.FarmTypeName = tmp.FarmTypeName;
                    d.AddTime = tmp.AddTime;
                    rc.Add(d);
                 }
            }

            return rc;
        }

        /// <summary>
        /// 创建广播
        /// </summary>
        /// <param name="imgSrcFile"></param>
        /// <param name="phone"></param>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <param name="farmTypeId"></param>
        /// <param name="volume"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        public BaseDto CreateBroadcast(string imgSrcFile, string phone, string title, string content, long farmTypeId, double volume, string location)
        {
            // Returns only a code and a message, no payload; the remote's Data object is ignored.
            BaseDto rc = new BaseDto();
            ResponseEntity<RemoteModel<object>> entity = broadcastRemote.CreateBroadcast(imgSrcFile, phone, title, content, farmTypeId, volume, location);
            if (entity == null || entity.HttpStatusCode == HttpStatusCode.RequestTimeout || entity.HttpStatusCode == HttpStatusCode.ExpectationFailed || entity.Body == null)
            {
                rc.Code = 1500;
                rc.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rc;
            }

            RemoteModel<object> rm = entity.Body;

            // On a non-1000 reply both Code and Mistake are copied so the caller sees the remote's
            // reason.
            if (rm == null || rm.Code != 1000)
            {
                rc.Code = rm.Code;
                rc.Mistake = rm.Mistake;
                return rc;
            }

            // On success only Code is set, so Mistake keeps whatever the new BaseDto starts with.
            rc.Code = rm.Code;

            return rc;
        }

        /// <summary>
        /// 修改广播
        /// </summary>
        /// <param name="id"></param>
        /// <param name="imgSrcFile"></param>
        /// <param name="phone"></param>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <param name="farmTypeId"></param>
        /// <param name="volume"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        public BaseDto ModifyBroadcast(long id, string imgSrcFile, string phone, string title, string content, long farmTypeId, double volume, string location)
        {
            BaseDto rc = new BaseDto();
            // Same pattern as CreateBroadcast, with the record id passed first to pick the
            // broadcast to change.
            ResponseEntity<RemoteModel<object>> entity = broadcastRemote.ModifyBroadcast(id, imgSrcFile, phone, title, content, farmTypeId, volume, location);
            if (entity == null || entity.HttpStatusCode == HttpStatusCode.RequestTimeout || entity.HttpStatusCode == HttpStatusCode.ExpectationFailed || entity.Body == null)
            {
                rc.Code = 1500;
                rc.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rc;
            }

            RemoteModel<object> rm = entity.Body;

            if (rm == null || rm.Code != 1000)
            {
                rc.Code = rm.Code;
                rc.Mistake = rm.Mistake;
                return rc;
            }

            rc.Code = rm.Code;

            return rc;
        }

        /// <summary>
        /// 加载某条记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public BroadcastDto GetBroadcast(long id)
        {
            // The DTO itself carries Code and Mistake, so on failure the caller gets a
            // BroadcastDto whose data fields stay at their initial values.
            var rc = new BroadcastDto();
            var entity = broadcastRemote.GetBroadcast(id);
            if (entity == null || entity.HttpStatusCode == HttpStatusCode.RequestTimeout || entity.HttpStatusCode == HttpStatusCode.ExpectationFailed || entity.Body == null)
            {
                rc.Code = 1500;
                rc.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rc;
            }

            RemoteModel<BroadcastRM> rm = entity.Body;

            rc.Code = rm.Code;
            rc.Mistake = rm.Mistake;

            // Fields are filled only when rc.Flag, read after Code was just copied from the reply,
            // is true.
            if (rc.Flag)
            {
                BroadcastRM data = rm.Data;

                // A successful reply with null Data still returns the remote's code, with the data
                // fields left unset.
                if (data != null)
                {
                    rc.Id = data.Id.GetValueOrDefault();
                    rc.Content = data.Content;
                    rc.Image = data.Image;
                    rc.Location = data.Location;
                    rc.Phone = data.Phone;
                    rc.Title = data.Title;
                    rc.Volume = data.Volume.GetValueOrDefault();
                    rc.ImageUrl = data.ImageUrl;
                    rc.FarmTypeId = data.FarmTypeId.GetValueOrDefault();
                    rc.FarmTypeName = data.FarmTypeName;
                    rc.AddTime = data.AddTime;
                }
            }

            return rc;
        }
    }
}
