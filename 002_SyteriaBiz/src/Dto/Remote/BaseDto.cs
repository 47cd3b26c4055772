/*
 * Flag is true only when Code equals 1000; Mistake carries error text.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class BaseDto : IBaseDto
    {
        public bool Flag { get { return this.Code == 1000; } }

        public int Code { get; set; }

        public string Mistake { get; set; }
    }
}
