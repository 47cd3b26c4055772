/*
 * Selectable option with a value, a display name and a Selected flag.
 */
using Syteria.Biz.Dto.Remote;

namespace Syteria.Biz.Entity.Remote
{
    public class AccountTypeDto : BaseDto
    {
        public string Value { get; set; }

        public string Name { get; set; }

        public bool Selected { get; set; }
    }
}
