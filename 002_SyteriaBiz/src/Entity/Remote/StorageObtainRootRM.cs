namespace Syteria.Biz.Entity.Remote
{
    public class StorageObtainRootRM
    {
        /// <summary>
        ///页数据
        /// <summary>
        public ListPageRM<StorageOrderObtainRM> ListPage { get; set; }

        /// <summary>
        ///总体积
        /// <summary>
        public double? SumVolume { get; set; }

        /// <summary>
        ///总吨位
        /// <summary>
        public double? SumTunnage { get; set; }

        /// <summary>
        ///总数量
        /// <summary>
        public long? SumAmount { get; set; }
        
        /// <summary>
        ///总单据数
        /// <summary>
        public long? SumOrderCount { get; set; }
        
    }
}
