namespace Syteria.Biz.Entity.Remote
{
    public class SmsTradeConfigRM
    {

        /// <summary>
        ///交易提醒开关
        /// <summary>
        public bool SwitchState { get; set; }

        /// <summary>
        ///交易时间
        /// <summary>
        public double SendTradeTime { get; set; }

        /// <summary>
        ///交易短信
        /// <summary>
        public string SmsContent { get; set; }
        
    }
}
