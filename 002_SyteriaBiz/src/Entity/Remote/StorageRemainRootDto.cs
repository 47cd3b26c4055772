/*
 * Wraps a paged list of StorageRemainDto stock rows with sums of volume, tunnage, piece count and
 * order count.
 */
using Syteria.Biz.Dto.Remote;
namespace Syteria.Biz.Entity.Remote
{
	/// <summary>
	///	储存库存统计列表响应Dto
	/// </summary>
	public class StorageRemainRootDto : BaseDto
	{
		public ListPageDto<StorageRemainDto> ListPage { get; set; }

		public double SumVolume { get; set; }

		public double SumTunnage { get; set; }

		public long SumAmount { get; set; }

		public long SumOrderCount { get; set; }
	} 
}
