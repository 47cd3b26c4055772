namespace Syteria.Biz.Entity.Remote
{
    public class StorageRM
    {
        public long? Id { get; set; }

        /// <summary>
        ///名称
        /// <summary>
        public string Name { get; set; }

        /// <summary>
        ///地址
        /// <summary>
        public string Location { get; set; }

        /// <summary>
        ///描述
        /// <summary>
        public string Description { get; set; }

        /// <summary>
        ///添加时间
        /// <summary>
        public string AddTime { get; set; }

        /// <summary>
        ///最后更新时间
        /// <summary>
        public string LastUpdateTime { get; set; }
        
    }
}
