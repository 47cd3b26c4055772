/*
 * 短信中心：开通状态与剩余条数，群发、已发送、草稿、慰问短信与短信套餐。
 */
using Syteria.Skin.Presentation;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 短信中心
    /// </summary>
    public class SmsHandlerVM : NotifyPropertyChanged
    {
        /// <summary>
        /// The setters in this file raise OnPropertyChanged on every assignment, even when the
        /// value is unchanged, unlike the order view models that compare first.
        /// </summary>
        private string openLimitTime;
        public string OpenLimitTime
        {
            get { return openLimitTime; }
            set { openLimitTime = value; OnPropertyChanged("OpenLimitTime"); }
        }

        private string smsCountText;
        public string SmsCountText
        {
            get { return smsCountText; }
            set { smsCountText = value; OnPropertyChanged("SmsCountText"); }
        }
    }

    /// <summary>
    /// 短信群发
    /// </summary>
    public class GroupSmsVM : RequiredFieldsVM
    {
        /// <summary>
        /// Required fields and their labels are given in matching order: SendPhones with 手机号,
        /// SendContent with 短信内容.
        /// </summary>
        public GroupSmsVM() : base(new[] { "SendPhones", "SendContent" }, new[] { "手机号", "短信内容" }) { }

        /// <summary>
        /// Each group holds a back-reference to this view model, passed to its constructor;
        /// RefreshAllGroupChecked walks this list.
        /// </summary>
        public ObservableCollection<SmsContactGroupVM> SmsContactGroupList { get; } = new ObservableCollection<SmsContactGroupVM>();

        private string sendPhones;
        public string SendPhones
        {
            get { return sendPhones; }
            set { sendPhones = value; OnPropertyChanged("SendPhones"); }
        }

        /// <summary>
        /// SendPhoneCount is stored, not derived from SendPhones, so whoever edits the phone list
        /// must also set the count.
        /// </summary>
        private int sendPhoneCount;
        public int SendPhoneCount
        {
            get { return sendPhoneCount; }
            set { sendPhoneCount = value; OnPropertyChanged("SendPhoneCount"); }
        }

        private string sendContent;
        public string SendContent
        {
            get { return sendContent; }
            set { sendContent = value; OnPropertyChanged("SendContent"); }
        }

        /// <summary>
        /// Likewise SendContentLen is not computed from SendContent; it keeps its last assigned
        /// value until set again.
        /// </summary>
        private int sendContentLen;
        public int SendContentLen
        {
            get { return sendContentLen; }
            set { sendContentLen = value; OnPropertyChanged("SendContentLen"); }
        }

        /// <summary>
        /// SendDate is nullable and the hour, minute and second are kept as three separate strings;
        /// nothing in this class combines them into one time.
        /// </summary>
        private DateTime? sendDate;
        public DateTime? SendDate
        {
            get { return sendDate; }
            set { sendDate = value; OnPropertyChanged("SendDate"); }
        }

        private string sendHour;
        public string SendHour
        {
            get { return sendHour; }
            set { sendHour = value; OnPropertyChanged("SendHour"); }
        }

        private string sendMinute;
        public string SendMinute
        {
            get { return sendMinute; }
            set { sendMinute = value; OnPropertyChanged("SendMinute"); }
        }

        private string sendSecond;
        public string SendSecond
        {
            get { return sendSecond; }
            set { sendSecond = value; OnPropertyChanged("SendSecond"); }
        }

        /// <summary>
        /// 各分组的勾选状态随其联系人更新
        /// </summary>
        public void RefreshAllGroupChecked()
        {
            // Each group rescans all of its contacts, so this costs one pass over every contact in
            // every group.
            foreach (var group in SmsContactGroupList)
            {
                group.RefreshGroupChecked();
            }
        }
    }

    /// <summary>
    /// 短信联系人分组
    /// </summary>
    public class SmsContactGroupVM : NotifyPropertyChanged
    {
        public string GroupName { get; set; }

        private bool isChecked;
        /// <summary>
        /// Setting a group's IsChecked does not check or uncheck its contacts here; the link only
        /// runs upward through RefreshGroupChecked.
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; OnPropertyChanged("IsChecked"); }
        }

        public ObservableCollection<SmsContactVM> SmsContactList { get; } = new ObservableCollection<SmsContactVM>();

        /// <summary>
        /// Stores the owner only; the group does not add itself to GroupSmsVm.SmsContactGroupList,
        /// so the caller adds it there too.
        /// </summary>
        public SmsContactGroupVM(GroupSmsVM groupSmsVm)
        {
            GroupSmsVm = groupSmsVm;
        }

        public GroupSmsVM GroupSmsVm { get; private set; }

        /// <summary>
        /// 分组下的联系人全部勾选时分组为勾选
        /// </summary>
        public void RefreshGroupChecked()
        {
            // The Count check is needed because All is true for an empty list: a group with no
            // contacts stays unchecked, two of three checked gives false, three of three gives
            // true.
            IsChecked = SmsContactList.Count > 0 && SmsContactList.All(vm => vm.IsChecked);
        }
    }

    /// <summary>
    /// 短信联系人
    /// </summary>
    public class SmsContactVM : NotifyPropertyChanged
    {
        public string ContactName { get; set; }

        public string Phone { get; set; }

        private bool isChecked;
        /// <summary>
        /// Checking a contact does not refresh its group; call RefreshGroupChecked on
        /// SmsContactGroupVm, or RefreshAllGroupChecked, afterwards.
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; OnPropertyChanged("IsChecked"); }
        }

        /// <summary>
        /// Keeps the parent group but does not add itself to that group's SmsContactList.
        /// </summary>
        public SmsContactVM(SmsContactGroupVM smsContactGroupVm)
        {
            SmsContactGroupVm = smsContactGroupVm;
        }

        public SmsContactGroupVM SmsContactGroupVm { get; private set; }
    }

    /// <summary>
    /// 已发送短信
    /// </summary>
    public class SendSmsListVM : NotifyPropertyChanged
    {
        /// <summary>
        /// The date range is kept as plain strings; these setters do not notify.
        /// </summary>
        public string StartDateTime { get; set; }

        public string EndDateTime { get; set; }

        public ObservableCollection<SmsSendInfoVM> SendSmsInfoVmList { get; } = new ObservableCollection<SmsSendInfoVM>();
    }

    /// <summary>
    /// 一条已发送短信
    /// </summary>
    public class SmsSendInfoVM : NotifyPropertyChanged
    {
        public long Id { get; set; }

        public int SendCount { get; set; }

        public string SendTime { get; set; }

        public string SendTypeText { get; set; }

        public string Accepter { get; set; }

        public string AccepterPhone { get; set; }

        public string Content { get; set; }
    }

    /// <summary>
    /// 短信草稿
    /// </summary>
    public class DraftSmsListVM : NotifyPropertyChanged
    {
        public string StartDateTime { get; set; }

        public string EndDateTime { get; set; }

        public ObservableCollection<SmsDraftInfoVM> SmsDraftInfoVmList { get; } = new ObservableCollection<SmsDraftInfoVM>();
    }

    /// <summary>
    /// 一条短信草稿
    /// </summary>
    public class SmsDraftInfoVM : SmsSendInfoVM
    {
        /// <summary>
        /// Inherits every field of a sent message, so a draft carries Id, SendCount, Content and
        /// the rest, plus this time of last change.
        /// </summary>
        public string LastUpdateTime { get; set; }
    }

    /// <summary>
    /// 交易后的慰问短信
    /// </summary>
    public class SolicitudeSmsVM : NotifyPropertyChanged
    {
        private bool switchState;
        public bool SwitchState
        {
            get { return switchState; }
            set { switchState = value; OnPropertyChanged("SwitchState"); }
        }

        /// <summary>
        /// TradeSendTime is a double, and SendContentLen, like the one on GroupSmsVM, is set by
        /// hand rather than computed from SendContent.
        /// </summary>
        private double tradeSendTime;
        public double TradeSendTime
        {
            get { return tradeSendTime; }
            set { tradeSendTime = value; OnPropertyChanged("TradeSendTime"); }
        }

        private string sendContent;
        public string SendContent
        {
            get { return sendContent; }
            set { sendContent = value; OnPropertyChanged("SendContent"); }
        }

        private int sendContentLen;
        public int SendContentLen
        {
            get { return sendContentLen; }
            set { sendContentLen = value; OnPropertyChanged("SendContentLen"); }
        }
    }

    /// <summary>
    /// 短信套餐
    /// </summary>
    public class OpenSmsVM : NotifyPropertyChanged
    {
        public ObservableCollection<SaasSmsVM> SaasSmsVmList { get; } = new ObservableCollection<SaasSmsVM>();
    }

    /// <summary>
    /// 一个短信套餐
    /// </summary>
    public class SaasSmsVM : NotifyPropertyChanged
    {
        public long Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Price as a double; PayType is an int code whose values are not defined here.
        /// </summary>
        public double SmsMoney { get; set; }

        public int PayType { get; set; }
    }
}
