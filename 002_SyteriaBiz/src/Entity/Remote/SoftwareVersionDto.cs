/*
 * Carries one app release with title, description, version string and file URL.
 */
using Syteria.Biz.Dto.Remote;
namespace Syteria.Biz.Entity.Remote
{
	/// <summary>
	///	APP软件更新响应Dto
	/// </summary>
	public class SoftwareVersionDto : BaseDto
	{
		public long Id { get; set; }

		public string Title { get; set; }

		public string Description { get; set; }

		public string Version { get; set; }

		public string FileUrl { get; set; }

		/// <summary>
		/// This field is spelled Addtime, unlike the AddTime used by the other types here.
		/// </summary>
		public string Addtime { get; set; }
		
	} 
}
