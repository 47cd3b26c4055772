/*
 * Generic envelope of a status code, error text and typed Data. RemoteData leaves Data as object.
 */
namespace Syteria.Biz.Entity.Remote
{
    public class RemoteModel<TData>
    {
        public int Code { get; set; }

        public string Mistake { get; set; }

        public TData Data { get; set; }
    }

    public class RemoteData : RemoteModel<object> { }
}
