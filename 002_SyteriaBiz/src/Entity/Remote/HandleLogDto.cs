/*
 * One log entry with a type name and type code, a description and its add time kept as text.
 */
using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Entity.Remote
{
    public class HandleLogDto : BaseDto
    {
        public long Id { get; set; }

        public string TypeName { get; set; }

        public string TypeCode { get; set; }

        public string Description { get; set; }

        public string AddTime { get; set; }
    }
}
