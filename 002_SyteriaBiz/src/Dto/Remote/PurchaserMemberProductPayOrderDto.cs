/*
 * A pay order for a member product. It holds string IDs, a serial, product names, nullable decimal
 * sale and save prices, a pay channel and a pay URL.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class PurchaserMemberProductPayOrderDto : BaseDto
    {
        public string Id { get; set; }

        public string Sn { get; set; }

        public string MemberProductId { get; set; }

        public string MemberProductName { get; set; }

        public string MemberProductShortName { get; set; }

        public decimal? SalePrice { get; set; }

        public decimal? SavePrice { get; set; }

        public string PayChannel { get; set; }

        public string PayUrl { get; set; }
    }
}
