/*
 * Company profile fields, all held as strings: name, photo, province, city and district codes,
 * detail address, phone and contact.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class PurchaserCompanyInfoDto : BaseDto
    {
        public string CompanyName { get; set; }

        public string CompanyPhoto { get; set; }

        public string ProvinceCode { get; set; }

        public string CityCode { get; set; }

        public string DistrictCode { get; set; }

        public string CompanyDetailAddress { get; set; }

        public string CompanyPhone { get; set; }

        public string CompanyContact { get; set; }
    }
}
