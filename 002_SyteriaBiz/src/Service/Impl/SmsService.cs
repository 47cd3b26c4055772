/*
 * Wraps each call on an injected SMS remote client and turns its HTTP response into the result
 * DTOs this service returns. Every method follows one shape: call the remote, then return code
 * 1500 with a fixed network-failure message when the response is null or has status 408 or 417.
 * Otherwise it copies the body's Code and Mistake, and it copies the body's data only when Code is
 * 1000. List methods map each remote model into a new DTO field by field, while single-value and
 * config methods copy Data straight across. The only state is the remote client set in the
 * constructor, so the methods need no particular call order.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Service.Annotation;
using System;
using System.Collections.Generic;
using System.Net;

namespace Syteria.Biz.Service.Impl
{
    [Service(typeof(ISmsService))]
    public class SmsService : ISmsService
    {
        /// <summary>
        /// Set only by the constructor and read by every method; nothing here reassigns it, so all
        /// calls go through the same client instance.
        /// </summary>
        private ISmsRemote smsRemote;
        /// <summary>
        /// The client is stored without a null check, so every method depends on it being supplied
        /// non-null.
        /// </summary>
        public SmsService(ISmsRemote smsRemote)
        {
            this.smsRemote = smsRemote;
        }
        /// <summary>
        /// 获取短信联系人
        /// </summary>
        public RemoteCollection<SmsContactGroupDto> GetSmsContacts()
        {
            // Created up front so every exit path, including the early failure return, hands back
            // a non-null collection; on any failure it stays empty.
            RemoteCollection<SmsContactGroupDto> remote = new RemoteCollection<SmsContactGroupDto>();
            ResponseEntity<RemoteModel<List<SmsContactGroupRM>>> response = smsRemote.GetSmsContacts();
            // Only a null response and the two statuses 408 (RequestTimeout) and 417
            // (ExpectationFailed) count as transport failure here; any other status, such as 500,
            // falls through and is judged by its body alone.
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                // 1500 is the code this class assigns to a failure it detects itself, here and for
                // a missing body below, as distinct from a Code reported by the server in the
                // body.
                remote.Code = 1500;
                remote.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remote;
            }
            // Body can be null even when the status passed the check above; each later access
            // guards against that.
            RemoteModel<List<SmsContactGroupRM>> body = response.Body;
            // Code and Mistake are copied before the success test, so a failed body still surfaces
            // its own values; for example a body with Code 2001 returns an empty collection
            // carrying 2001 and the server's Mistake, while a null body gives 1500 with a null
            // Mistake.
            remote.Code = body != null ? body.Code : 1500;
            remote.Mistake = body != null ? body.Mistake : null;
            // Only Code 1000 is treated as success; any other value skips the mapping and the
            // collection is returned empty.
            if (body != null && body.Code == 1000)
            {
                List<SmsContactGroupRM> data = body.Data;
                // A null or empty Data list on success yields an empty collection with Code 1000,
                // which callers see the same as a server that has no groups.
                if (data != null && data.Count > 0)
                {
                    foreach (var smsContactGroupRM in data)
                    {
                        SmsContactGroupDto groupDto = new SmsContactGroupDto();
                        groupDto.GroupName = smsContactGroupRM.GroupName;
                        // A fresh list is built per group so each group DTO gets its own contacts;
                        // a group with a null or empty contact list still gets an empty list
                        // rather than null.
                        List<SmsContactDto> smsContactList = new List<SmsContactDto>();
                        List<SmsContactRM> smsContactRMList = smsContactGroupRM.SmsContactList;
                        if (smsContactRMList != null && smsContactRMList.Count > 0)
                        {
                            foreach (var smsContactRM in smsContactRMList)
                            {
                                SmsContactDto contactDto = new SmsContactDto();
                                contactDto.ContactName = smsContactRM.ContactName;
                                contactDto.Phone = smsContactRM.Phone;
                                smsContactList.Add(contactDto);
                            }
                        }
                        // Groups are added in the order the server sent them, including groups
                        // with no contacts.
                        groupDto.SmsContactList = smsContactList;
                        remote.Add(groupDto);
                    }
                }
            }
            return remote;
        }

        /// <summary>
        /// 获取发件箱
        /// </summary>
        public RemoteCollection<SmsDto> GetSentSms(string sTime, string eTime)
        {
            RemoteCollection<SmsDto> remote = new RemoteCollection<SmsDto>();
            // sTime and eTime are passed to the remote as given; no parsing or validation happens
            // in this layer, so their format is whatever the remote expects.
            ResponseEntity<RemoteModel<List<SmsRM>>> response = smsRemote.GetSentSms(sTime, eTime);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                remote.Code = 1500;
                remote.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remote;
            }
            RemoteModel<List<SmsRM>> body = response.Body;
            remote.Code = body != null ? body.Code : 1500;
            remote.Mistake = body != null ? body.Mistake : null;
            // Same success rule as GetSmsContacts: only body Code 1000 fills the collection.
            if (body != null && body.Code == 1000)
            {
                List<SmsRM> data = body.Data;
                if (data != null && data.Count > 0)
                {
                    foreach (var smsRM in data)
                    {
                        SmsDto smsDto = new SmsDto();
                        // GetValueOrDefault turns a missing Id into 0, so an SMS without an Id
                        // still appears in the list with Id 0 rather than being dropped.
                        smsDto.Id = smsRM.Id.GetValueOrDefault();
                        smsDto.Accepter = smsRM.Accepter;
                        smsDto.Content = smsRM.Content;
                        smsDto.AccepterPhone = smsRM.AccepterPhone;
                        smsDto.SendNo = smsRM.SendNo;
                        // SmsType and Status likewise fall back to their type's default when null;
                        // SmsTypeText and the time fields are copied as is, so they may be null.
                        smsDto.SmsType = smsRM.SmsType.GetValueOrDefault();
                        smsDto.SmsTypeText = smsRM.SmsTypeText;
                        smsDto.SendTime = smsRM.SendTime;
                        smsDto.Status = smsRM.Status.GetValueOrDefault();
                        smsDto.LastUpdateTime = smsRM.LastUpdateTime;
                        remote.Add(smsDto);
                    }
                }
            }
            // On success the collection holds one SmsDto per remote item, in server order; for
            // example three SmsRM items map to three DTOs.
            return remote;
        }
        /// <summary>
        /// 删除短信
        /// </summary>
        public BaseDto RemoveSentSms(long id)
        {
            // BaseDto results differ from the list methods: Mistake is set only on failure, so a
            // successful result carries Code 1000 and whatever Mistake a new BaseDto starts with.
            BaseDto remote = new BaseDto();
            // The id is forwarded unchanged; the remote payload is typed as object and its Data is
            // never read, only its Code and Mistake.
            ResponseEntity<RemoteModel<Object>> response = smsRemote.RemoveSms(id);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                remote.Code = 1500;
                remote.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remote;
            }
            RemoteModel<object> body = response.Body;
            // A null body and a non-1000 Code share one exit: null gives 1500 with a null Mistake,
            // otherwise the server's own Code and Mistake are returned.
            if (body == null || body.Code != 1000)
            {
                remote.Code = body != null ? body.Code : 1500;
                remote.Mistake = body != null ? body.Mistake : null;
                return remote;
            }
            // Reached only when Code is 1000, so this always stores 1000.
            remote.Code = body.Code;
            return remote;
        }
        /// <summary>
        /// 获取草稿箱
        /// </summary>
        public RemoteCollection<SmsDto> GetDraftSms(string sTime, string eTime)
        {
            RemoteCollection<SmsDto> remote = new RemoteCollection<SmsDto>();
            // Maps the draft list like GetSentSms, with the same fields and the same null
            // defaults; only the remote call differs, so a change to the SmsDto mapping must be
            // made in both places.
            ResponseEntity<RemoteModel<List<SmsRM>>> response = smsRemote.GetDraftSms(sTime, eTime);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                remote.Code = 1500;
                remote.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remote;
            }
            RemoteModel<List<SmsRM>> body = response.Body;
            remote.Code = body != null ? body.Code : 1500;
            remote.Mistake = body != null ? body.Mistake : null;
            if (body != null && body.Code == 1000)
            {
                List<SmsRM> data = body.Data;
                if (data != null && data.Count > 0)
                {
                    foreach (var smsRM in data)
                    {
                        SmsDto smsDto = new SmsDto();
                        smsDto.Id = smsRM.Id.GetValueOrDefault();
                        smsDto.Accepter = smsRM.Accepter;
                        smsDto.Content = smsRM.Content;
                        smsDto.AccepterPhone = smsRM.AccepterPhone;
                        smsDto.SendNo = smsRM.SendNo;
                        smsDto.SmsType = smsRM.SmsType.GetValueOrDefault();
                        smsDto.SendTime = smsRM.SendTime;
                        smsDto.Status = smsRM.Status.GetValueOrDefault();
                        smsDto.SmsTypeText = smsRM.SmsTypeText;
                        smsDto.LastUpdateTime = smsRM.LastUpdateTime;
                        remote.Add(smsDto);
                    }
                }
            }
            return remote;
        }
        /// <summary>
        /// 发送定时短信
        /// </summary>
        public BaseDto SendTimingSms(string contacts, string phones, string content, string time)
        {
            BaseDto remote = new BaseDto();
            // All four strings go to the remote untouched; time is not parsed here, so a bad time
            // is caught only if the remote rejects it, which then shows up as a non-1000 Code.
            ResponseEntity<RemoteModel<Object>> response = smsRemote.SendTimingSms(contacts, phones, content, time);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                remote.Code = 1500;
                remote.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remote;
            }
            RemoteModel<object> body = response.Body;
            if (body == null || body.Code != 1000)
            {
                remote.Code = body != null ? body.Code : 1500;
                remote.Mistake = body != null ? body.Mistake : null;
                return remote;
            }
            remote.Code = body.Code;
            return remote;
        }
        /// <summary>
        /// 发送短信
        /// </summary>
        public BaseDto SendSms(string contacts, string phones, string content)
        {
            BaseDto remote = new BaseDto();
            // Same result shape as SendTimingSms without the time argument; success means only
            // that the remote body reported Code 1000.
            ResponseEntity<RemoteModel<Object>> response = smsRemote.SendSms(contacts, phones, content);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                remote.Code = 1500;
                remote.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remote;
            }
            RemoteModel<object> body = response.Body;
            if (body == null || body.Code != 1000)
            {
                remote.Code = body != null ? body.Code : 1500;
                remote.Mistake = body != null ? body.Mistake : null;
                return remote;
            }
            remote.Code = body.Code;
            return remote;
        }
        /// <summary>
        /// 保存到草稿箱
        /// </summary>
        public BaseDto SaveDraftSms(string contacts, string phones, string content)
        {
            BaseDto remote = new BaseDto();
            // Takes the same contacts, phones and content triple as SendSms and returns the same
            // BaseDto result shape.
            ResponseEntity<RemoteModel<Object>> response = smsRemote.SaveDraftSms(contacts, phones, content);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                remote.Code = 1500;
                remote.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remote;
            }
            RemoteModel<object> body = response.Body;
            if (body == null || body.Code != 1000)
            {
                remote.Code = body != null ? body.Code : 1500;
                remote.Mistake = body != null ? body.Mistake : null;
                return remote;
            }
            remote.Code = body.Code;
            return remote;
        }
        /// <summary>
        /// 获取交易提醒发送时间
        /// </summary>
        public DataDto<double> GetTradeTimeSend()
        {
            // DataValue keeps the double default 0.0 on every failure path, so a caller must check
            // Code before trusting it; 0.0 alone cannot tell failure from a stored zero.
            DataDto<double> remote = new DataDto<double>();
            ResponseEntity<RemoteModel<double>> response = smsRemote.GetTradeTimeSend();
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                remote.Code = 1500;
                remote.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remote;
            }
            RemoteModel<double> body = response.Body;
            if (body == null || body.Code != 1000)
            {
                remote.Code = body != null ? body.Code : 1500;
                remote.Mistake = body != null ? body.Mistake : null;
                return remote;
            }
            // Only on Code 1000 is Data copied, so DataValue reflects the server's value only in
            // that case.
            remote.Code = body.Code;
            remote.DataValue = body.Data;
            return remote;
        }
        /// <summary>
        /// 保存交易提醒发送时间
        /// </summary>
        public BaseDto SaveTradeTimeSend(double tradeTime)
        {
            BaseDto remote = new BaseDto();
            // tradeTime is sent as given; no range check is made in this layer.
            ResponseEntity<RemoteModel<object>> response = smsRemote.SaveTradeTimeSend(tradeTime);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                remote.Code = 1500;
                remote.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remote;
            }
            RemoteModel<object> body = response.Body;
            if (body == null || body.Code != 1000)
            {
                remote.Code = body != null ? body.Code : 1500;
                remote.Mistake = body != null ? body.Mistake : null;
                return remote;
            }
            remote.Code = body.Code;
            return remote;
        }
        /// <summary>
        /// 获取交易提醒发送开关
        /// </summary>
        public DataDto<bool> GetTradeTimeSendSwitch()
        {
            // As with GetTradeTimeSend, DataValue stays false on any failure, which looks the same
            // as a switch that is off; read Code first.
            DataDto<bool> remote = new DataDto<bool>();
            ResponseEntity<RemoteModel<bool>> response = smsRemote.GetTradeTimeSendSwitch();
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                remote.Code = 1500;
                remote.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remote;
            }
            RemoteModel<bool> body = response.Body;
            if (body == null || body.Code != 1000)
            {
                remote.Code = body != null ? body.Code : 1500;
                remote.Mistake = body != null ? body.Mistake : null;
                return remote;
            }
            remote.Code = body.Code;
            remote.DataValue = body.Data;
            return remote;
        }
        /// <summary>
        /// 保存交易提醒发送开关
        /// </summary>
        public BaseDto SaveTradeTimeSendSwitch(bool onOff)
        {
            BaseDto remote = new BaseDto();
            // onOff is forwarded unchanged and the result follows the shared BaseDto pattern.
            ResponseEntity<RemoteModel<object>> response = smsRemote.SaveTradeTimeSendSwitch(onOff);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                remote.Code = 1500;
                remote.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remote;
            }
            RemoteModel<object> body = response.Body;
            if (body == null || body.Code != 1000)
            {
                remote.Code = body != null ? body.Code : 1500;
                remote.Mistake = body != null ? body.Mistake : null;
                return remote;
            }
            remote.Code = body.Code;
            return remote;
        }
        /// <summary>
        /// 获取交易提醒短信内容
        /// </summary>
        public DataDto<string> GetTradeSendContent()
        {
            // On failure DataValue stays null; on success it can still be null if the body's Data
            // is null, since it is copied without a check.
            DataDto<string> remote = new DataDto<string>();
            ResponseEntity<RemoteModel<string>> response = smsRemote.GetTradeSendContent();
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                remote.Code = 1500;
                remote.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remote;
            }
            RemoteModel<string> body = response.Body;
            if (body == null || body.Code != 1000)
            {
                remote.Code = body != null ? body.Code : 1500;
                remote.Mistake = body != null ? body.Mistake : null;
                return remote;
            }
            remote.Code = body.Code;
            remote.DataValue = body.Data;
            return remote;
        }
        /// <summary>
        /// 保存交易提醒短信内容
        /// </summary>
        public BaseDto SaveTradeSendContent(string smsContent)
        {
            BaseDto remote = new BaseDto();
            // smsContent is forwarded unchanged; no length or emptiness check is made here.
            ResponseEntity<RemoteModel<object>> response = smsRemote.SaveTradeSendContent(smsContent);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                remote.Code = 1500;
                remote.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remote;
            }
            RemoteModel<object> body = response.Body;
            if (body == null || body.Code != 1000)
            {
                remote.Code = body != null ? body.Code : 1500;
                remote.Mistake = body != null ? body.Mistake : null;
                return remote;
            }
            remote.Code = body.Code;
            return remote;
        }
        /// <summary>
        /// 获取交易端短信配置参数
        /// </summary>
        public SmsTradeConfigDto GetTradeSmsConfig()
        {
            // The config DTO is itself the result, so Code and Mistake travel on the same object
            // as the three settings.
            SmsTradeConfigDto remote = new SmsTradeConfigDto();
            ResponseEntity<RemoteModel<SmsTradeConfigRM>> response = smsRemote.GetTradeSmsConfig();
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                remote.Code = 1500;
                remote.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remote;
            }
            RemoteModel<SmsTradeConfigRM> body = response.Body;
            if (body == null || body.Code != 1000)
            {
                remote.Code = body != null ? body.Code : 1500;
                remote.Mistake = body != null ? body.Mistake : null;
                return remote;
            }
            SmsTradeConfigRM data = body.Data;
            // A success body with null Data still returns Code 1000 with the three settings left
            // at their defaults, so Code alone does not prove the settings were read.
            if (data != null)
            {
                remote.SwitchState = data.SwitchState;
                remote.SendTradeTime = data.SendTradeTime;
                remote.SmsContent = data.SmsContent;
            }
            // Set after the fields, but nothing reads the DTO in between, so this order has no
            // effect on the result.
            remote.Code = body.Code;
            return remote;
        }
        /// <summary>
        /// 保存交易端短信配置参数
        /// </summary>
        public BaseDto SaveTradeSmsConfig(bool onOff, double tradeTime, string smsContent)
        {
            BaseDto remote = new BaseDto();
            // All three trade settings go out in one remote request, so one result Code covers the
            // whole save rather than one per setting.
            ResponseEntity<RemoteModel<Object>> response = smsRemote.SaveTradeSmsConfig(onOff, tradeTime, smsContent);
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                remote.Code = 1500;
                remote.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remote;
            }
            RemoteModel<object> body = response.Body;
            if (body == null || body.Code != 1000)
            {
                remote.Code = body != null ? body.Code : 1500;
                remote.Mistake = body != null ? body.Mistake : null;
                return remote;
            }
            remote.Code = body.Code;
            return remote;
        }
        /// <summary>
        /// 获取采购端短信配置参数
        /// </summary>
        public SmsPurchaserConfigDto GetPurchaserSmsConfig()
        {
            SmsPurchaserConfigDto remote = new SmsPurchaserConfigDto();
            // The remote method name getPurchaserSmsConfig starts lower-case, unlike the other
            // remote calls, and must be called by that exact name.
            ResponseEntity<RemoteModel<SmsPurchaserConfigRM>> response = smsRemote.getPurchaserSmsConfig();
            if (response == null || response.HttpStatusCode == HttpStatusCode.RequestTimeout || response.HttpStatusCode == HttpStatusCode.ExpectationFailed)
            {
                remote.Code = 1500;
                remote.Mistake = "HTTP请求失败。原因：可能是网络不稳定";
                return remote;
            }
            RemoteModel<SmsPurchaserConfigRM> body = response.Body;
            if (body == null || body.Code != 1000)
            {
                remote.Code = body != null ? body.Code : 1500;
                remote.Mistake = body != null ? body.Mistake : null;
                return remote;
            }
            SmsPurchaserConfigRM data = body.Data;
            // Same null-Data rule as GetTradeSmsConfig: OpenStatus, LimitOpenTime and SmsCount
            // stay at their defaults while Code still becomes 1000.
            if (data != null)
            {
                remote.OpenStatus = data.OpenStatus;
                remote.LimitOpenTime = data.LimitOpenTime;
                remote.SmsCount = data.SmsCount;
            }
            remote.Code = body.Code;
            return remote;
        }
    }
}
