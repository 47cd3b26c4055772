/*
 * An account record with username, password, nickname, company photo, address and phone details,
 * and contact. It also keeps login and register times, an enabled flag, and a member type with
 * effective start and end times.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class PurchaserDto : BaseDto
    {
        public long Id { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string Nickname { get; set; }

        public string CompanyPhoto { get; set; }

        public string CompanyAddress { get; set; }

        public string CompanyDetailAddress { get; set; }

        public string CompanyPhone { get; set; }

        public string Contact { get; set; }

        public string LastLoginTime { get; set; }

        public string RegisterTime { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// 0 正式账户  1 体验账户
        /// </summary>
        public int MemberType = 0;

        /// <summary>
        /// EffectiveStartTime, EffectiveEndTime and MemberType are public fields, not properties.
        /// MemberType starts at 0, and the two time strings start as null.
        /// </summary>
        public string EffectiveStartTime;

        public string EffectiveEndTime;

        public string AddTime { get; set; }
    }
}
