/*
 * Carries one account client's id, name, phone and add time as a plain string.
 */
namespace Syteria.Biz.Entity.Remote
{
    public class AccountClientRM
    {
        public long? Id { get; set; }

        public string Name { get; set; }

        public string Phone { get; set; }

        public string AddTime { get; set; }
    }
}
