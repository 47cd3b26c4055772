/*
 * Code-behind for an attendance settings page that edits three work shifts (all, half and
 * morning), three attendance rule minute limits and a per-department salary list. The constructor
 * fills the combo boxes from fixed label-to-value dictionaries. Refresh, which runs on navigation
 * and after salary edits, pulls data from IWorkConfigService and copies it into the
 * AttendanceSettingVM held in DataContext. The save and delete buttons read the view model,
 * validate where needed and send the values back through the same service. Each remote call is
 * wrapped in a Staffer whose DoExecute handler reports its result with FromBaseDto.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Tools.Attendance.Settings
{
    /// <summary>
    /// AttendanceSettingPage.xaml 的交互逻辑
    /// </summary>
    public partial class AttendanceSettingPage : UserControl, IPage
    {
        /// <summary>
        /// Maps display labels to minute counts and is shared by the late, leave and repeat-invalid
        /// combo boxes; the last entry, "1小时", maps to 60 rather than following the five-minute
        /// steps.
        /// </summary>
        private Dictionary<string, int> minuteDictionary = new Dictionary<string, int>();
        /// <summary>
        /// Minute-of-hour choices "00" to "59", with each key equal to its value, so the text shown
        /// is also the text stored in the view model.
        /// </summary>
        private Dictionary<string, string> minuteTimeValueDictionary = new Dictionary<string, string>();
        /// <summary>
        /// Hour choices "00" to "23", keyed the same way as the minute table.
        /// </summary>
        private Dictionary<string, string> hourTimeValueDictionary = new Dictionary<string, string>();
        public AttendanceSettingPage()
        {
            InitializeComponent();

            // Keys must be unique because Dictionary.Add throws on a duplicate label.
            minuteDictionary.Add("0分钟", 0);
            minuteDictionary.Add("5分钟", 5);
            minuteDictionary.Add("10分钟", 10);
            minuteDictionary.Add("15分钟", 15);
            minuteDictionary.Add("20分钟", 20);
            minuteDictionary.Add("25分钟", 25);
            minuteDictionary.Add("30分钟", 30);
            minuteDictionary.Add("1小时", 60);

            hourTimeValueDictionary.Clear();
            for (int i = 0; i < 24; i++)
            {
                // The "00" format pads single digits, for example 7 becomes "07". This matches the
                // two-digit parts that Refresh splits out of server times and that the save
                // handler joins back together.
                string key = i.ToString("00");
                this.hourTimeValueDictionary.Add(key, key);
            }

            this.minuteTimeValueDictionary.Clear();
            for (int j = 0; j < 60; j++)
            {
                string key2 = j.ToString("00");
                this.minuteTimeValueDictionary.Add(key2, key2);
            }

            // One dictionary instance is the ItemsSource of several combo boxes, so a change to it
            // would show up in all of them.
            this.CboLateLimitTime.ItemsSource = minuteDictionary;
            this.CboLeaveLimitTime.ItemsSource = minuteDictionary;
            this.CboRepeatInvalidTime.ItemsSource = minuteDictionary;

            this.CboAllShiftStartHour.ItemsSource = hourTimeValueDictionary;
            this.CboAllShiftEndHour.ItemsSource = hourTimeValueDictionary;
            this.CboAllShiftStartMinute.ItemsSource = minuteTimeValueDictionary;
            this.CboAllShiftEndMinute.ItemsSource = minuteTimeValueDictionary;

            this.CboHalfShiftStartHour.ItemsSource = hourTimeValueDictionary;
            this.CboHalfShiftEndHour.ItemsSource = hourTimeValueDictionary;
            this.CboHalfShiftStartMinute.ItemsSource = minuteTimeValueDictionary;
            this.CboHalfShiftEndMinute.ItemsSource = minuteTimeValueDictionary;

            this.CboMorningShiftStartHour.ItemsSource = hourTimeValueDictionary;
            this.CboMorningShiftStartMinute.ItemsSource = minuteTimeValueDictionary;
            this.CboMorningShiftEndHour.ItemsSource = hourTimeValueDictionary;
            this.CboMorningShiftEndMinute.ItemsSource = minuteTimeValueDictionary;
        }

        /// <summary>
        /// Opens the salary dialog with no id. When the dialog reports OK, only the salary section
        /// is reloaded, and the shift and rule edits on screen are left alone.
        /// </summary>
        private void BtnCreateSalaySetting_Click(object sender, RoutedEventArgs e)
        {
            SalarySettingDetailDialog dialog = new SalarySettingDetailDialog();
            dialog.OkClick += (SalarySettingDetailDialog dialog2) =>
            {
                this.Refresh(false, false, true);
            };
            SyteriaDialogHost.Show(null, dialog);
        }

        /// <summary>
        /// Checks the all, half and morning shifts in that order and stops at the first bad range
        /// with an alert, so nothing is saved unless all three pass.
        /// </summary>
        private void BtnSaveWorkShift_Click(object sender, RoutedEventArgs e)
        {
            var dataContext = this.DataContext as AttendanceSettingVM;
            // Joins the hour and minute into "HH:mm:00"; for example "08", "30" gives "08:30:00",
            // which parses to 8 h 30 min.
            TimeSpan timeSpan = TimeSpan.Parse(dataContext.AllShiftHourStartTime + ":" + dataContext.AllShiftMinuteStartTime + ":00");
            TimeSpan timeSpan2 = TimeSpan.Parse(dataContext.AllShiftHourEndTime + ":" + dataContext.AllShiftMinuteEndTime + ":00");
            // CompareTo returning zero or less rejects an end equal to or before the start. A
            // shift therefore cannot span midnight: 22:00 to 06:00 is refused, and so is 09:00 to
            // 09:00.
            if (timeSpan2.CompareTo(timeSpan) <= 0)
            {
                SyteriaDialogHost.Show(new AlertBox("全班的时间范围不正确"));
            }
            else
            {
                TimeSpan timeSpan3 = TimeSpan.Parse(dataContext.HalfShiftHourStartTime + ":" + dataContext.HalfShiftMinuteStartTime + ":00");
                TimeSpan timeSpan4 = TimeSpan.Parse(dataContext.HalfShiftHourEndTime + ":" + dataContext.HalfShiftMinuteEndTime + ":00");
                if (timeSpan4.CompareTo(timeSpan3) <= 0)
                {
                    SyteriaDialogHost.Show(new AlertBox("半班的时间范围不正确"));
                }
                else
                {
                    TimeSpan timeSpan5 = TimeSpan.Parse(dataContext.MorningShiftHourStartTime + ":" + dataContext.MorningShiftMinuteStartTime + ":00");
                    TimeSpan timeSpan6 = TimeSpan.Parse(dataContext.MorningShiftHourEndTime + ":" + dataContext.MorningShiftMinuteEndTime + ":00");
                    if (timeSpan6.CompareTo(timeSpan5) <= 0)
                    {
                        SyteriaDialogHost.Show(new AlertBox("早班的时间范围不正确"));
                    }
                    else
                    {
                        // Each shift is sent as "HH:mm-HH:mm" without seconds, for example
                        // "08:30-12:00", in the same colon-separated form that Refresh later
                        // splits.
                        string morningShiftCopy = dataContext.MorningShiftHourStartTime + ":" + dataContext.MorningShiftMinuteStartTime + "-" + dataContext.MorningShiftHourEndTime + ":" + dataContext.MorningShiftMinuteEndTime;
                        string halfShiftCopy = dataContext.HalfShiftHourStartTime + ":" + dataContext.HalfShiftMinuteStartTime + "-" + dataContext.HalfShiftHourEndTime + ":" + dataContext.HalfShiftMinuteEndTime;
                        string allShifCopy = dataContext.AllShiftHourStartTime + ":" + dataContext.AllShiftMinuteStartTime + "-" + dataContext.AllShiftHourEndTime + ":" + dataContext.AllShiftMinuteEndTime;
                        // No OnSuccess handler is attached here, so a successful save does not
                        // reload the page.
                        Staffer staffer = new Staffer(this);
                        staffer.DoExecute += (object o, Staffer.StafferReport d) =>
                        {
                            var service = ServiceFactory.GetSerivce<IWorkConfigService>();
                            BaseDto baseDto = service.SaveWorkShift(morningShiftCopy, halfShiftCopy, allShifCopy);
                            d.FromBaseDto(baseDto);
                        };
                        staffer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// The flags choose which sections reload, and all three default to true. OnNavigatedTo
        /// uses the defaults, while the salary add, modify and delete paths pass (false, false,
        /// true).
        /// </summary>
        public void Refresh(bool refreshShift = true, bool refreshRule = true, bool refreshSalary = true)
        {
            // The view model is read once here, before the work handler is set up; the lambdas
            // below write into this captured instance.
            var dataContext = this.DataContext as AttendanceSettingVM;
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (object o, Staffer.StafferReport d) =>
            {
                IWorkConfigService workConfigService = ServiceFactory.GetSerivce<IWorkConfigService>();
                // One BaseDto serves as the combined report. It starts with Code 1000, and each
                // failed fetch overwrites Code. A later successful section does not reset it, so
                // when several fetches fail, the code of the last one checked is the one reported.
                BaseDto baseDto = new BaseDto();
                baseDto.Code = 1000;
                if (refreshShift)
                {
                    var result1 = workConfigService.GetWorkShift();
                    if (result1.Flag)
                    {
                        // View model updates are wrapped in Dispatcher.Invoke, so they run on the
                        // page's dispatcher thread and not on the thread that runs the handler.
                        this.Dispatcher.Invoke(() =>
                        {
                            // Shifts are matched by ShitfCode. If a code is missing from the
                            // result, that shift's fields keep their previous values.
                            WorkShiftDto workShiftMorningDto = result1.FirstOrDefault<WorkShiftDto>((WorkShiftDto dto) => dto.ShitfCode == "work_morning_shift");
                            WorkShiftDto workShiftHalfDto;
                            if (workShiftMorningDto != null)
                            {
                                if (!string.IsNullOrWhiteSpace(workShiftMorningDto.WorkStartTime))
                                {
                                    // A time is applied only when Split(':') yields exactly two
                                    // parts. "08:30" gives "08" and "30", but "08:30:00" gives
                                    // three parts and is skipped, leaving the old start time in
                                    // place.
                                    string[] timeSplits = workShiftMorningDto.WorkStartTime.Split(':');
                                    if (timeSplits != null && timeSplits.Length == 2)
                                    {
                                        dataContext.MorningShiftHourStartTime = timeSplits[0];
                                        dataContext.MorningShiftMinuteStartTime = timeSplits[1];
                                    }
                                }
                                // The end time is checked separately from the start, so one of the
                                // two can update while the other is kept.
                                if (!string.IsNullOrWhiteSpace(workShiftMorningDto.WorkEndTime))
                                {
                                    string[] timeSplits = workShiftMorningDto.WorkEndTime.Split(':');
                                    if (timeSplits != null && timeSplits.Length == 2)
                                    {
                                        dataContext.MorningShiftHourEndTime = timeSplits[0];
                                        dataContext.MorningShiftMinuteEndTime = timeSplits[1];
                                    }
                                }
                            }
                            // The half shift follows the same match, split and assign steps as the
                            // morning shift.
                            workShiftHalfDto = result1.FirstOrDefault<WorkShiftDto>((WorkShiftDto dto) => dto.ShitfCode == "work_half_shift");
                            if (workShiftHalfDto != null)
                            {
                                if (!string.IsNullOrWhiteSpace(workShiftHalfDto.WorkStartTime))
                                {
                                    string[] timeSplits = workShiftHalfDto.WorkStartTime.Split(':');
                                    if (timeSplits != null && timeSplits.Length == 2)
                                    {
                                        dataContext.HalfShiftHourStartTime = timeSplits[0];
                                        dataContext.HalfShiftMinuteStartTime = timeSplits[1];
                                    }
                                }
                                if (!string.IsNullOrWhiteSpace(workShiftHalfDto.WorkEndTime))
                                {
                                    string[] timeSplits = workShiftHalfDto.WorkEndTime.Split(':');
                                    if (timeSplits != null && timeSplits.Length == 2)
                                    {
                                        dataContext.HalfShiftHourEndTime = timeSplits[0];
                                        dataContext.HalfShiftMinuteEndTime = timeSplits[1];
                                    }
                                }
                            }

                            // The all shift is handled the same way, under its own code.
                            var workShiftAllDto = result1.FirstOrDefault<WorkShiftDto>((WorkShiftDto dto) => dto.ShitfCode == "work_all_shift");
                            if (workShiftAllDto != null)
                            {
                                if (!string.IsNullOrWhiteSpace(workShiftAllDto.WorkStartTime))
                                {
                                    string[] timeSplits = workShiftAllDto.WorkStartTime.Split(':');
                                    if (timeSplits != null && timeSplits.Length == 2)
                                    {
                                        dataContext.AllShiftHourStartTime = timeSplits[0];
                                        dataContext.AllShiftMinuteStartTime = timeSplits[1];
                                    }
                                }
                                if (!string.IsNullOrWhiteSpace(workShiftAllDto.WorkEndTime))
                                {
                                    string[] timeSplits = workShiftAllDto.WorkEndTime.Split(':');
                                    if (timeSplits != null && timeSplits.Length == 2)
                                    {
                                        dataContext.AllShiftHourEndTime = timeSplits[0];
                                        dataContext.AllShiftMinuteEndTime = timeSplits[1];
                                    }
                                }
                            }
                        });

                    }
                    else
                    {
                        baseDto.Code = result1.Code;
                    }
                }
                if (refreshRule)
                {
                    var result2 = workConfigService.GetWorkRule();
                    if (result2.Flag)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            // Rules are matched by RuleCode, and a missing rule or a blank value
                            // leaves the current setting unchanged. Convert.ToInt32 turns text
                            // such as "15" into 15.
                            var dto = result2.FirstOrDefault<WorkRuleDto>((WorkRuleDto rule) => rule.RuleCode == "work_rule_repeat_invalid");
                            if (dto != null && !string.IsNullOrWhiteSpace(dto.RuleValue))
                                dataContext.RepeatInvalidTime = Convert.ToInt32(dto.RuleValue);

                            var dto2 = result2.FirstOrDefault<WorkRuleDto>((WorkRuleDto rule) => rule.RuleCode == "work_rule_late_limit_time");
                            if (dto2 != null && !string.IsNullOrWhiteSpace(dto2.RuleValue))
                                dataContext.LateLimitTime = Convert.ToInt32(dto2.RuleValue);

                            var dto3 = result2.FirstOrDefault<WorkRuleDto>((WorkRuleDto rule) => rule.RuleCode == "work_rule_leave_limit_time");
                            if (dto3 != null && !string.IsNullOrWhiteSpace(dto3.RuleValue))
                                dataContext.LeaveLimitTime = Convert.ToInt32(dto3.RuleValue);
                        });
                    }
                    else
                    {
                        baseDto.Code = result2.Code;
                    }
                }
                if (refreshSalary)
                {
                    var result3 = workConfigService.GetWorkDeptSalaryAll();
                    if (result3.Flag)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            // The list is cleared before it is rebuilt, so repeated refreshes
                            // replace the rows instead of adding duplicates.
                            dataContext.SalarySettingInfoVMList.Clear();
                            foreach (var item in result3)
                            {
                                var salarySettingInfoVM = new SalarySettingInfoVM();
                                salarySettingInfoVM.Id = item.Id;
                                // Sex 1 shows as "男"; every other value, including 0, shows as
                                // "女".
                                salarySettingInfoVM.SexName = item.Sex == 1 ? "男" : "女";
                                salarySettingInfoVM.DeptId = item.DeptId;
                                salarySettingInfoVM.DeptName = item.DeptName;
                                salarySettingInfoVM.MorningShiftSalary = item.MorningShiftSalary;
                                salarySettingInfoVM.HalfShiftSalary = item.HalfShiftSalary;
                                salarySettingInfoVM.AllShiftSalary = item.AllShiftSalary;
                                salarySettingInfoVM.LateCharge = item.LateCharge;
                                salarySettingInfoVM.LeaveCharge = item.LeaveCharge;
                                dataContext.SalarySettingInfoVMList.Add(salarySettingInfoVM);
                            }
                        });
                    }
                    else
                    {
                        baseDto.Code = result3.Code;
                    }
                }
                // Reported once, after all the requested sections have been fetched, so a single
                // failure code covers the whole refresh.
                d.FromBaseDto(baseDto);
            };
            staffer.Start();
        }

        private void BtnSaveWorkRule_Click(object sender, RoutedEventArgs e)
        {
            var dataContext = this.DataContext as AttendanceSettingVM;
            // The three ints are read on the clicking thread before the handler runs. As value
            // types they are copies, so the values sent are the ones on screen at click time.
            int repeatInvalidTime = dataContext.RepeatInvalidTime;
            int lateLimitTime = dataContext.LateLimitTime;
            int leaveLimitTime = dataContext.LeaveLimitTime;
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (object o, Staffer.StafferReport d) =>
            {
                var service = ServiceFactory.GetSerivce<IWorkConfigService>();
                // The values are sent in the order repeat-invalid, late, leave, which must match
                // the parameter order of SaveWorkRule.
                var baseDto = service.SaveWorkRule(repeatInvalidTime, lateLimitTime, leaveLimitTime);
                d.FromBaseDto(baseDto);
            };
            staffer.Start();
        }

        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // Every arrival at the page reloads all three sections from the service.
            this.Refresh();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        private void BtnModify_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext is the row's SalarySettingInfoVM, and its Id opens
            // the dialog on that existing salary entry for editing.
            var salarySettingInfoVM = (sender as Button).DataContext as SalarySettingInfoVM;
            SalarySettingDetailDialog dialog = new SalarySettingDetailDialog(salarySettingInfoVM.Id);
            dialog.OkClick += (SalarySettingDetailDialog dialog2) =>
            {
                // As with creation, confirming the dialog reloads only the salary list.
                this.Refresh(false, false, true);
            };
            SyteriaDialogHost.Show(null, dialog);
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            var salarySettingInfoVM = (sender as Button).DataContext as SalarySettingInfoVM;
            // The removal call runs only from the confirm box's OK handler, so cancelling sends no
            // request.
            var confimBox = new ConfirmBox("提示", "你确定要删除吗?");
            confimBox.OkClick += (object src, RoutedEventArgs args) =>
            {
                Staffer staffer = new Staffer(this);
                // The list is reloaded only when the staffer raises OnSuccess, so a failed removal
                // leaves the rows as they were.
                staffer.OnSuccess += (object control, StafferEventArgs o) =>
                {
                    this.Refresh(false, false, true);
                };
                staffer.DoExecute += (object o, Staffer.StafferReport d) =>
                {
                    var service = ServiceFactory.GetSerivce<IWorkConfigService>();
                    // Uses the Id of the row captured when Delete was clicked, not any row
                    // selected later.
                    var baseDto = service.RemoveWorkDeptSalary(salarySettingInfoVM.Id);
                    d.FromBaseDto(baseDto);
                };
                staffer.Start();
            };
            SyteriaDialogHost.Show(null, confimBox);
        }
    }
}
