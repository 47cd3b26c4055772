/*
 * Wraps a paged list of StorageStatisticsDto rows. It adds totals for inbound and outbound piece
 * counts, volumes and tunnage, plus an order count.
 */
using Syteria.Biz.Dto.Remote;
namespace Syteria.Biz.Entity.Remote
{
	/// <summary>
	///	储存入库统计列表响应Dto
	/// </summary>
	public class StorageStatisticsRootDto : BaseDto
	{
		public ListPageDto<StorageStatisticsDto> ListPage { get; set; }

		public long TotalSumObtainAmount { get; set; }

		public double TotalSumObtainVolume { get; set; }

		public double TotalSumObtainTunnage { get; set; }

		/// <summary>
		/// The outbound totals mirror the three inbound ones above.
		/// </summary>
		public long TotalSumTakeAmount { get; set; }

		public double TotalSumTakeTunnage { get; set; }

		public double TotalSumTakeVolume { get; set; }

		public long SumOrderCount { get; set; }
	} 
}
