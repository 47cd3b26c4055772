/*
 * Wraps a paged list of shipper product rows with totals for remaining volume, tunnage and average
 * price. The totals are non-nullable, so absent values read as zero.
 */
using Syteria.Biz.Dto.Remote;
namespace Syteria.Biz.Entity.Remote
{
	/// <summary>
	///	蒜票统计列表响应Dto
	/// </summary>
	public class NetGarlicRemainRootDto : BaseDto
	{
		public ListPageDto<ShipperProductDto> ListPage { get; set; }

		public double SumRemainVolume { get; set; }

		public double SumRemainTunnage { get; set; }

		public double SumRemainAvgPrice { get; set; }

	} 
}
