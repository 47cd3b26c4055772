/*
 * Builds the dashboard report by calling IHomeRemote.GetHomeReport once and flattening its payload
 * into a HomeDto. A missing response, a request-timeout status, an expectation-failed status or a
 * missing body gives code 1500 with a fixed message. Otherwise the remote code and message are
 * copied, and the payload is mapped whenever it is present, without checking the remote code
 * first. The payload supplies today, yesterday and year totals plus five nested lists: weekly unit
 * prices, recent business counts, and three per-specification volume lists. Each list is converted
 * item by item before all five are attached to the DTO together.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Framework.Remote;
using Syteria.Biz.Dto.Remote;
using Syteria.Framework.Service.Annotation;

namespace Syteria.Biz.Service.Impl
{
    [ServiceAttribute(typeof(IHomeService))]
    public class HomeService : IHomeService
    {
        /// <summary>
        /// Set once by the constructor and used only by getHomeReport.
        /// </summary>
        private IHomeRemote homeRemote;

        public HomeService(IHomeRemote homeRemote)
        {
            this.homeRemote = homeRemote;
        }

        public HomeDto getHomeReport()
        {
            var dto = new HomeDto();

            var response = this.homeRemote.GetHomeReport();

            // The transport check returns before Body is read, so none of the report fields are
            // touched on this path.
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

            // Unlike the farmer and card reads, this method maps the report whenever Data is
            // present, whatever the remote code says.
            var remoteHome = remoteModel.Data;

            // When Data is absent, every figure and list stays at the HomeDto defaults beside the
            // copied code.
            if (remoteHome != null)
            {
                // Each nullable total becomes its type's default when the server omits it. For
                // example, a null YesterdayTotalCount with a YearTotalCount of 340 maps to 0 and
                // 340, so a missing figure cannot be told apart from a real zero.
                dto.ToDayAvgPrice = remoteHome.ToDayAvgPrice.GetValueOrDefault();
                dto.ToDayTotalCount = remoteHome.ToDayTotalCount.GetValueOrDefault();
                dto.ToDayTotalPrice = remoteHome.ToDayTotalPrice.GetValueOrDefault();
                dto.ToDayTotalTunnage = remoteHome.ToDayTotalTunnage.GetValueOrDefault();
                dto.ToDayTotalVolume = remoteHome.ToDayTotalVolume.GetValueOrDefault();
                dto.YesterdayAvgPrice = remoteHome.YesterdayAvgPrice.GetValueOrDefault();
                dto.YesterdayTotalPrice = remoteHome.YesterdayTotalPrice.GetValueOrDefault();
                dto.YesterdayTotalCount = remoteHome.YesterdayTotalCount.GetValueOrDefault();
                dto.YesterdayTotalTunnage = remoteHome.YesterdayTotalTunnage.GetValueOrDefault();
                dto.YesterdayTotalVolume = remoteHome.YesterdayTotalVolume.GetValueOrDefault();
                dto.YearAvgPrice = remoteHome.YearAvgPrice.GetValueOrDefault();
                dto.YearTotalPrice = remoteHome.YearTotalPrice.GetValueOrDefault();
                dto.YearTotalCount = remoteHome.YearTotalCount.GetValueOrDefault();
                dto.YearTotalTunnage = remoteHome.YearTotalTunnage.GetValueOrDefault();
                dto.YearTotalVolume = remoteHome.YearTotalVolume.GetValueOrDefault();

                var remoteUnitPriceList = remoteHome.WeekDayUnitPriceList;
                // The target list is created before the null and empty test. A missing or empty
                // remote list therefore still yields an empty, non-null list on the DTO.
                var unitPricelist = new System.Collections.Generic.List<HomeDayUnitPriceDto>();

                if (remoteUnitPriceList != null && remoteUnitPriceList.Count > 0)
                {
                    foreach (var remoteHomeDayUnitPriceRM in remoteUnitPriceList)
                    {
                        var unitPriceDto = new HomeDayUnitPriceDto();

                        // Month, Day and UnitPrice default independently, so an entry missing only
                        // its Day maps with Day 0 and keeps its price.
                        unitPriceDto.Month = remoteHomeDayUnitPriceRM.Month.GetValueOrDefault();
                        unitPriceDto.Day = remoteHomeDayUnitPriceRM.Day.GetValueOrDefault();
                        unitPriceDto.UnitPrice = remoteHomeDayUnitPriceRM.UnitPrice.GetValueOrDefault();

                        unitPricelist.Add(unitPriceDto);
                    }
                }

                var remoteBizCountList = remoteHome.LastDayBizCountList;
                // Business-count entries carry Month, Day, BizCount and BizVolume, each defaulted
                // on its own when null.
                var bizCountList = new System.Collections.Generic.List<HomeDayBizCountDto>();

                if (remoteBizCountList != null && remoteBizCountList.Count > 0)
                {
                    foreach (var remoteHomeDayBizCountRM in remoteBizCountList)
                    {
                        var bizCountDto = new HomeDayBizCountDto();

                        bizCountDto.Month = remoteHomeDayBizCountRM.Month.GetValueOrDefault();
                        bizCountDto.Day = remoteHomeDayBizCountRM.Day.GetValueOrDefault();
                        bizCountDto.BizCount = remoteHomeDayBizCountRM.BizCount.GetValueOrDefault();
                        bizCountDto.BizVolume = remoteHomeDayBizCountRM.BizVolume.GetValueOrDefault();

                        bizCountList.Add(bizCountDto);
                    }
                }

                var remotetodayPurchaseVolumeList = remoteHome.TodaySpecPurchaseVolumeList;
                // The three specification-volume lists (today purchases, yesterday purchases and
                // yesterday sales) use the same mapping. SpecificationName is copied as is, while
                // SpecificationId and Volume default when null.
                var todayPurchaseVolumelist = new System.Collections.Generic.List<HomeSpecVolumeDto>();

                if (remotetodayPurchaseVolumeList != null && remotetodayPurchaseVolumeList.Count > 0)
                {
                    foreach (var remoteHomeSpecVolumeRM in remotetodayPurchaseVolumeList)
                    {
                        var specVolumeDto = new HomeSpecVolumeDto();

                        specVolumeDto.SpecificationId = remoteHomeSpecVolumeRM.SpecificationId.GetValueOrDefault();
                        specVolumeDto.SpecificationName = remoteHomeSpecVolumeRM.SpecificationName;
                        specVolumeDto.Volume = remoteHomeSpecVolumeRM.Volume.GetValueOrDefault();

                        todayPurchaseVolumelist.Add(specVolumeDto);
                    }
                }

                var remoteYesterdayPurchaseVolumeList = remoteHome.YesterdaySpecPurchaseVolumeList;
                var yesterdayPurchaseVolumelist = new System.Collections.Generic.List<HomeSpecVolumeDto>();

                if (remoteYesterdayPurchaseVolumeList != null && remoteYesterdayPurchaseVolumeList.Count > 0)
                {
                    foreach (var remoteHomeSpecVolumeRM in remoteYesterdayPurchaseVolumeList)
                    {
                        var specVolumeDto = new HomeSpecVolumeDto();

                        specVolumeDto.SpecificationId = remoteHomeSpecVolumeRM.SpecificationId.GetValueOrDefault();
                        specVolumeDto.SpecificationName = remoteHomeSpecVolumeRM.SpecificationName;
                        specVolumeDto.Volume = remoteHomeSpecVolumeRM.Volume.GetValueOrDefault();

                        yesterdayPurchaseVolumelist.Add(specVolumeDto);
                    }
                }

                var remoteYesterdaySaleVolumeList = remoteHome.YesterdaySpecSaleVolumeList;
                var yesterdaySaleVolumelist = new System.Collections.Generic.List<HomeSpecVolumeDto>();

                if (remoteYesterdaySaleVolumeList != null && remoteYesterdaySaleVolumeList.Count > 0)
                {
                    foreach (var remoteHomeSpecVolumeRM in remoteYesterdaySaleVolumeList)
                    {
                        var specVolumeDto = new HomeSpecVolumeDto();

                        specVolumeDto.SpecificationId = remoteHomeSpecVolumeRM.SpecificationId.GetValueOrDefault();
                        specVolumeDto.SpecificationName = remoteHomeSpecVolumeRM.SpecificationName;
                        specVolumeDto.Volume = remoteHomeSpecVolumeRM.Volume.GetValueOrDefault();

                        yesterdaySaleVolumelist.Add(specVolumeDto);
                    }
                }

                // The five lists are attached only after all of them are built. Their DTO property
                // names differ from the local variable names, so each pairing should be kept when
                // editing.
                dto.YesterdaySpecPurchaseVolumeList = yesterdayPurchaseVolumelist;
                dto.YesterdaySpecSaleVolumeList = yesterdaySaleVolumelist;
                dto.TodaySpecPurchaseVolumeList = todayPurchaseVolumelist;
                dto.LastDayBizCountList = bizCountList;
                dto.WeekDayUnitPriceList = unitPricelist;
            }

            return dto;
        }
    }
}
