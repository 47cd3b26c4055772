/*
 * Shipper account record that holds login Username and Password alongside name, phone and address.
 */
namespace Syteria.Biz.Entity.Remote
{
    public class ShipperRM
    {
        public long? Id { get; set; }

        /// <summary>
        ///客户名称
        /// <summary>
        public string Name { get; set; }

        /// <summary>
        ///客户手机号码
        /// <summary>
        public string PhoneNumber { get; set; }
        public string Address { get; set; }

        /// <summary>
        ///登录密码
        /// <summary>
        public string Password { get; set; }

        /// <summary>
        ///登录账号
        /// <summary>
        public string Username { get; set; }

        /// <summary>
        /// Timestamps are plain strings, so nothing here parses or checks them.
        /// </summary>
        public string AddTime { get; set; }
        /// <summary>
        /// Nullable, so null means no value was supplied, which is distinct from false.
        /// </summary>
        public bool? Enabled { get; set; }

        public string LastUpdateTime { get; set; }
        
    }
}
