namespace Syteria.Biz.Entity.Remote
{
    public class ModifyStorageOrderTakeItemRM
    {
        /// <summary>
        ///     明细Id
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        ///     产品规格Id
        /// </summary>
        public long? ProductSpecId { get; set; }

        /// <summary>
        ///     产品规格名称
        /// </summary>
        public string ProductSpecName { get; set; }

        /// <summary>
        ///     产品单位
        /// </summary>
        public string ProductUnit { get; set; }

        /// <summary>
        ///     提货体积/总
        /// </summary>
        public double? TakeVolume { get; set; }

        /// <summary>
        ///     提货体积/单
        /// </summary>
        public double? TakeSingleVolume { get; set; }

        /// <summary>
        ///     提货数量
        /// </summary>
        public long? TakeAmount { get; set; }

        /// <summary>
        ///     库位Id
        /// </summary>
        public long? StorageId { get; set; }

        /// <summary>
        ///     库位名称
        /// </summary>
        public string StorageName { get; set; }
    }
}
