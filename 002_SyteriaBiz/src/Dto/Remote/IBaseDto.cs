/*
 * Contract for remote results: success flag, return code and error message.
 */
namespace Syteria.Biz.Dto.Remote
{
    public interface IBaseDto
    {
        bool Flag { get; }

        int Code { get; set; }

        string Mistake { get; set; }
    }
}
