/*
 * Runs a unit of work on a background thread and reports its outcome on the UI thread. Start shows
 * the busy indicator and starts a thread that raises DoExecute with the ContentControl and a new
 * StafferReport for the handler to fill. An exception from DoExecute is turned into a failed
 * report. The indicator is then removed and OnSuccess or OnFailure is raised through the control's
 * Dispatcher. After a failure, while Handled stays true, a dialog is chosen by the report's Code,
 * and the refresh action of the 1500 dialog runs Start again on the same instance.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Pages.Common;
using Syteria.Skin.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Syteria.Cores
{
    /// <summary>
    /// 业务员
    /// </summary>
    class Staffer
    {
        public static Dictionary<string, List<Task>> TaskDictionary = new Dictionary<string, List<Task>>();

        /// <summary>
        /// 成功时触发的事件
        /// </summary>
        public event StafferEventHandler OnSuccess;
        public event StafferEventHandler OnFailure;
        /// <summary>
        /// DoExecute runs on the worker thread, so handlers must reach UI objects through the
        /// Dispatcher. Handlers return their result by filling the StafferReport passed to them.
        /// </summary>
        public event Action<Object, StafferReport> DoExecute;
        /// <summary>
        /// 是否显示进度条
        /// </summary>
        public bool IsDisplayProgressBar { get; set; } = true;

        public Staffer(ContentControl contentControl)
        {
            this.ContentControl = contentControl;
        }

        public string BusyProgressBarName { get; set; }

        public string BusyText { get; set; }

        public ContentControl ContentControl { get; set; }

        public void Start()
        {
            if (IsDisplayProgressBar)
            {
                SyteriaBusyIndicator.Loading(BusyProgressBarName, BusyText);
            }
            Thread thread = new Thread(() =>
            {
                if (DoExecute != null)
                {
                    // A new report starts with Flag false, Code 0 and Handled true. A handler that
                    // sets nothing is therefore treated as a failure and ends in a plain AlertBox
                    // with no title or message.
                    StafferReport report = new StafferReport();
                    try
                    {
                        DoExecute(ContentControl, report);
                    }
                    catch (Exception ex)
                    {
                        // The failed report carries the exception message, so an exception from
                        // DoExecute never leaves the worker thread unhandled.
                        report.Flag = false;
                        report.MistakeTitle = "出错提示";
                        report.Mistake = ex.Message;
                    }
                    // The event args copy the report so that OnFailure can set e.Handled to false
                    // and suppress the built-in dialog. The choice of dialog still reads
                    // report.Code.
                    StafferEventArgs e = new StafferEventArgs();
                    e.Flag = report.Flag;
                    e.Mistake = report.Mistake;
                    e.Parameter = report.Parameter;
                    e.Handled = report.Handled;
                    e.Code = report.Code;

                    if (IsDisplayProgressBar)
                    {
                        ContentControl.Dispatcher.Invoke(new Action(() =>
                        {
                            SyteriaBusyIndicator.UnLoading(null);
                        }));
                    }

                    if (!report.Flag)
                    {
                        if (ContentControl != null)
                        {
                            ContentControl.Dispatcher.Invoke(new Action(() =>
                            {
                                //判断有无事件处理程序
                                if (OnFailure != null) OnFailure(ContentControl, e);
                                //判断事件系统是否已对该事件进行处理
                                if (e.Handled)
                                {
                                    // Code 1500 shows a dialog whose refresh runs this work again,
                                    // and 400 asks the user to log in again. Every other code
                                    // shows an alert with the report's title and message.
                                    if (report.Code == 1500)
                                    {
                                        MistakeHandleDialog mistakeHandleDialog = new MistakeHandleDialog(report.MistakeTitle, report.Mistake);
                                        mistakeHandleDialog.OnRefresh += ReStart;
                                        SyteriaDialogHost.Show(mistakeHandleDialog);
                                    }
                                    else if (report.Code == 400)
                                    {
                                        SyteriaDialogHost.Show(new AlertReLoginBox());
                                    }
                                    else
                                    {
                                        SyteriaDialogHost.Show(new AlertBox(report.MistakeTitle, report.Mistake));
                                    }
                                }
                            }));
                        }
                    }
                    else
                    {
                        ContentControl.Dispatcher.Invoke(new Action(() =>
                        {
                            //判断有无事件处理程序
                            if (OnSuccess != null) OnSuccess(ContentControl, e);
                        }));
                    }
                }
            });
            thread.Start();
        }

        /// <summary>
        /// Restarts on the same instance, so handlers and settings carry over, and each refresh
        /// runs the work on a new thread.
        /// </summary>
        void ReStart()
        {
            Start();
        }

        public class StafferReport
        {
            public bool Flag { get; set; }

            public int Code { get; set; }

            public string MistakeTitle { get; set; }

            public string Mistake { get; set; }

            public object Parameter { get; set; }
            /// <summary>
            /// 表明异常是否已经处理
            /// </summary>
            public bool Handled { get; set; } = true;

            /// <summary>
            /// Copies the outcome of a remote call into the report under a default title. The
            /// overload below takes a title chosen by the caller.
            /// </summary>
            public void FromBaseDto(IBaseDto baseDto)
            {
                MistakeTitle = "出错提示";
                this.Flag = baseDto.Flag;
                this.Mistake = baseDto.Mistake;
                this.Code = baseDto.Code;
            }

            public void FromBaseDto(IBaseDto baseDto, string mistakeTitle)
            {
                this.MistakeTitle = mistakeTitle;
                this.Flag = baseDto.Flag;
                this.Mistake = baseDto.Mistake;
                this.Code = baseDto.Code;
            }
        }
    }
}
