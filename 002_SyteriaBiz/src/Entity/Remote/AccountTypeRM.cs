/*
 * Carries one value and name option with a flag marking it selected.
 */
namespace Syteria.Biz.Entity.Remote
{
    public class AccountTypeRM
    {
        public string Value { get; set; }

        public string Name { get; set; }

        public bool Selected { get; set; }
    }
}
