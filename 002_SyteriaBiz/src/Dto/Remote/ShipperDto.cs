
/*
 * Shipper account record from the remote service. It holds contact details, a username and
 * password, an enabled switch, and add and update times kept as strings.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class ShipperDto : BaseDto
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public string PhoneNumber { get; set; }

        public string Address { get; set; }

        public string Password { get; set; }

        public string Username { get; set; }

        public string AddTime { get; set; }

        public bool Enabled { get; set; }

        public string LastUpdateTime { get; set; }

        public ShipperDto()
        {
        }
    }
}
