namespace Syteria.Biz.Entity.Remote
{
    public class SmsPurchaserConfigRM
    {
        /// <summary>
        ///是否开启限制短信
        /// <summary>
        public int OpenStatus { get; set; }

        /// <summary>
        ///限制短信时间
        /// <summary>
        public string LimitOpenTime { get; set; }

        /// <summary>
        ///限制短信条数
        /// <summary>
        public int SmsCount { get; set; }
        
    }
}
