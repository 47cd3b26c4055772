/*
 * Wraps each call on the injected buyer remote client and turns its ResponseEntity reply into a
 * DTO carrying a code and message, using the same transport-failure test as the broadcast service:
 * a null entity, a RequestTimeout or ExpectationFailed status, or a null body yields code 1500
 * with a fixed network message. Otherwise the remote Code is copied, and a code other than 1000
 * also brings back the remote's Mistake. The two list readers map BuyerRM and BuyerSimpleRM items
 * into a collection, GetBuyer fills a single BuyerDto, and the create, modify and remove methods
 * return only a status.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;
using System.Net;

namespace Syteria.Biz.Service.Impl
{
    /// <summary>
    /// The Service attribute binds this class to IBuyerService; the constructor's remote client is
    /// its only state.
    /// </summary>
    [Service(typeof(IBuyerService))]
    public class BuyerService : IBuyerService
    {
        private IBuyerRemote buyerRemote;

        public BuyerService(IBuyerRemote buyerRemote)
        {
            this.buyerRemote = buyerRemote;
        }

        /// <summary>
        /// 获取所有货主列表
        /// </summary>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <param name="sName"></param>
        /// <param name="sBizCount"></param>
        /// <param name="eBizCount"></param>
        /// <returns></returns>
        public RemoteCollection<BuyerDto> GetAll(string sTime, string eTime, string sName, long sBizCount, long eBizCount)
        {
            // Created first so every exit returns a non-null collection, empty on any failure.
            RemoteCollection<BuyerDto> rc = new RemoteCollection<BuyerDto>();
            ResponseEntity<RemoteModel<System.Collections.Generic.List<BuyerRM>>> entity = 
                buyerRemote.GetAll(sTime, eTime, sName, sBizCount, eBizCount);
            // Only these transport conditions give 1500; other statuses with a body are judged by
            // the remote's Code.
            if (entity == null || entity.HttpStatusCode == HttpStatusCode.RequestTimeout || entity.HttpStatusCode == HttpStatusCode.ExpectationFailed || entity.Body == null)
            {
                rc.Code = 1500;
                rc.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rc;
            }

            RemoteModel<System.Collections.Generic.List<BuyerRM>> rm = entity.Body;

            // Code is copied before the test, so on failure the remote's code is kept; unlike the
            // broadcast readers, Mistake is copied only when the code is not 1000.
            rc.Code = rm.Code;
            if (rm == null || rm.Code != 1000)
            {
                rc.Mistake = rm.Mistake;
                return rc;
            }

            var list = rm.Data;
            // A null or empty Data list leaves an empty collection carrying Code 1000.
            if (list != null && list.Count > 0)
            {
                foreach (var item in list)
                {
                    var buyer = new BuyerDto();
                    // Missing Id, BizCount, BizMoney and BizVolume become 0; BizLastTime is copied
                    // as is. Enabled is not mapped here, while GetBuyer does map it.
                    buyer.Id = item.Id.GetValueOrDefault();
                    buyer.Name = item.Name;
                    buyer.Description = item.Description;
                    buyer.PhoneNumber = item.PhoneNumber;
                    buyer.BizCount = item.BizCount.GetValueOrDefault();
                    buyer.BizMoney = item.BizMoney.GetValueOrDefault();
                    buyer.BizVolume = item.BizVolume.GetValueOrDefault();
                    buyer.BizLastTime = item.BizLastTime;
                    // Items keep the remote's order.
                    rc.Add(buyer);
                }
            }

            return rc;
        }

        /// <summary>
        /// 仅获取货主id, 名称, 是否可用属性
        /// </summary>
        /// <returns></returns>
        public RemoteCollection<BuyerSimpleDto> GetBuyerAll()
        {
            // A lighter list holding only id, name, phone and enabled state, with the same failure
            // and success rules as GetAll.
            RemoteCollection<BuyerSimpleDto> rc = new RemoteCollection<BuyerSimpleDto>();
            ResponseEntity<RemoteModel<System.Collections.Generic.List<BuyerSimpleRM>>> entity = 
                buyerRemote.GetBuyerAll();
            if (entity == null || entity.HttpStatusCode == HttpStatusCode.RequestTimeout || entity.HttpStatusCode == HttpStatusCode.ExpectationFailed || entity.Body == null)
            {
                rc.Code = 1500;
                rc.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rc;
            }

            RemoteModel<System.Collections.Generic.List<BuyerSimpleRM>> rm = entity.Body;

            rc.Code = rm.Code;
            if (rm == null || rm.Code != 1000)
            {
                rc.Mistake = rm.Mistake;
                return rc;
            }

            var list = rm.Data;
            if (list != null && list.Count > 0)
            {
                foreach (var item in list)
                {
                    var buyer = new BuyerSimpleDto();
                    buyer.Id = item.Id.GetValueOrDefault();
                    buyer.Name = item.Name;
                    buyer.PhoneNumber = item.PhoneNumber;
                    // A missing Enabled value becomes false.
                    buyer.Enabled = item.Enabled.GetValueOrDefault();
                    rc.Add(buyer);
                }
            }

            return rc;
        }

        /// <summary>
        /// 加载某个货主信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public BuyerDto GetBuyer(long id)
        {
            // The DTO carries its own Code and Mistake, so on failure its buyer fields stay at
            // their initial values.
            var rc = new BuyerDto();
            ResponseEntity<RemoteModel<BuyerRM>> entity = buyerRemote.GetBuyer(id);
            if (entity == null || entity.HttpStatusCode == HttpStatusCode.RequestTimeout || entity.HttpStatusCode == HttpStatusCode.ExpectationFailed || entity.Body == null)
            {
                rc.Code = 1500;
                rc.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rc;
            }

            RemoteModel<BuyerRM> rm = entity.Body;

            // Unlike the list readers, Mistake is copied on every reply that gets this far,
            // success included.
            rc.Code = rm.Code;
            rc.Mistake = rm.Mistake;

            // Fields are filled only when rc.Flag, read after Code was copied from the reply, is
            // true.
            if (rc.Flag)
            {
                BuyerRM data = rm.Data;
                
                // A successful reply with null Data returns the remote's code with the buyer
                // fields left unset.
                if (data != null)
                {
                    rc.Id = data.Id.GetValueOrDefault();
                    rc.Name = data.Name;
                    rc.PhoneNumber = data.PhoneNumber;
                    rc.Description = data.Description;
                    rc.BizCount = data.BizCount.GetValueOrDefault();
                    rc.BizVolume = data.BizVolume.GetValueOrDefault();
                    rc.BizMoney = data.BizMoney.GetValueOrDefault();
                    rc.BizLastTime = data.BizLastTime;
                    // GetBuyer is the only buyer mapping here that copies Enabled into BuyerDto.
                    rc.Enabled = data.Enabled.GetValueOrDefault();
                }
            }
            return rc;
        }

        /// <summary>
        /// 创建货主
        /// </summary>
        /// <param name="buyerName"></param>
        /// <param name="phone"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public BaseDto CreateBuyer(string buyerName, string phone, string description)
        {
            // Returns only a status; any Data in the remote reply is ignored.
            BaseDto rc = new BaseDto();
            ResponseEntity<RemoteModel<object>> entity = buyerRemote.CreateBuyer(buyerName, phone, description);
            if (entity == null || entity.HttpStatusCode == HttpStatusCode.RequestTimeout || entity.HttpStatusCode == HttpStatusCode.ExpectationFailed || entity.Body == null)
            {
                rc.Code = 1500;
                rc.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return rc;
            }

            RemoteModel<object> rm = entity.Body;

            // Any code other than 1000 returns with the remote's Code and Mistake.
            if (rm == null || rm.Code != 1000)
            {
                rc.Code = rm.Code;
                rc.Mistake = rm.Mistake;
                return rc;
            }

            // On success only Code 1000 is set and Mistake keeps the new BaseDto's starting value.
            rc.Code = rm.Code;

            return rc;
        }

        /// <summary>
        /// 修改货主信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="buyerName"></param>
        /// <param name="phone"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public BaseDto ModifyBuyer(long id, string buyerName, string phone, string description)
        {
            BaseDto rc = new BaseDto();
            // Same status-only pattern as CreateBuyer, with the buyer id passed first to pick the
            // record.
            ResponseEntity<RemoteModel<object>> entity = buyerRemote.ModifyBuyer(id, buyerName, phone, description);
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
        /// 删除货主
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public BaseDto RemoveBuyer(long id)
        {
            BaseDto rc = new BaseDto();
            // Sends only the id; the result follows the same 1500, remote-failure and 1000
            // branches as the other status methods.
            ResponseEntity<RemoteModel<object>> entity = buyerRemote.RemoveBuyer(id);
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
    }
}
