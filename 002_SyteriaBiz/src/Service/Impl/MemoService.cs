/*
 * Converts memo and weather results from the remote layer into DTOs the callers can use, through
 * one injected IMemoRemote. Each method makes a single remote call and then applies the same
 * three-stage check. A null response, or a RequestTimeout or ExpectationFailed status, yields Code
 * 1500 with a fixed network-failure message. A missing body, or a body code other than 1000,
 * passes that code and its Mistake through. Only on 1000 is data copied across, with nullable
 * numbers defaulted to 0. The write methods return just the code.
 */
using System.Net;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;

namespace Syteria.Biz.Service.Impl
{
	/// <summary>
	/// Registered as the IMemoRemote-backed implementation of IMemoService; holds no state besides
	/// the remote client, so calls do not depend on each other's order.
	/// </summary>
	[Service(typeof(IMemoService))]
    public class MemoService : IMemoService
    {
        /// <summary>
        /// Sole dependency, set once by the constructor; every method calls into it exactly once.
        /// </summary>
        private IMemoRemote memoRemote;

        public MemoService(IMemoRemote memoRemote)
        {
            this.memoRemote = memoRemote;
        }

        /// <summary>
        /// Passes alertTime and sortType through unchanged; any filtering or ordering happens on
        /// the remote side, not here.
        /// </summary>
        public RemoteCollection<MemoDto> GetAll(string alertTime, int sortType)
        {
            var dto = new RemoteCollection<MemoDto>();
            var response = this.memoRemote.GetAll(alertTime , sortType);

            // Only these two HTTP statuses are intercepted here; any other status, such as 500,
            // falls through to body inspection below.
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            var body = response.Body;

            // The code is copied before the success test so a failed call still reports the remote
            // code. For example, body Code 1200 with Mistake "x" returns Code 1200, Mistake "x"
            // and no items.
            dto.Code = body != null ? body.Code : 1500;
            if (body == null || body.Code != 1000)
            {
                dto.Mistake = body != null ? body.Mistake : "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            var values = body.Data;

            // A successful call with null or empty Data returns an empty collection whose Code is
            // 1000, not an error.
            if (values != null && values.Count > 0)
            {
                foreach (var value in values)
                {
                    var memoDto = new MemoDto();
                    // Null Id, Frequency and AheadTime become 0, so a 0 here can mean either a
                    // real zero or a missing value. The other fields are copied as-is and may stay
                    // null.
                    memoDto.Id = value.Id ?? 0;
                    memoDto.Content = value.Content;
                    memoDto.Frequency = value.Frequency ?? 0;
                    memoDto.AheadTime = value.AheadTime ?? 0;
                    memoDto.AlertDate = value.AlertDate;
                    memoDto.AlertTime = value.AlertTime;
                    memoDto.IsAlert = value.IsAlert;
                    memoDto.AddTime = value.AddTime;

                    dto.Add(memoDto);
                }
            }

            return dto;
        }

        /// <summary>
        /// Takes no arguments and applies the same validation and per-item mapping as GetAll, so
        /// changes to MemoDto mapping must be made in both places.
        /// </summary>
        public RemoteCollection<MemoDto> GetAlertMemoBy()
        {
            var dto = new RemoteCollection<MemoDto>();
            var response = this.memoRemote.GetAlertMemoBy();

            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            var body = response.Body;

            dto.Code = body != null ? body.Code : 1500;
            if (body == null || body.Code != 1000)
            {
                dto.Mistake = body != null ? body.Mistake : "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            var values = body.Data;

            if (values != null && values.Count > 0)
            {
                foreach (var value in values)
                {
                    var memoDto = new MemoDto();
                    memoDto.Id = value.Id ?? 0;
                    memoDto.Content = value.Content;
                    memoDto.Frequency = value.Frequency ?? 0;
                    memoDto.AheadTime = value.AheadTime ?? 0;
                    memoDto.AlertDate = value.AlertDate;
                    memoDto.AlertTime = value.AlertTime;
                    memoDto.IsAlert = value.IsAlert;
                    memoDto.AddTime = value.AddTime;

                    dto.Add(memoDto);
                }
            }

            return dto;
        }

        /// <summary>
        /// Returns a single WeatherInfoDto rather than a collection; on failure the weather fields
        /// stay at their defaults and only Code and Mistake are set.
        /// </summary>
        public WeatherInfoDto GetWeather()
        {
            var dto = new WeatherInfoDto();
            var response = this.memoRemote.GetWeather();

            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            var body = response.Body;

            dto.Code = body != null ? body.Code : 1500;
            if (body == null || body.Code != 1000)
            {
                dto.Mistake = body != null ? body.Mistake : "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            var value = body.Data;

            // A successful body with null Data leaves every weather field unset while Code is
            // still 1000.
            if (value != null)
            {
                dto.CityName = value.CityName;
                dto.CityCode = value.CityName;
                dto.Temperature = value.Temperature;
                dto.WeatherName = value.WeatherName;
                dto.MaxTemperature = value.MaxTemperature;
                dto.Description = value.Description;
                dto.WeekName = value.WeekName;
            }

            return dto;
        }

        /// <summary>
        /// On any failure the returned MemoDto carries only Code and Mistake, with Id 0, so callers
        /// must check Code before trusting Id.
        /// </summary>
        public MemoDto GetMemo(long id)
        {
            var dto = new MemoDto();
            var response = this.memoRemote.GetMemo(id);

            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            var body = response.Body;

            dto.Code = body != null ? body.Code : 1500;
            if (body == null || body.Code != 1000)
            {
                dto.Mistake = body != null ? body.Mistake : "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            var value = body.Data;

            // Same field mapping and null-to-0 defaults as the list methods, applied to one
            // object.
            if (value != null)
            {
                dto.Id = value.Id ?? 0;
                dto.Content = value.Content;
                dto.Frequency = value.Frequency ?? 0;
                dto.AheadTime = value.AheadTime ?? 0;
                dto.AlertDate = value.AlertDate;
                dto.AlertTime = value.AlertTime;
                dto.IsAlert = value.IsAlert;
                dto.AddTime = value.AddTime;
            }

            return dto;
        }

        /// <summary>
        /// Forwards every argument unchanged to the remote create call; no validation of content,
        /// dates or frequency happens in this method.
        /// </summary>
        public BaseDto CreateMemo(string content, double aheadTime, int frequency, string alertDate, string alertTime , bool isAlert)
        {
            var dto = new BaseDto();
            var response = this.memoRemote.CreateMemo(content ,  aheadTime ,  frequency ,  alertDate ,  alertTime ,  isAlert);

            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            var body = response.Body;

            // Unlike the read methods, Code is assigned inside the failure branch and again after
            // it, but the result is the same: remote code on failure, 1500 when the body is
            // missing.
            if (body == null || body.Code != 1000)
            {
                dto.Code = body != null ? body.Code : 1500;
                dto.Mistake = body != null ? body.Mistake : "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
			
            // On success only Code (1000) is set; Mistake stays unset and no created id is
            // returned.
            dto.Code = body.Code;
            return dto;
        }

        /// <summary>
        /// Identical flow to CreateMemo with id added; the remote decides what happens for an
        /// unknown id, reported back through body Code and Mistake.
        /// </summary>
        public BaseDto ModifyMemo(long id , string content, double aheadTime, int frequency, string alertDate, string alertTime , bool isAlert)
        {
            var dto = new BaseDto();
            var response = this.memoRemote.ModifyMemo(id , content ,  aheadTime ,  frequency ,  alertDate ,  alertTime ,  isAlert);

            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            var body = response.Body;

            if (body == null || body.Code != 1000)
            {
                dto.Code = body != null ? body.Code : 1500;
                dto.Mistake = body != null ? body.Mistake : "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }
			
            dto.Code = body.Code;
            return dto;
        }

        /// <summary>
        /// Returns only the outcome code; a failed removal surfaces as the remote code or 1500,
        /// never as an exception from this method.
        /// </summary>
        public BaseDto RemoveMemo(long id)
        {
            var dto = new BaseDto();
            var response = this.memoRemote.RemoveMemo(id);

            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            var body = response.Body;

            if (body == null || body.Code != 1000)
            {
                dto.Code = body != null ? body.Code : 1500;
                dto.Mistake = body != null ? body.Mistake : "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            dto.Code = body.Code;
            return dto;
        }

        /// <summary>
        /// Same pass-through pattern as RemoveMemo; whatever the remote does to the memo with this
        /// id is reported only through Code and Mistake.
        /// </summary>
        public BaseDto IncreaseMemo(long id)
        {
            var dto = new BaseDto();
            var response = this.memoRemote.IncreaseMemo(id);

            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                dto.Code = 1500;
                dto.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            var body = response.Body;

            if (body == null || body.Code != 1000)
            {
                dto.Code = body != null ? body.Code : 1500;
                dto.Mistake = body != null ? body.Mistake : "HTTP请求失败。原因：可能是网络不稳定";
                return dto;
            }

            dto.Code = body.Code;
            return dto;
        }
    }
}
