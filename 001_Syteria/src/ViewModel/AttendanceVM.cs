/*
 * 考勤：员工、部门、班次、打卡明细、考勤表、工资、考勤规则与操作日志。
 */
using Syteria.Skin.Presentation;
using System;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 员工管理
    /// </summary>
    public class EmployeeManagerVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Free text for the employee code filter. Like every search field in this file it is an
        /// auto-property, so assigning it from code raises no change notification from this class.
        /// </summary>
        public string SearchEmployeeCode { get; set; }

        public string SearchEmployeeName { get; set; }

        /// <summary>
        /// Nullable, so the date filter can hold no date at all. A plain DateTime would always
        /// carry some value, DateTime.MinValue at the least.
        /// </summary>
        public DateTime? SearchDate { get; set; }

        /// <summary>
        /// Get-only and created with the object, so the collection instance the list binds to is
        /// never replaced. Refresh the rows by clearing and adding items rather than assigning a
        /// new collection.
        /// </summary>
        public ObservableCollection<EmployeeInfoVM> EmployeeInfoVMList { get; } = new ObservableCollection<EmployeeInfoVM>();
    }

    /// <summary>
    /// 员工列表的一行
    /// </summary>
    public class EmployeeInfoVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Every property of this row is an auto-property that never calls OnPropertyChanged. A
        /// value changed on a row already in EmployeeInfoVMList raises nothing from this class,
        /// while replacing the row in the ObservableCollection does raise the collection's own
        /// change event.
        /// </summary>
        public long Id { get; set; }

        public string EmployeeCode { get; set; }

        public string EmployeeName { get; set; }

        public string Nickname { get; set; }

        public string Sex { get; set; }

        /// <summary>
        /// DeptId and DeptName are stored side by side. Nothing here keeps them consistent, so the
        /// code that fills the row sets both.
        /// </summary>
        public long DeptId { get; set; }

        public string DeptName { get; set; }

        /// <summary>
        /// FingerCountText holds display text only. The numeric FingerCount lives on
        /// EmployeeDetailVM, and this row keeps no number for it.
        /// </summary>
        public string FingerCountText { get; set; }

        /// <summary>
        /// Identity holds the raw int and IdentityText its display form. They are assigned
        /// separately, and this class does not derive one from the other.
        /// </summary>
        public int Identity { get; set; }

        public string IdentityText { get; set; }

        /// <summary>
        /// WorkShiftId, WorkShiftCode and WorkShiftName are three independent values with no link
        /// enforced between them.
        /// </summary>
        public long WorkShiftId { get; set; }

        public string WorkShiftCode { get; set; }

        public string WorkShiftName { get; set; }

        /// <summary>
        /// AddTime is kept as already formatted text, not as a DateTime.
        /// </summary>
        public string AddTime { get; set; }
    }

    /// <summary>
    /// 员工的新建与修改
    /// </summary>
    public class EmployeeDetailVM : RequiredFieldsVM
    {
        /// <summary>
        /// Passes two arrays to the base that pair up by index: EmployeeName goes with 员工姓名 and
        /// EmployeeCode with 身份证号. The name strings are spelled like the literals given to
        /// OnPropertyChanged below, so keep them in step when renaming a property.
        /// </summary>
        public EmployeeDetailVM() : base(new[] { "EmployeeName", "EmployeeCode" }, new[] { "员工姓名", "身份证号" }) { }

        private long id;
        /// <summary>
        /// Every setter in this class stores the value and then calls OnPropertyChanged with the
        /// property name as a string literal, even when the new value equals the old one. A rename
        /// that misses the literal leaves the notification naming a property that no longer exists.
        /// </summary>
        public long Id
        {
            get { return id; }
            set { id = value; OnPropertyChanged("Id"); }
        }

        private string employeeName;
        public string EmployeeName
        {
            get { return employeeName; }
            set { employeeName = value; OnPropertyChanged("EmployeeName"); }
        }

        private string employeeCode;
        public string EmployeeCode
        {
            get { return employeeCode; }
            set { employeeCode = value; OnPropertyChanged("EmployeeCode"); }
        }

        private string nickname;
        public string Nickname
        {
            get { return nickname; }
            set { nickname = value; OnPropertyChanged("Nickname"); }
        }

        private int sex;
        /// <summary>
        /// Sex is an int here, while the list row EmployeeInfoVM holds Sex as a string. Moving data
        /// between the two needs a conversion in each direction.
        /// </summary>
        public int Sex
        {
            get { return sex; }
            set { sex = value; OnPropertyChanged("Sex"); }
        }

        private long deptId;
        public long DeptId
        {
            get { return deptId; }
            set { deptId = value; OnPropertyChanged("DeptId"); }
        }

        private int identity;
        public int Identity
        {
            get { return identity; }
            set { identity = value; OnPropertyChanged("Identity"); }
        }

        /// <summary>
        /// FingerCount sits beside the three fingerprint strings. Nothing in this class ties the
        /// count to how many of Fingerprint1, Fingerprint2 and Fingerprint3 are filled.
        /// </summary>
        private int fingerCount;
        public int FingerCount
        {
            get { return fingerCount; }
            set { fingerCount = value; OnPropertyChanged("FingerCount"); }
        }

        /// <summary>
        /// The fingerprint slots are plain strings, and no format or length check is made on them
        /// here.
        /// </summary>
        private string fingerprint1;
        public string Fingerprint1
        {
            get { return fingerprint1; }
            set { fingerprint1 = value; OnPropertyChanged("Fingerprint1"); }
        }

        private string fingerprint2;
        public string Fingerprint2
        {
            get { return fingerprint2; }
            set { fingerprint2 = value; OnPropertyChanged("Fingerprint2"); }
        }

        private string fingerprint3;
        public string Fingerprint3
        {
            get { return fingerprint3; }
            set { fingerprint3 = value; OnPropertyChanged("Fingerprint3"); }
        }

        /// <summary>
        /// Picking a shift in WorkShiftVMList does not, by anything in this class, fill
        /// WorkShiftCode and WorkShiftName. All three shift properties are set one by one.
        /// </summary>
        private long workShiftId;
        public long WorkShiftId
        {
            get { return workShiftId; }
            set { workShiftId = value; OnPropertyChanged("WorkShiftId"); }
        }

        private string workShiftCode;
        public string WorkShiftCode
        {
            get { return workShiftCode; }
            set { workShiftCode = value; OnPropertyChanged("WorkShiftCode"); }
        }

        private string workShiftName;
        public string WorkShiftName
        {
            get { return workShiftName; }
            set { workShiftName = value; OnPropertyChanged("WorkShiftName"); }
        }

        /// <summary>
        /// Lookup lists for the department and shift pickers, both get-only. The two names differ
        /// in casing (DeptInfoVmList vs WorkShiftVMList), so bindings must use each as written.
        /// </summary>
        public ObservableCollection<DeptInfoVM> DeptInfoVmList { get; } = new ObservableCollection<DeptInfoVM>();

        public ObservableCollection<WorkShiftVM> WorkShiftVMList { get; } = new ObservableCollection<WorkShiftVM>();
    }

    /// <summary>
    /// 班次
    /// </summary>
    public class WorkShiftVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Shift times and timestamps here are all strings. No parsing happens in this class, and
        /// nothing checks that WorkStartTime comes before WorkEndTime.
        /// </summary>
        public long Id { get; set; }

        public string ShiftName { get; set; }

        /// <summary>
        /// The property is spelled ShitfCode. Bindings and code must use that exact spelling, which
        /// differs from WorkShiftCode on the employee classes.
        /// </summary>
        public string ShitfCode { get; set; }

        public string WorkStartTime { get; set; }

        public string WorkEndTime { get; set; }

        public string AddTime { get; set; }

        public string LastUpdateTime { get; set; }
    }

    /// <summary>
    /// 部门管理
    /// </summary>
    public class DeptManagerVM : NotifyPropertyChanged
    {
        /// <summary>
        /// SearchDeptId is a string while DeptInfoVM.Id is a long, so the search text has to be
        /// parsed before it can be compared with an Id.
        /// </summary>
        public string SearchDeptId { get; set; }

        public string SearchDeptName { get; set; }

        /// <summary>
        /// Nullable, so the add-time filter can be left without a date.
        /// </summary>
        public DateTime? SearchAddTime { get; set; }

        public ObservableCollection<DeptInfoVM> DeptInfoVmList { get; } = new ObservableCollection<DeptInfoVM>();
    }

    /// <summary>
    /// 部门
    /// </summary>
    public class DeptInfoVM : NotifyPropertyChanged
    {
        public long Id { get; set; }

        public string DeptName { get; set; }

        /// <summary>
        /// EmployeeCount is a stored long. This class does not count employees itself.
        /// </summary>
        public long EmployeeCount { get; set; }

        public string AddTime { get; set; }
    }

    /// <summary>
    /// 部门的新建与修改
    /// </summary>
    public class DeptDetailVM : RequiredFieldsVM
    {
        /// <summary>
        /// A single required name, DeptName, paired by index with the label 部门名称.
        /// </summary>
        public DeptDetailVM() : base(new[] { "DeptName" }, new[] { "部门名称" }) { }

        private long id;
        public long Id
        {
            get { return id; }
            set { id = value; OnPropertyChanged("Id"); }
        }

        private string deptName;
        public string DeptName
        {
            get { return deptName; }
            set { deptName = value; OnPropertyChanged("DeptName"); }
        }
    }

    /// <summary>
    /// 打卡明细
    /// </summary>
    public class AttendanceDetailVM : NotifyPropertyChanged
    {
        /// <summary>
        /// The range bounds are strings, unlike the DateTime? filters elsewhere in this file. No
        /// parsing or ordering check is done in this class.
        /// </summary>
        public string StartDateTime { get; set; }

        public string EndDateTime { get; set; }

        public string EmployeeName { get; set; }

        /// <summary>
        /// DeptId is a long, so a department that has not been chosen reads as 0, not null.
        /// </summary>
        public long DeptId { get; set; }

        public ObservableCollection<DeptInfoVM> DeptInfoVmList { get; } = new ObservableCollection<DeptInfoVM>();

        public ObservableCollection<AttendanceDetailInfoVM> AttendanceDetailInfoVmList { get; } = new ObservableCollection<AttendanceDetailInfoVM>();
    }

    /// <summary>
    /// 一条打卡记录
    /// </summary>
    public class AttendanceDetailInfoVM : NotifyPropertyChanged
    {
        public long Id { get; set; }

        public long DeptId { get; set; }

        public string DeptName { get; set; }

        public long EmployeeId { get; set; }

        public string EmployeeCode { get; set; }

        public string EmployeeName { get; set; }

        public string SexName { get; set; }

        /// <summary>
        /// WorkTime, the shift times and the sign times are all strings. LateTime and LeaveTime are
        /// the only numeric fields in this row.
        /// </summary>
        public string WorkTime { get; set; }

        public string ShiftStartTime { get; set; }

        public string ShiftEndTime { get; set; }

        public string SignStartTime { get; set; }

        public string SignEndTime { get; set; }

        /// <summary>
        /// LateTime and LeaveTime are doubles, so fractional amounts are kept as is. This class
        /// does not fix their unit.
        /// </summary>
        public double LateTime { get; set; }

        public double LeaveTime { get; set; }

        public string StatusText { get; set; }
    }

    /// <summary>
    /// 月度考勤表
    /// </summary>
    public class AttendanceLookForVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Year and month are ints that default to 0 until set. A fresh object therefore holds
        /// month 0 and year 0, and nothing here checks a 1 to 12 range.
        /// </summary>
        public int SearchYear { get; set; }

        public int SearchMonth { get; set; }

        public ObservableCollection<AttendanceLookForInfoVM> AttendanceLookForInfoVmList { get; } = new ObservableCollection<AttendanceLookForInfoVM>();
    }

    /// <summary>
    /// 一名员工一个月的考勤，Day1..Day31 为每天的状态
    /// </summary>
    public class AttendanceLookForInfoVM : NotifyPropertyChanged
    {
        public long EmployeeId { get; set; }

        public string EmployeeName { get; set; }

        public string WorkDate { get; set; }

        /// <summary>
        /// The four counts are stored longs kept alongside Day1 to Day31. This class does not
        /// derive them from the day values, so they match the days only if the code filling the row
        /// makes them match.
        /// </summary>
        public long AttendanceCount { get; set; }

        public long LateCount { get; set; }

        public long LeaveCount { get; set; }

        public long AbsentCount { get; set; }

        /// <summary>
        /// Each DayN holds one int for that calendar day, numbered from 1. Any day never assigned
        /// keeps the int default 0, including Day29 to Day31 when they are left unset.
        /// </summary>
        public int Day1 { get; set; }

        public int Day2 { get; set; }

        public int Day3 { get; set; }

        public int Day4 { get; set; }

        public int Day5 { get; set; }

        public int Day6 { get; set; }

        public int Day7 { get; set; }

        public int Day8 { get; set; }

        public int Day9 { get; set; }

        public int Day10 { get; set; }

        public int Day11 { get; set; }

        public int Day12 { get; set; }

        public int Day13 { get; set; }

        public int Day14 { get; set; }

        public int Day15 { get; set; }

        public int Day16 { get; set; }

        public int Day17 { get; set; }

        public int Day18 { get; set; }

        public int Day19 { get; set; }

        public int Day20 { get; set; }

        public int Day21 { get; set; }

        public int Day22 { get; set; }

        public int Day23 { get; set; }

        public int Day24 { get; set; }

        public int Day25 { get; set; }

        public int Day26 { get; set; }

        public int Day27 { get; set; }

        public int Day28 { get; set; }

        public int Day29 { get; set; }

        public int Day30 { get; set; }

        /// <summary>
        /// Day31 is the last slot. There is no array or indexer, so code that fills days by number
        /// has to map each number to its own property.
        /// </summary>
        public int Day31 { get; set; }
    }

    /// <summary>
    /// 工资计算
    /// </summary>
    public class CashSalaryVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Both bounds are nullable, and nothing here checks that StartTime comes before EndTime.
        /// </summary>
        public DateTime? StartTime { get; set; }

        public DateTime? EndTime { get; set; }

        public ObservableCollection<CashSalaryInfoVM> CashSalaryInfoVMList { get; } = new ObservableCollection<CashSalaryInfoVM>();
    }

    /// <summary>
    /// 一名员工的工资
    /// </summary>
    public class CashSalaryInfoVM : NotifyPropertyChanged
    {
        public long EmployeeId { get; set; }

        public string EmployeeName { get; set; }

        public string EmployeeCode { get; set; }

        public long DeptId { get; set; }

        public string DeptName { get; set; }

        public string SexName { get; set; }

        public string WorkTime { get; set; }

        /// <summary>
        /// Each shift kind has a day count stored as a long and an amount stored as a double, in
        /// three matching pairs.
        /// </summary>
        public long MorningShiftDay { get; set; }

        public double MorningShiftSalary { get; set; }

        public long HalfShiftDay { get; set; }

        public double HalfShiftSalary { get; set; }

        public long AllShiftDay { get; set; }

        public double AllShiftSalary { get; set; }

        /// <summary>
        /// EmployeeSalary is stored, not computed. This class does not add MorningShiftSalary,
        /// HalfShiftSalary and AllShiftSalary, so the total agrees with them only if the code
        /// filling the row makes it so.
        /// </summary>
        public double EmployeeSalary { get; set; }
    }

    /// <summary>
    /// 考勤设置：规则、班次与各部门工资
    /// </summary>
    public class AttendanceSettingVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Every setter in this class stores the value and raises OnPropertyChanged with its name
        /// as a literal, even when the value is unchanged.
        /// </summary>
        private int repeatInvalidTime;
        public int RepeatInvalidTime
        {
            get { return repeatInvalidTime; }
            set { repeatInvalidTime = value; OnPropertyChanged("RepeatInvalidTime"); }
        }

        /// <summary>
        /// The limit values are ints with no range check in this class, so negative numbers are
        /// accepted as they are.
        /// </summary>
        private int lateLimitTime;
        public int LateLimitTime
        {
            get { return lateLimitTime; }
            set { lateLimitTime = value; OnPropertyChanged("LateLimitTime"); }
        }

        private int leaveLimitTime;
        public int LeaveLimitTime
        {
            get { return leaveLimitTime; }
            set { leaveLimitTime = value; OnPropertyChanged("LeaveLimitTime"); }
        }

        /// <summary>
        /// Each shift kind stores its start and end as separate hour and minute strings, four per
        /// shift and twelve in all. Combining them into times and checking ranges such as 0 to 23
        /// is not done in this class.
        /// </summary>
        private string morningShiftHourStartTime;
        public string MorningShiftHourStartTime
        {
            get { return morningShiftHourStartTime; }
            set { morningShiftHourStartTime = value; OnPropertyChanged("MorningShiftHourStartTime"); }
        }

        private string morningShiftHourEndTime;
        public string MorningShiftHourEndTime
        {
            get { return morningShiftHourEndTime; }
            set { morningShiftHourEndTime = value; OnPropertyChanged("MorningShiftHourEndTime"); }
        }

        private string morningShiftMinuteStartTime;
        public string MorningShiftMinuteStartTime
        {
            get { return morningShiftMinuteStartTime; }
            set { morningShiftMinuteStartTime = value; OnPropertyChanged("MorningShiftMinuteStartTime"); }
        }

        private string morningShiftMinuteEndTime;
        public string MorningShiftMinuteEndTime
        {
            get { return morningShiftMinuteEndTime; }
            set { morningShiftMinuteEndTime = value; OnPropertyChanged("MorningShiftMinuteEndTime"); }
        }

        private string halfShiftHourStartTime;
        public string HalfShiftHourStartTime
        {
            get { return halfShiftHourStartTime; }
            set { halfShiftHourStartTime = value; OnPropertyChanged("HalfShiftHourStartTime"); }
        }

        private string halfShiftHourEndTime;
        public string HalfShiftHourEndTime
        {
            get { return halfShiftHourEndTime; }
            set { halfShiftHourEndTime = value; OnPropertyChanged("HalfShiftHourEndTime"); }
        }

        private string halfShiftMinuteStartTime;
        public string HalfShiftMinuteStartTime
        {
            get { return halfShiftMinuteStartTime; }
            set { halfShiftMinuteStartTime = value; OnPropertyChanged("HalfShiftMinuteStartTime"); }
        }

        private string halfShiftMinuteEndTime;
        public string HalfShiftMinuteEndTime
        {
            get { return halfShiftMinuteEndTime; }
            set { halfShiftMinuteEndTime = value; OnPropertyChanged("HalfShiftMinuteEndTime"); }
        }

        private string allShiftHourStartTime;
        public string AllShiftHourStartTime
        {
            get { return allShiftHourStartTime; }
            set { allShiftHourStartTime = value; OnPropertyChanged("AllShiftHourStartTime"); }
        }

        private string allShiftHourEndTime;
        public string AllShiftHourEndTime
        {
            get { return allShiftHourEndTime; }
            set { allShiftHourEndTime = value; OnPropertyChanged("AllShiftHourEndTime"); }
        }

        private string allShiftMinuteStartTime;
        public string AllShiftMinuteStartTime
        {
            get { return allShiftMinuteStartTime; }
            set { allShiftMinuteStartTime = value; OnPropertyChanged("AllShiftMinuteStartTime"); }
        }

        private string allShiftMinuteEndTime;
        public string AllShiftMinuteEndTime
        {
            get { return allShiftMinuteEndTime; }
            set { allShiftMinuteEndTime = value; OnPropertyChanged("AllShiftMinuteEndTime"); }
        }

        /// <summary>
        /// Get-only list of per-department salary rows, created once with the object.
        /// </summary>
        public ObservableCollection<SalarySettingInfoVM> SalarySettingInfoVMList { get; } = new ObservableCollection<SalarySettingInfoVM>();
    }

    /// <summary>
    /// 一个部门的工资设置
    /// </summary>
    public class SalarySettingInfoVM : NotifyPropertyChanged
    {
        /// <summary>
        /// SexName is display text here, while SalarySettingDetailVM holds Sex as an int. The late
        /// and leave charges are doubles like the shift salaries.
        /// </summary>
        public long Id { get; set; }

        public long DeptId { get; set; }

        public string DeptName { get; set; }

        public string SexName { get; set; }

        public double MorningShiftSalary { get; set; }

        public double HalfShiftSalary { get; set; }

        public double AllShiftSalary { get; set; }

        public double LateCharge { get; set; }

        public double LeaveCharge { get; set; }
    }

    /// <summary>
    /// 工资设置的新建与修改
    /// </summary>
    public class SalarySettingDetailVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Derives from NotifyPropertyChanged rather than RequiredFieldsVM, so no required-field
        /// names are passed to a base. Each setter notifies even when the value does not change.
        /// </summary>
        private long id;
        public long Id
        {
            get { return id; }
            set { id = value; OnPropertyChanged("Id"); }
        }

        /// <summary>
        /// DeptId and DeptName are set separately. Choosing from DeptInfoVmList does not fill
        /// DeptName by itself in this class.
        /// </summary>
        private long deptId;
        public long DeptId
        {
            get { return deptId; }
            set { deptId = value; OnPropertyChanged("DeptId"); }
        }

        private string deptName;
        public string DeptName
        {
            get { return deptName; }
            set { deptName = value; OnPropertyChanged("DeptName"); }
        }

        /// <summary>
        /// Sex is an int, defaulting to 0, while the list row carries SexName as text.
        /// </summary>
        private int sex;
        public int Sex
        {
            get { return sex; }
            set { sex = value; OnPropertyChanged("Sex"); }
        }

        private double morningShiftSalary;
        public double MorningShiftSalary
        {
            get { return morningShiftSalary; }
            set { morningShiftSalary = value; OnPropertyChanged("MorningShiftSalary"); }
        }

        private double halfShiftSalary;
        public double HalfShiftSalary
        {
            get { return halfShiftSalary; }
            set { halfShiftSalary = value; OnPropertyChanged("HalfShiftSalary"); }
        }

        private double allShiftSalary;
        public double AllShiftSalary
        {
            get { return allShiftSalary; }
            set { allShiftSalary = value; OnPropertyChanged("AllShiftSalary"); }
        }

        private double lateCharge;
        public double LateCharge
        {
            get { return lateCharge; }
            set { lateCharge = value; OnPropertyChanged("LateCharge"); }
        }

        private double leaveCharge;
        public double LeaveCharge
        {
            get { return leaveCharge; }
            set { leaveCharge = value; OnPropertyChanged("LeaveCharge"); }
        }

        /// <summary>
        /// Department choices for the picker. Note the Vm casing in the name.
        /// </summary>
        public ObservableCollection<DeptInfoVM> DeptInfoVmList { get; } = new ObservableCollection<DeptInfoVM>();
    }

    /// <summary>
    /// 考勤机操作日志
    /// </summary>
    public class OperationLogVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Nullable, so the log can be searched with no date chosen.
        /// </summary>
        public DateTime? SearchAddTime { get; set; }

        public ObservableCollection<OperationLogInfoVM> OperationLogVmList { get; } = new ObservableCollection<OperationLogInfoVM>();
    }

    /// <summary>
    /// 一条操作日志
    /// </summary>
    public class OperationLogInfoVM : NotifyPropertyChanged
    {
        public long Id { get; set; }

        /// <summary>
        /// EmployeeId and DeptId are strings here, unlike the long ids on the other rows in this
        /// file. Comparing them with those ids needs a conversion.
        /// </summary>
        public string EmployeeId { get; set; }

        public string EmployeeCode { get; set; }

        public string EmployeeName { get; set; }

        public string DeptId { get; set; }

        public string DeptName { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// AddTime is kept as formatted text.
        /// </summary>
        public string AddTime { get; set; }
    }
}
