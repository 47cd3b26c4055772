/*
 * Exposes the membership remote calls as DTO-returning methods: checking the current membership,
 * listing member products, placing a purchase order for one, and reading an order's status. Every
 * method follows the same shape and makes one call on the injected remote. A missing response or a
 * 408 RequestTimeout or 417 ExpectationFailed status becomes code 1500 with a network-failure
 * message. Otherwise the server's Code and Mistake are copied and the payload only on success.
 * Check, Create and OrderStatus decide success through the DTO's Flag after Code is set, while
 * MemberProdctList tests Code against 1000 directly.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;
using System;
using System.Collections.Generic;

namespace Syteria.Biz.Service.Impl
{
    /// <summary>
    /// 会员服务
    /// </summary>
    [ServiceAttribute(typeof(IMemberCenterService))]
    public class MemberCenterService : IMemberCenterService
    {

        /// <summary>
        /// Set once by the constructor; the only collaborator, shared by all four methods.
        /// </summary>
        private IMemberCenterRemote memberCenterRemote;

        /// <summary>
		/// 构造函数
		/// </summary>
		public MemberCenterService(IMemberCenterRemote memberCenterRemote)
        {
            this.memberCenterRemote = memberCenterRemote;
        }

        /// <summary>
        /// 检测会员
        /// </summary>
        /// <returns></returns>
        public CheckMemberDto Check()
        {
            CheckMemberDto checkMemberDto = new CheckMemberDto();
            ResponseEntity<RemoteModel<CheckMemberRM>> responseEntity = memberCenterRemote.Check();
            // Only these transport-level outcomes are mapped to 1500; any other HTTP status falls
            // through and the code carried in the body decides the result.
            if (responseEntity == null || responseEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed)
            {
                checkMemberDto.Code = 1500;
                checkMemberDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return checkMemberDto;
            }
            RemoteModel<CheckMemberRM> remoteModel = responseEntity.Body;
            // Code and Mistake are copied whatever the outcome, so a server-side refusal reaches
            // the caller with its message and no payload.
            checkMemberDto.Code = remoteModel.Code;
            checkMemberDto.Mistake = remoteModel.Mistake;
            if (checkMemberDto.Flag)
            {
                CheckMemberRM checkMember = remoteModel.Data;
                if (checkMember != null)
                {
                    // A missing Opened value becomes its type's default instead of failing.
                    checkMemberDto.Opened = checkMember.Opened.GetValueOrDefault();
                    List<SysMemberProductRM> smpRmList = checkMember.SysMemberProductList;
                    // The list is created whenever Data is present, so callers get an empty list
                    // rather than null when the server returns no products; without Data,
                    // SysMemberProductList keeps its initial value.
                    List<SysMemberProductDto> smpDtoList = new List<SysMemberProductDto>();
                    if (smpRmList != null && smpRmList.Count > 0)
                    {
                        foreach (SysMemberProductRM smpRm in smpRmList)
                        {
                            SysMemberProductDto smpDto = new SysMemberProductDto();
                            // Fields are copied one to one; unlike Opened, none of them is
                            // defaulted here.
                            smpDto.Id = smpRm.Id;
                            smpDto.Name = smpRm.Name;
                            smpDto.ShortName = smpRm.ShortName;
                            smpDto.Recommended = smpRm.Recommended;
                            smpDto.Remark = smpRm.Remark;
                            smpDto.SalePrice = smpRm.SalePrice;
                            smpDto.SavePrice = smpRm.SavePrice;
                            smpDto.AddTime = smpRm.AddTime;
                            smpDto.LastUpdateTime = smpRm.LastUpdateTime;
                            smpDtoList.Add(smpDto);
                        }
                    }
                    checkMemberDto.SysMemberProductList = smpDtoList;
                }
            }
            return checkMemberDto;
        }


        /// <summary>
        /// 会员产品列表
        /// </summary>
        /// <returns></returns>
        public RemoteCollection<SysMemberProductDto> MemberProdctList()
        {
            RemoteCollection<SysMemberProductDto> remoteCollection = new RemoteCollection<SysMemberProductDto>();
            ResponseEntity<RemoteModel<List<SysMemberProductRM>>> responseEntity = memberCenterRemote.MemberProductList();
            if (responseEntity == null || responseEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed)
            {
                remoteCollection.Code = 1500;
                remoteCollection.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remoteCollection;
            }
            RemoteModel<List<SysMemberProductRM>> remoteModel = responseEntity.Body;
            remoteCollection.Code = remoteModel.Code;
            remoteCollection.Mistake = remoteModel.Mistake;
            // Success is tested against 1000 directly here rather than through Flag; on any other
            // code the collection stays empty but still carries the server's Code and Mistake.
            if (remoteModel != null && remoteModel.Code == 1000)
            {
                List<SysMemberProductRM> smpRmList = remoteModel.Data;
                // Each product becomes one DTO in the server's order, so three products give a
                // collection of three.
                foreach (SysMemberProductRM smpRm in smpRmList)
                {
                    SysMemberProductDto smpDto = new SysMemberProductDto();
                    smpDto.Id = smpRm.Id;
                    smpDto.Name = smpRm.Name;
                    smpDto.ShortName = smpRm.ShortName;
                    smpDto.Recommended = smpRm.Recommended;
                    smpDto.Remark = smpRm.Remark;
                    smpDto.SalePrice = smpRm.SalePrice;
                    smpDto.SavePrice = smpRm.SavePrice;
                    smpDto.AddTime = smpRm.AddTime;
                    smpDto.LastUpdateTime = smpRm.LastUpdateTime;
                    remoteCollection.Add(smpDto);
                }
            }
            return remoteCollection;
        }


        /// <summary>
        /// 购买会员产品下单
        /// </summary>
        /// <param name="memberProductId"></param>
        /// <returns></returns>
        public PurchaserMemberProductPayOrderDto Create(string memberProductId)
        {
            PurchaserMemberProductPayOrderDto purchaserMemberProductPayOrderDto = new PurchaserMemberProductPayOrderDto();
            // memberProductId is forwarded without any check; whether it names a real product is
            // left to the server.
            ResponseEntity<RemoteModel<PurchaserMemberProductPayOrderRM>> responseEntity = memberCenterRemote.Create(memberProductId);
            if (responseEntity == null || responseEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed)
            {
                purchaserMemberProductPayOrderDto.Code = 1500;
                purchaserMemberProductPayOrderDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return purchaserMemberProductPayOrderDto;
            }
            RemoteModel<PurchaserMemberProductPayOrderRM> remoteModel = responseEntity.Body;
            purchaserMemberProductPayOrderDto.Code = remoteModel.Code;
            purchaserMemberProductPayOrderDto.Mistake = remoteModel.Mistake;
            // Only a successful reply fills the order fields; on failure the caller gets the code
            // and message with Id, Sn and PayUrl left unset.
            if (purchaserMemberProductPayOrderDto.Flag)
            {
                PurchaserMemberProductPayOrderRM purchaserMemberProductPayOrderRM = remoteModel.Data;
                if (purchaserMemberProductPayOrderRM != null)
                {
                    purchaserMemberProductPayOrderDto.Id = purchaserMemberProductPayOrderRM.Id;
                    purchaserMemberProductPayOrderDto.Sn = purchaserMemberProductPayOrderRM.Sn;
                    purchaserMemberProductPayOrderDto.MemberProductName = purchaserMemberProductPayOrderRM.MemberProductName;
                    purchaserMemberProductPayOrderDto.MemberProductId = purchaserMemberProductPayOrderRM.MemberProductId;
                    purchaserMemberProductPayOrderDto.MemberProductShortName = purchaserMemberProductPayOrderRM.MemberProductShortName;
                    purchaserMemberProductPayOrderDto.SalePrice = purchaserMemberProductPayOrderRM.SalePrice;
                    purchaserMemberProductPayOrderDto.SavePrice = purchaserMemberProductPayOrderRM.SavePrice;
                    purchaserMemberProductPayOrderDto.PayChannel = purchaserMemberProductPayOrderRM.PayChannel;
                    // PayChannel and PayUrl come straight from the server; this method only
                    // returns them and does not start any payment itself.
                    purchaserMemberProductPayOrderDto.PayUrl = purchaserMemberProductPayOrderRM.PayUrl;
                }
            }
            return purchaserMemberProductPayOrderDto;
        }

        /// <summary>
        /// 获取订单状态
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public DataDto<int> OrderStatus(String orderId)
        {
            DataDto<int> dataDto = new DataDto<int>();
            // The status arrives as a bare int and its values are not interpreted here.
            ResponseEntity<RemoteModel<int>> responseEntity = memberCenterRemote.OrderStatus(orderId);
            if (responseEntity == null || responseEntity.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || responseEntity.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed)
            {
                dataDto.Code = 1500;
                dataDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dataDto;
            }
            RemoteModel<int> remoteModel = responseEntity.Body;
            dataDto.Code = remoteModel.Code;
            dataDto.Mistake = remoteModel.Mistake;
            if (dataDto.Flag)
            {
                // On failure DataValue keeps int's default 0, so a 0 is meaningful only when Flag
                // is set.
                dataDto.DataValue = remoteModel.Data;
            }
            return dataDto;
        }


    }
}
