using Syteria.Biz.Dto.Remote;
namespace Syteria.Biz.Entity.Remote
{
	/// <summary>
	///	储存入库统计明细响应Dto
	/// </summary>
	public class StorageStatisticsDto : BaseDto
	{
		/// <summary>
		/// 入库时间
		/// </summary>
		public string ObtainTime { get; set; }

		/// <summary>
		/// 产品规格
		/// </summary>
		public long ProductSpecId { get; set; }

		public string ProductSpecName { get; set; }

		/// <summary>
		/// 产品种类
		/// </summary>
		public long ProductTypeId { get; set; }

		public string ProductTypeName { get; set; }

		/// <summary>
		/// 产品样本
		/// </summary>
		public long ProductSampleId { get; set; }

		public string ProductSampleName { get; set; }

		/// <summary>
		/// 产品单位
		/// </summary>
		public string ProductUnit { get; set; }

		/// <summary>
		/// 所属库房
		/// </summary>
		public long StorageId { get; set; }

		public string StorageName { get; set; }

		/// <summary>
		/// 库存总件数
		/// </summary>
		public long RemainTotalAmount { get; set; }

		/// <summary>
		/// 累计入库总体积
		/// </summary>
		public double ObtainTotalVolume { get; set; }

		/// <summary>
		/// 累计入库总吨位
		/// </summary>
		public double ObtainTotalTunnage { get; set; }

		/// <summary>
		/// 累计入库总件数
		/// </summary>
		public long ObtainTotalAmount { get; set; }

		/// <summary>
		/// 累计出库总体积
		/// </summary>
		public double TakeTotalVolume { get; set; }

		/// <summary>
		/// 累计出库吨位
		/// </summary>
		public double TakeTotalTunnage { get; set; }

		/// <summary>
		/// 累计出库总件数
		/// </summary>
		public long TakeTotalAmount { get; set; }
	} 
}
