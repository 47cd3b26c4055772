/*
 * Wraps one unit string and has no ID of its own.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class ProductUnitDto : BaseDto
    {
        public string Unit { get; set; }
    }
}
