/*
 * Wraps a single value of type T. DataValue holds default(T) until it is set.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class DataDto<T> : BaseDto
    {
        public T DataValue { get; set; }
    }
}
