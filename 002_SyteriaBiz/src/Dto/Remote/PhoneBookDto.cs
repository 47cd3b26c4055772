/*
 * A phone book entry holding a name and number. It names its group by both ID and name, and keeps
 * add and update times as strings.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class PhoneBookDto : BaseDto
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public string PhoneNumber { get; set; }

        public long PhoneBookGroupId { get; set; }

        public string PhoneBookGroupName { get; set; }

        public string LastUpdateTime { get; set; }

        public string AddTime { get; set; }
    }
}
