/*
 * Wraps a paged list of net garlic sale orders with sums of volume, tunnage, price, average price
 * and order count. These are non-nullable, so absent values read as zero.
 */
using Syteria.Biz.Dto.Remote;
namespace Syteria.Biz.Entity.Remote
{
	/// <summary>
	///	蒜票销售单列表响应Dto
	/// </summary>
	public class NetGarlicSaleOrderListRootDto : BaseDto
	{
		public ListPageDto<NetGarlicSaleOrderDto> ListPage { get; set; }

		public double SumVolume { get; set; }

		public double SumTunnage { get; set; }

		public double SumPrice { get; set; }

		public double SumAvgPrice { get; set; }

		public int SumOrderCount { get; set; }

	} 
}
