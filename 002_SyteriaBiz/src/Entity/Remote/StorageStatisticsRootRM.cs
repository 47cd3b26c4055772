namespace Syteria.Biz.Entity.Remote
{
    public class StorageStatisticsRootRM
    {
        /// <summary>
        ///页数据
        /// <summary>
        public ListPageRM<StorageStatisticsRM> ListPage { get; set; }

        /// <summary>
        ///收购总件数
        /// <summary>
        public long? TotalSumObtainAmount { get; set; }

        /// <summary>
        ///收购总体积
        /// <summary>
        public double? TotalSumObtainVolume { get; set; }

        /// <summary>
        ///收购总吨位
        /// <summary>
        public double? TotalSumObtainTunnage { get; set; }

        /// <summary>
        ///提取总件数
        /// <summary>
        public long? TotalSumTakeAmount { get; set; }

        /// <summary>
        ///提取总体积
        /// <summary>
        public double? TotalSumTakeVolume { get; set; }

        /// <summary>
        ///提取总吨位
        /// <summary>
        public double? TotalSumTakeTunnage { get; set; }

        /// <summary>
        ///总单据数
        /// <summary>
        public long? SumOrderCount { get; set; }
        
    }
}
