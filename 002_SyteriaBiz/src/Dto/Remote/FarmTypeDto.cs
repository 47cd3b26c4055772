/*
 * A farm type entry: a numeric ID paired with a name.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class FarmTypeDto : BaseDto
    {
        public long Id { get; set; }

        public string Name { get; set; }
    }
}
