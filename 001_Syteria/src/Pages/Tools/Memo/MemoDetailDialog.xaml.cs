/*
 * Shows a dialog for adding or editing a memo reminder. The constructor chosen sets ActionMode: 0
 * means add, and 1 means edit the memo with memoId. InitialzeData fills the hour, minute,
 * ahead-time and frequency combo boxes. In edit mode the Loaded handler fetches the memo through
 * IMemoService inside a Staffer and copies its fields onto the MemoDetailVM held in DataContext.
 * Save validates the GridForm bindings, copies the model's values into locals, and runs CreateMemo
 * or ModifyMemo through a Staffer. On success it closes the dialog and raises OkClick.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


namespace Syteria.Pages.Tools.Memo
{
    /// <summary>
    /// 备忘录对话框控件
    /// </summary>
    public partial class MemoDetailDialog : UserControl
    {
        //提醒时间下拉框集合
        private Dictionary<string, string> timeValueDictionary = new Dictionary<string, string>();
        //提醒小时集合
        private Dictionary<string, string> hourValueDictionary = new Dictionary<string, string>();
        //提前提醒下拉框集合
        private Dictionary<string, double> aheadTimeDictionary = new Dictionary<string, double>();
        //频率下拉框集合
        private Dictionary<string, int> frequencyDictionary = new Dictionary<string, int>();
        //窗口操作模式，0为添加，1为修改
        public int ActionMode { get; set; } = 0;
        //备忘录Id
        private long memoId;

        public event Action<MemoDetailDialog> OkClick;
        public event Action<MemoDetailDialog> CancelClick;
        /// <summary>
        /// 构造函数
        /// </summary>
        public MemoDetailDialog()
        {
            // Mode 0 makes save call CreateMemo and makes UserControl_Loaded skip loading.
            this.ActionMode = 0;
            InitializeComponent();
            // Runs after InitializeComponent because it sets ItemsSource on the named combo boxes
            // that call creates.
            InitialzeData();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public MemoDetailDialog(long memoId)
        {
            // The memo is not fetched here; UserControl_Loaded fetches it using this id.
            this.memoId = memoId;
            this.ActionMode = 1;
            InitializeComponent();
            InitialzeData();
        }
        //初始化下拉框数据源
        private void InitialzeData()
        {
            // Keys and values are the same two-digit strings, so 5 becomes "05" and an assembled
            // alert time reads like "09:05".
            for (int i = 0; i < 60; i++)
            {
                string value = i.ToString("00");  
                this.timeValueDictionary.Add(value, value);
            }
            for(int i=0;i<24;i++)
            {
                string value = i.ToString("00");
                this.hourValueDictionary.Add(value, value);
            }
            this.CboHour.ItemsSource = this.hourValueDictionary;
            this.CboMinute.ItemsSource = this.timeValueDictionary;


            // Keys are the labels shown to the user; values are minutes, which later become the
            // aheadTime sent to the service.
            this.aheadTimeDictionary.Add("五分钟", 5);
            this.aheadTimeDictionary.Add("十分钟", 10);
            this.aheadTimeDictionary.Add("十五分钟", 15);
            this.aheadTimeDictionary.Add("三十分钟", 30);
            this.aheadTimeDictionary.Add("1小时", 60);
            this.CboAheadTime.ItemsSource = this.aheadTimeDictionary;
            // Only one frequency exists, value 1.
            this.frequencyDictionary.Add("只提醒一次", 1);
            this.CboFrequency.ItemsSource = this.frequencyDictionary;

        }

        //关闭对话框
        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // ActionMode is public and settable, so a change after construction also changes
            // whether loading happens here.
            if(this.ActionMode==1)
            {
                LoadMemo(this.memoId);
            }
        }
        //加载备忘录
        private void LoadMemo(long id)
        {
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                IMemoService memoService = ServiceFactory.GetSerivce<IMemoService>();
                MemoDto memoDto = memoService.GetMemo(id);
                if (memoDto.Flag)
                {
                    // View-model writes go through Dispatcher.Invoke so they run on the control's
                    // UI dispatcher.
                    this.Dispatcher.Invoke(() =>
                    {
                        MemoDetailVM model = this.DataContext as MemoDetailVM;
                        model.Id = memoDto.Id;
                        model.ContentText = memoDto.Content;
                        model.Frequency = memoDto.Frequency;
                        model.AheadTime = memoDto.AheadTime;
                        model.IsAlert = memoDto.IsAlert;
                        model.AlertDate = DateTime.Parse(memoDto.AlertDate);
                        // Hour and minute default to "00". An AlertTime of "14:30" splits into
                        // "14" and "30". A value that does not split into exactly two parts, such
                        // as "14:30:00", keeps both defaults.
                        string hour = "00", minute="00";
                        if (!string.IsNullOrWhiteSpace(memoDto.AlertTime))
                        {
                            string[] valueArray = memoDto.AlertTime.Split(':');
                            if(valueArray.Length==2)
                            {
                                hour = valueArray[0];
                                minute = valueArray[1];
                            }
                        }
                        model.AlertHour = hour;
                        model.AlertMinute = minute;
                        model.AddTime = memoDto.AddTime;

                    });
                }
                // Runs whether or not Flag is set, so the Staffer receives the service result in
                // both cases.
                d.FromBaseDto(memoDto);
            };
            staffer.Start();
        }

        //取消
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }
        //保存
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Any value other than 0 is treated as edit mode.
            if (this.ActionMode == 0)
            {
                this.CreateMemo();

            }
            else
            {
                this.ModifyMemo();
            }
        }
        //创建备忘录
        private void CreateMemo()
        {
            // Pushes the form's pending values into the view model and returns any validation
            // errors. Any error stops the save before the service is called.
            var errors = this.GridForm.UpdateBindingSources();
            if (errors != null && errors.Count > 0)
            {
                return;
            }

            var model = this.DataContext as MemoDetailVM;

            // AlertDate is read with .Value and formatted as yyyy-MM-dd. The time is joined as
            // hour:minute, for example "08" and "05" give "08:05".
            string alertDate = model.AlertDate.Value.ToString("yyyy-MM-dd");
            string alertTime = model.AlertHour + ":" + model.AlertMinute;

            //是否提醒
            bool isAlert = model.IsAlert;
            //备忘录文本
            string contentText = model.ContentText;
            //提前提醒时间
            double aheadTime = model.AheadTime;
            //提醒频率，1为一次性
            int frequency = model.Frequency;
            //异步通讯客户端
            Staffer staffer = new Staffer(this);
            // The dialog closes before OkClick is raised, so subscribers run after it has closed.
            staffer.OnSuccess += (control, dto) =>
            {
                 SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (this.OkClick != null)
                {
                    this.OkClick(this);
                }
            };
            // The lambda captures the locals read above rather than the model, so the request uses
            // the values as they were when save was clicked.
            staffer.DoExecute += (o, d) =>
            {
                IMemoService memoService = ServiceFactory.GetSerivce<IMemoService>();
                BaseDto dto = memoService.CreateMemo(contentText, aheadTime, frequency, alertDate, alertTime, isAlert);
                d.FromBaseDto(dto);
            };
            staffer.Start();
        }
        //修改备忘录
        private void ModifyMemo()
        {
            // Same validation gate as CreateMemo; nothing is sent while errors remain.
            var errors = this.GridForm.UpdateBindingSources();
            if (errors != null && errors.Count > 0)
            {
                return;
            }

            var model = this.DataContext as MemoDetailVM;
            // The Id comes from the model, which LoadMemo filled from the fetched memo.
            var id = model.Id;
            string alertDate = model.AlertDate.Value.ToString("yyyy-MM-dd");
            string alertTime = model.AlertHour + ":" + model.AlertMinute;

            //是否提醒
            bool isAlert = model.IsAlert;
            //备忘录文本
            string contentText = model.ContentText;
            //提前提醒时间
            double aheadTime = model.AheadTime;
            //提醒频率，1为一次性
            int frequency = model.Frequency;
            //异步通讯客户端
            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (control, dto) =>
            {
                SyteriaDialogHost.CloseDialogCommand.Execute(null, this);
                if (this.OkClick != null)
                {
                    this.OkClick(this);
                }
            };
            staffer.DoExecute += (o, d) =>
            {
                IMemoService memoService = ServiceFactory.GetSerivce<IMemoService>();
                // Same arguments as CreateMemo, with the memo id first.
                BaseDto dto = memoService.ModifyMemo(id,contentText, aheadTime, frequency, alertDate, alertTime, isAlert);
                d.FromBaseDto(dto);
            };
            staffer.Start();
        }
    }
}
