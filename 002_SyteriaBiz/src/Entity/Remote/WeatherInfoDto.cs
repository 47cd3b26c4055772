/*
 * Carries one weather report: city name and code, weather name, weekday name, temperatures and a
 * description.
 */
using Syteria.Biz.Dto.Remote;
namespace Syteria.Biz.Entity.Remote
{
	/// <summary>
	///	天气预报响应Dto
	/// </summary>
	public class WeatherInfoDto : BaseDto
	{
		public string CityName { get; set; }

		public string CityCode { get; set; }

		public string WeatherName { get; set; }

		public string WeekName { get; set; }

		/// <summary>
		/// Both temperatures are strings, so no unit or number format is enforced here.
		/// </summary>
		public string Temperature { get; set; }

		public string MaxTemperature { get; set; }

		public string Description { get; set; }
	} 
}
