
/*
 * Registration result with no fields of its own beyond BaseDto.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class RegisterDto : BaseDto
    {
        public RegisterDto()
        {
        }
    }
}
