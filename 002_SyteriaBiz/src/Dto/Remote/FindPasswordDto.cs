/*
 * Declares no members of its own and only carries what BaseDto provides.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class FindPasswordDto : BaseDto
    {
    }
}
