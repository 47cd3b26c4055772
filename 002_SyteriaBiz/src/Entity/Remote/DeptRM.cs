/*
 * Carries one department with its employee count, and its update and add times as strings.
 */
namespace Syteria.Biz.Entity.Remote
{
    public class DeptRM
    {
        public long? Id { get; set; }

        public string DeptName { get; set; }

        public long? EmployeeCount { get; set; }

        public string LastUpdateTime { get; set; }

        public string AddTime { get; set; }
    }
}
