using Syteria.Framework.Dtos;

namespace Syteria.Biz.Dto.Remote
{
    public class RegisterDto : BaseDto
    {
        public RegisterDto()
        {
        }
    }
}
