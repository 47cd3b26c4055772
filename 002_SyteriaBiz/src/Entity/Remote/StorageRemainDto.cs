/*
 * Carries one stock row: storage, keeper, product type, sample and specification, with unit,
 * volume, single volume, piece count and tunnage. StorageRemainRootDto uses it as the row type of
 * its page.
 */
using Syteria.Biz.Dto.Remote;
namespace Syteria.Biz.Entity.Remote
{
	/// <summary>
	///	储存库存统计响应Dto
	/// </summary>
	public class StorageRemainDto : BaseDto
	{
		public long StorageId { get; set; }

		public string StorageName { get; set; }

		public long StorageCustomId { get; set; }

		public string StorageCustomName { get; set; }

		public string StorageCustomPhone { get; set; }

		public long ProductTypeId { get; set; }

		public string ProductTypeName { get; set; }

		public long ProductSampleId { get; set; }

		public string ProductSampleName { get; set; }
		
		public long ProductSpecId { get; set; }

		public string ProductSpecName { get; set; }

		public string ProductUnit { get; set; }

		/// <summary>
		/// Volume, SingleVolume, Amount and Tunnage are stored independently, and nothing here
		/// checks that they agree.
		/// </summary>
		public double Volume { get; set; }

		public double SingleVolume { get; set; }

		public long Amount { get; set; }

		public double Tunnage { get; set; }
	} 
}
