namespace Syteria.Biz.Entity.Remote
{
    public class ModifyStorageOrderObtainItemRM
    {
        /// <summary>
        ///     明细Id
        /// </summary>
        public long Id { get; set; }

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
        ///     出入库体积
        /// </summary>
        public double? ObtainSingleVolume { get; set; }

        /// <summary>
        ///     出入库总量
        /// </summary>
        public long? ObtainAmount { get; set; }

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
