/*
 * Carries SMS settings: an open status code, an opening time limit as a string, and an SMS count.
 */
using Syteria.Biz.Dto.Remote;
namespace Syteria.Biz.Entity.Remote
{
	/// <summary>
	///	短信配置响应Dto
	/// </summary>
	public class SmsPurchaserConfigDto: BaseDto
	{
		public int OpenStatus { get; set; }

		public string LimitOpenTime { get; set; }

		public int SmsCount { get; set; }
		
	} 
}
