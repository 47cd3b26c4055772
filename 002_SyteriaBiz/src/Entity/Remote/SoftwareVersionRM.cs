using System;

namespace Syteria.Biz.Entity.Remote
{
    public class SoftwareVersionRM
    {
        public long? Id { get; set; }

        /// <summary>
        ///版本标题
        /// <summary>
        public string Title { get; set; }

        /// <summary>
        ///描述
        /// <summary>
        public string Description { get; set; }

        /// <summary>
        ///版本号
        /// <summary>
        public string Version { get; set; }

        /// <summary>
        ///安装包下载地址
        /// <summary>
        public string FileUrl { get; set; }

        public string Addtime { get; set; }
        
    }
}
