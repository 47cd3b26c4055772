
/*
 * Region code and name pair received from the remote service.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class RegionDto : BaseDto
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public RegionDto()
        {
        }
    }
}
