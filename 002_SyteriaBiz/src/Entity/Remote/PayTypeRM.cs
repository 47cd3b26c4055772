/*
 * Pairs a pay type's name with a plain int id, which reads 0 when unset.
 */
namespace Syteria.Biz.Entity.Remote
{
    public class PayTypeRM
    {
        public int PayTypeId { get; set; }
        public string PayTypeName { get; set; }
    }
}
