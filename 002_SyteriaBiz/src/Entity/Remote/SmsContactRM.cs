namespace Syteria.Biz.Entity.Remote
{
    public class SmsContactRM
    {
        /// <summary>
        ///联系人名称
        /// <summary>
        public string ContactName { get; set; }

        /// <summary>
        ///电话号码
        /// <summary>
        public string Phone { get; set; }
        
    }
}
