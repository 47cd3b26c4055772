/*
 * Carries one employee with department and work shift references, numeric codes for sex and
 * identity, three fingerprint slots, and a deleted flag.
 */
namespace Syteria.Biz.Entity.Remote
{
    public class EmployeeRM
    {
        public long? Id { get; set; }

        public string EmployeeCode { get; set; }

        public string EmployeeName { get; set; }

        public string Nickname { get; set; }

        public int? Sex { get; set; }

        public long? DeptId { get; set; }

        public string DeptName { get; set; }

        public long? WorkShiftId { get; set; }

        public string WorkShiftCode { get; set; }

        public string WorkShiftName { get; set; }

        public int? Identity { get; set; }

        /// <summary>
        /// The three fingerprint strings are independent slots. FingerCount is a separate value,
        /// and nothing here keeps it equal to the number of filled slots.
        /// </summary>
        public string Fingerprint1 { get; set; }

        public string Fingerprint2 { get; set; }

        public string Fingerprint3 { get; set; }

        public bool? Deleted { get; set; }

        public string LastUpdateTime { get; set; }

        public string AddTime { get; set; }

        public int? FingerCount { get; set; }
    }
}
