/*
 * One page of net garlic purchase orders wrapped in ListPage, plus SumVolume, SumTunnage,
 * SumPrice, SumAvgPrice and SumOrderCount fields.
 */
using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Entity.Remote
{
    public class NetGarlicPurchaseOrderListRootDto : BaseDto
    {
        public ListPageDto<NetGarlicPurchaseOrderDto> ListPage { get; set; }

        public double SumVolume { get; set; }

        public double SumTunnage { get; set; }

        public double SumPrice { get; set; }

        public double SumAvgPrice { get; set; }

        public int SumOrderCount { get; set; }
    }
}
