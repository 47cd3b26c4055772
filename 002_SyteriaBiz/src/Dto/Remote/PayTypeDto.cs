/*
 * Pairs an integer pay type ID with its name.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class PayTypeDto : BaseDto
    {
        public int PayTypeId { get; set; }

        public string PayTypeName { get; set; }
    }
}
