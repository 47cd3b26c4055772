using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;

namespace Syteria.Biz.Service
{
    public interface ISmsService
    {
        /// <summary>
        /// 获取供应商联系人
        /// </summary>
        RemoteCollection<SmsContactGroupDto> GetSmsContacts();

        /// <summary>
        /// 已发短信
        /// </summary>
        /// <param name="sTime">发送开始时间</param>
        /// <param name="eTime">发送结束时间</param>
        RemoteCollection<SmsDto> GetSentSms(string sTime, string eTime);

        /// <summary>
        /// 删除已发短信
        /// </summary>
        BaseDto RemoveSentSms(long id);

        /// <summary>
        /// 获取草稿箱
        /// </summary>
        RemoteCollection<SmsDto> GetDraftSms(string sTime, string eTime);

        /// <summary>
        /// 直接发送短信
        /// </summary>
        /// <param name="contacts">供应商联系人</param>
        /// <param name="phones">手机号码</param>
        /// <param name="content">短信正文</param>
        BaseDto SendSms(string contacts, string phones, string content);

        /// <summary>
        /// 定时
        /// </summary>
        /// <param name="contacts">供应商联系人</param>
        /// <param name="phones">手机号</param>
        /// <param name="content">短信正文</param>
        /// <param name="time">发送时间</param>
        BaseDto SendTimingSms(string contacts, string phones, string content, string time);

        /// <summary>
        /// 保存草稿
        /// </summary>
        /// <param name="contacts">供应商联系人</param>
        /// <param name="phones">手机号</param>
        /// <param name="content">短信正文</param>
        BaseDto SaveDraftSms(string contacts, string phones, string content);

        /// <summary>
        /// 交易完成提交发送短信提前时间
        /// </summary>
        DataDto<double> GetTradeTimeSend();

        /// <summary>
        /// 保存交易完成提交发送短信提前时间
        /// </summary>
        /// <param name="tradeTime">交易完成提交发送短信时间</param>
        BaseDto SaveTradeTimeSend(double tradeTime);

        /// <summary>
        /// 获取交易完成提交发送短信开关
        /// </summary>
        DataDto<bool> GetTradeTimeSendSwitch();

        /// <summary>
        /// 保存交易完成提交发送短信开关
        /// </summary>
        /// <param name="onOff">true 打开,false 关闭</param>
        BaseDto SaveTradeTimeSendSwitch(bool onOff);

        /// <summary>
        /// 获取交易完成提交发送短信内容
        /// </summary>
        DataDto<string> GetTradeSendContent();

        /// <summary>
        /// 保存交易完成提交发送短信内容
        /// </summary>
        /// <param name="smsContent">发送的短信内容</param>
        BaseDto SaveTradeSendContent(string smsContent);


        /// <summary>
        /// 获取交易完成短信配置
        /// </summary>
        SmsTradeConfigDto GetTradeSmsConfig();

        /// <summary>
        /// 保存交易完成短信配置
        /// </summary>
        BaseDto SaveTradeSmsConfig(bool onOff,double tradeTime, string smsContent);



        /// <summary>
        /// 获取收购方短信配置
        /// </summary>
        SmsPurchaserConfigDto GetPurchaserSmsConfig();
    }
}
