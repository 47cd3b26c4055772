/*
 * Declares the client contract for the SMS HTTP API under /api/Sms. Attributes tie each method to
 * a route name and named parameters, and each reply is wrapped as a ResponseEntity of RemoteModel.
 * It covers contact groups, sent and draft listings within a time range, and immediate, timed and
 * draft sending. It also covers the trade-time message settings, which can be read and saved one
 * value at a time or all together through SaveTradeSmsConfig and GetTradeSmsConfig.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using System.Collections.Generic;

namespace Syteria.Biz.Remote
{
    [HttpMapping("", "/api/Sms")]
    public interface ISmsRemote
    {

        [GetMapping(RouteName = "getSmsContacts")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<SmsContactGroupRM>>> GetSmsContacts();

        [GetMapping(RouteName = "getSentSms")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<SmsRM>>> GetSentSms([ParamMapping("sTime")]string sTime, [ParamMapping("eTime")]string eTime);

        [GetMapping(RouteName = "getDraftSms")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<SmsRM>>> GetDraftSms([ParamMapping("sTime")]string sTime, [ParamMapping("eTime")]string eTime);

        [PostMapping(RouteName = "sendSms")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> SendSms(
            [ParamMapping("contacts")]string contacts,
            [ParamMapping("phones")]string phones,
            [ParamMapping("content")]string content
        );

        [PostMapping(RouteName = "sendTimingSms")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> SendTimingSms(
            [ParamMapping("contacts")]string contacts,
            [ParamMapping("phones")]string phones,
            [ParamMapping("content")]string content,
            [ParamMapping("time")]string time
        );

        [PostMapping(RouteName = "saveDraftSms")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> SaveDraftSms(
            [ParamMapping("contacts")]string contacts,
            [ParamMapping("phones")]string phones,
            [ParamMapping("content")]string content
        );

        [GetMapping(RouteName = "getTradeTimeSendSwitch")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<bool>> GetTradeTimeSendSwitch();

        [PostMapping(RouteName = "saveTradeTimeSendSwitch")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> SaveTradeTimeSendSwitch(
            [ParamMapping("onOff")]bool onOff
        );

        [GetMapping(RouteName = "getTradeTimeSend")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<double>> GetTradeTimeSend();

        [PostMapping(RouteName = "saveTradeTimeSend")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> SaveTradeTimeSend(
            [ParamMapping("tradeTime")]double tradeTime
        );

        [GetMapping(RouteName = "getTradeSendContent")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<string>> GetTradeSendContent();

        [PostMapping(RouteName = "saveTradeSendContent")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> SaveTradeSendContent(
            [ParamMapping("smsContent")]string smsContent
        );

        [PostMapping(RouteName = "saveTradeSmsConfig")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> SaveTradeSmsConfig(
            [ParamMapping("onOff")]bool onOff,
            [ParamMapping("tradeTime")]double tradeTime,
            [ParamMapping("smsContent")]string smsContent
        );

        [GetMapping(RouteName = "getTradeSmsConfig")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<SmsTradeConfigRM>> GetTradeSmsConfig();

        [GetMapping(RouteName = "removeSms")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemoveSms(long id);

        [GetMapping(RouteName = "getPurchaserSmsConfig")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<SmsPurchaserConfigRM>> getPurchaserSmsConfig();
    }
}
