/*
 * Adapts the remote farmer endpoints (list, paged list, single read, create, modify, remove) into
 * DTOs for the service layer. Every method makes one call on the injected IFarmerRemote and
 * applies the same transport check: no response, a request-timeout status, an expectation-failed
 * status or no body yields code 1500 with a fixed message and an otherwise empty result. Past that
 * check, the remote code and message are passed through unchanged. Payload data is mapped only
 * when the remote reports success, with nullable remote fields collapsed to their type's default.
 * Write methods return just the code, plus the message when it is not 1000.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Framework.Remote;
using Syteria.Biz.Dto.Remote;
using Syteria.Framework.Service.Annotation;

namespace Syteria.Biz.Service.Impl
{
    [ServiceAttribute(typeof(IFarmerService))]
    public class FarmerService : IFarmerService
    {
        /// <summary>
        /// Set once by the constructor and shared by all six methods; the class holds no other
        /// state.
        /// </summary>
        private IFarmerRemote farmerRemote;

        public FarmerService(IFarmerRemote farmerRemote)
        {
            this.farmerRemote = farmerRemote;
        }

        public RemoteCollection<FarmerDto> GetAll(string sTime, string eTime, string sName, long sBizCount, long eBizCount)
        {
            var dtoList = new RemoteCollection<FarmerDto>();

            var response = this.farmerRemote.GetAll(sTime, eTime, sName, sBizCount, eBizCount);

            // The transport check returns before Body is dereferenced. A non-success HTTP status
            // other than these two, when it carries a body, is judged by the remote code below.
            if (response == null || response.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || 
                response.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || 
                response.Body == null)
            {
                dtoList.Code = 1500;
                dtoList.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dtoList;
            }

            var remoteModel = response.Body;

            // The code and message are copied before the success test, so a remote error such as
            // code 1001 comes back with its message and an empty list.
            dtoList.Code = remoteModel.Code;
            dtoList.Mistake = remoteModel.Mistake;

            // Items are mapped only for code 1000. An empty remote list runs the loop zero times
            // and leaves a collection that holds the code but no farmers.
            if (remoteModel != null && remoteModel.Code == 1000)
            {
                var remoteFarmerList = remoteModel.Data;

                foreach (var remoteFarmer in remoteFarmerList)
                {
                    // Each nullable remote value becomes the default of its type when absent. For
                    // example, a farmer with a null BizCount and a BizMoney of 12.5 maps to a
                    // BizCount of 0 and a BizMoney of 12.5. Name, PhoneNumber and BizLastTime are
                    // copied as they are, nulls included.
                    var farmerDto = new FarmerDto()
                    {
                        Id = remoteFarmer.Id.GetValueOrDefault(),
                        Name = remoteFarmer.Name,
                        PhoneNumber = remoteFarmer.PhoneNumber,
                        BizCount = remoteFarmer.BizCount.GetValueOrDefault(),
                        BizVolume = remoteFarmer.BizVolume.GetValueOrDefault(),
                        BizMoney = remoteFarmer.BizMoney.GetValueOrDefault(),
                        BizLastTime = remoteFarmer.BizLastTime,
                        Enabled = remoteFarmer.Enabled.GetValueOrDefault()
                    };

                    dtoList.Add(farmerDto);
                }
            }

            return dtoList;
        }

        /// <summary>
        /// pageIndex and pageSize are passed straight to the remote without checks. The paging
        /// figures in the result come from the server's reply, not from these arguments.
        /// </summary>
        public ListPageDto<FarmerDto> GetAllByPage(string sTime, string eTime, string sName, long sBizCount, long eBizCount, int pageIndex, int pageSize)
        {
            var pageDto = new ListPageDto<FarmerDto>();
            // Items are collected into this separate list and attached to the page DTO only after
            // the whole page has been mapped.
            var dtoList = new System.Collections.Generic.List<FarmerDto>();

            var response = this.farmerRemote.GetAllByPage(sTime, eTime, sName, sBizCount, eBizCount, pageIndex, pageSize);

            if (response == null || response.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || 
                response.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || 
                response.Body == null)
            {
                pageDto.Code = 1500;
                pageDto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return pageDto;
            }

            var remoteModel = response.Body;

            pageDto.Code = remoteModel.Code;
            pageDto.Mistake = remoteModel.Mistake;

            if (remoteModel != null && remoteModel.Code == 1000)
            {
                var pageModel = remoteModel.Data;

                // When the code is 1000 but the page object is absent, Data and the paging fields
                // are left at the DTO's defaults, and the caller sees success with no page
                // contents.
                if(pageModel != null)
                {
                    // The page wrapper's own Data holds the farmer records. The per-farmer mapping
                    // matches GetAll, so a change to the fields must be made in both places.
                    var remoteFarmerList = pageModel.Data;

                    foreach (var remoteFarmer in remoteFarmerList)
                    {
                        var farmerDto = new FarmerDto()
                        {
                            Id = remoteFarmer.Id.GetValueOrDefault(),
                            Name = remoteFarmer.Name,
                            PhoneNumber = remoteFarmer.PhoneNumber,
                            BizCount = remoteFarmer.BizCount.GetValueOrDefault(),
                            BizVolume = remoteFarmer.BizVolume.GetValueOrDefault(),
                            BizMoney = remoteFarmer.BizMoney.GetValueOrDefault(),
                            BizLastTime = remoteFarmer.BizLastTime,
                            Enabled = remoteFarmer.Enabled.GetValueOrDefault()
                        };

                        dtoList.Add(farmerDto);
                    }

                    // Paging metadata is copied verbatim. For example, a reply with TotalCount 45
                    // and PageSize 20 carries whatever TotalPage the server computed, typically 3,
                    // with no recalculation here.
                    pageDto.Data = dtoList;
                    pageDto.HasNext = pageModel.HasNext;
                    pageDto.HasPrevious = pageModel.HasPrevious;
                    pageDto.TotalCount = pageModel.TotalCount;
                    pageDto.TotalPage = pageModel.TotalPage;
                    pageDto.PrePage = pageModel.PrePage;
                    pageDto.NowPage = pageModel.NowPage;
                    pageDto.PageSize = pageModel.PageSize;
                }
            }

            return pageDto;
        }

        /// <summary>
        /// Unlike the list mappings, the single-farmer read also copies Description.
        /// </summary>
        public FarmerDto GetFarmer(long id)
        {
            var dto = new FarmerDto();

            var response = this.farmerRemote.GetFarmer(id);

            if (response == null || response.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || 
                response.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || 
                response.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            var remoteModel = response.Body;

            dto.Code = remoteModel.Code;
            dto.Mistake = remoteModel.Mistake;

            // The farmer fields are filled only when Flag holds and Data is present, so a missing
            // farmer leaves Id at 0 beside the remote code.
            if (dto.Flag)
            {
                var remoteUnit = remoteModel.Data;

                if (remoteUnit != null)
                {
                    dto.Id = remoteUnit.Id.GetValueOrDefault();
                    dto.Name = remoteUnit.Name;
                    dto.PhoneNumber = remoteUnit.PhoneNumber;
                    dto.Description = remoteUnit.Description;
                    dto.BizCount = remoteUnit.BizCount.GetValueOrDefault();
                    dto.BizVolume = remoteUnit.BizVolume.GetValueOrDefault();
                    dto.BizMoney = remoteUnit.BizMoney.GetValueOrDefault();
                    dto.BizLastTime = remoteUnit.BizLastTime;
                    dto.Enabled = remoteUnit.Enabled.GetValueOrDefault();
                }
            }

            return dto;
        }

        /// <summary>
        /// CreateFarmer, ModifyFarmer and RemoveFarmer share one shape: a transport failure gives
        /// 1500, code 1000 returns the code alone, and any other code returns the code with the
        /// remote Mistake text.
        /// </summary>
        public BaseDto CreateFarmer(string farmerName, string phone, string description)
        {
            var dto = new BaseDto();

            var response = this.farmerRemote.CreateFarmer(farmerName, phone, description);

            if (response == null || response.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || 
                response.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || 
                response.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            var remoteModel = response.Body;

            // Success is decided solely by code 1000. On that path the message is never copied, so
            // a successful BaseDto keeps its default Mistake.
            if (remoteModel == null || remoteModel.Code != 1000)
            {
                dto.Code = remoteModel.Code;
                dto.Mistake = remoteModel.Mistake;
                return dto;
            }
            else
            {
                dto.Code = remoteModel.Code;
                return dto;
            }
        }

        public BaseDto ModifyFarmer(long id, string farmerName, string phone, string description)
        {
            var dto = new BaseDto();

            // The id selects the farmer to change, and the other three arguments are forwarded
            // unchanged.
            var response = this.farmerRemote.ModifyFarmer(id, farmerName, phone, description);

            if (response == null || response.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || 
                response.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || 
                response.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            var remoteModel = response.Body;

            if (remoteModel == null || remoteModel.Code != 1000)
            {
                dto.Code = remoteModel.Code;
                dto.Mistake = remoteModel.Mistake;
                return dto;
            }
            else
            {
                dto.Code = remoteModel.Code;
                return dto;
            }
        }

        public BaseDto RemoveFarmer(long id)
        {
            var dto = new BaseDto();

            // Removal sends only the id, and the outcome is reported purely through the returned
            // code.
            var response = this.farmerRemote.RemoveFarmer(id);

            if (response == null || response.HttpStatusCode == System.Net.HttpStatusCode.RequestTimeout || 
                response.HttpStatusCode == System.Net.HttpStatusCode.ExpectationFailed || 
                response.Body == null)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            var remoteModel = response.Body;

            if (remoteModel == null || remoteModel.Code != 1000)
            {
                dto.Code = remoteModel.Code;
                dto.Mistake = remoteModel.Mistake;
                return dto;
            }
            else
            {
                dto.Code = remoteModel.Code;
                return dto;
            }
        }
    }
}
