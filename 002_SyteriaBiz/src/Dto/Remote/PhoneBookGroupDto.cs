/*
 * A phone book group with its ID, name and add time string.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class PhoneBookGroupDto : BaseDto
    {
        public long Id { get; set; }

        public string GroupName { get; set; }

        public string AddTime { get; set; }
    }
}
