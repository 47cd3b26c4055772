/*
 * A printer name with an integer type code and a page count.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class PrinterInfoDto : BaseDto
    {
        public string PrinterName { get; set; }

        public int PrinterType { get; set; }

        public int PageCount { get; set; }
    }
}
