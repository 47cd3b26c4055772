/*
 * Carries one Saas package with name, code, type id, config string, price, effective time and
 * enabled flag.
 */
using Syteria.Biz.Dto.Remote;
namespace Syteria.Biz.Entity.Remote
{
	/// <summary>
	///	Saas套餐列表响应Dto
	/// </summary>
	public class SaasDto : BaseDto
	{
		public long Id { get; set; }

		public string Name { get; set; }

		public string SaasCode { get; set; }

		public long SaasTypeId { get; set; }

		public string SaasConfigValue { get; set; }

		public double SaasMoney { get; set; }

		/// <summary>
		/// EffectiveTime is a double, and no unit is stated here.
		/// </summary>
		public double EffectiveTime { get; set; }

		public bool Enabled { get; set; }

		public string AddTime { get; set; }
	} 
}
