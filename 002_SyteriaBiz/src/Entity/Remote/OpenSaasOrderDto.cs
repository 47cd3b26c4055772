/*
 * Carries the created Saas order's id and number, and the payment URL returned for it.
 */
using Syteria.Biz.Dto.Remote;
namespace Syteria.Biz.Entity.Remote
{
	/// <summary>
	///	开通套餐响应Dto
	/// </summary>
	public class OpenSaasOrderDto : BaseDto
	{
		public long SaasOrderId { get; set; }

		public string SaasOrderNumber { get; set; }

		public string SaasPayUrl { get; set; }
	}
}
