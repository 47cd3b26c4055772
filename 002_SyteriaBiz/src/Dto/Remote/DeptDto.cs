/*
 * A department record with its ID, name, employee count, and add and update times kept as strings.
 */
namespace Syteria.Biz.Dto.Remote
{
    public class DeptDto : BaseDto
    {
        public long Id { get; set; }

        public string DeptName { get; set; }

        public long EmployeeCount { get; set; }

        public string LastUpdateTime { get; set; }

        public string AddTime { get; set; }
    }
}
