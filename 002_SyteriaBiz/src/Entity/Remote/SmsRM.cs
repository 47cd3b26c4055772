namespace Syteria.Biz.Entity.Remote
{
    public class SmsRM
    {
        public long? Id { get; set; }

        /// <summary>
        ///接收人
        /// <summary>
        public string Accepter { get; set; }

        /// <summary>
        ///接收人手机
        /// <summary>
        public string AccepterPhone { get; set; }

        /// <summary>
        ///内容
        /// <summary>
        public string Content { get; set; }

        /// <summary>
        ///发送唯一批次号
        /// <summary>
        public string SendNo { get; set; }

        /// <summary>
        ///类型
        /// <summary>
        public int? SmsType { get; set; }

        public string SmsTypeText { get; set; }

        /// <summary>
        ///发送时间
        /// <summary>
        public string SendTime { get; set; }

        /// <summary>
        ///状态
        /// <summary>
        public int? Status { get; set; }

        /// <summary>
        ///所属收货商
        /// <summary>
        public long? PurchaserId { get; set; }
        
        /// <summary>
        ///是否删除
        /// <summary>
        public bool? Deleted { get; set; }

        /// <summary>
        ///最后更新
        /// <summary>
        public string LastUpdateTime { get; set; }

        public string AddTime { get; set; }
        
    }
}
