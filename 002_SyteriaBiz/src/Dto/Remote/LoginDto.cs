/*
 * Carries a single Token string and nothing else of its own.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class LoginDto : BaseDto
    {
        public string Token { get; set; }
    }
}
