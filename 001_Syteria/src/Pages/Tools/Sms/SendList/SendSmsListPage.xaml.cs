/*
 * Lists sent messages within an optional date range. Refresh checks StartDateTime and EndDateTime
 * from the SendSmsListVM DataContext and widens them to whole-day bounds. It then fetches the
 * messages through ISmsService.GetSentSms and rebuilds SendSmsInfoVmList with one SmsSendInfoVM
 * per message. Refresh runs on every navigation to the page and on search. Row buttons act on the
 * row's SmsSendInfoVM: edit loads the message into the group messaging page in FrameSms, and
 * delete asks for confirmation, removes the message by Id, then refreshes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Pages.Common;
using Syteria.Skin.Windows;
using Syteria.Pages.Tools.Sms.GroupSms;
using Syteria.Cores;
using Syteria.Infrastructure;
using Syteria.Skin.Windows.Navigation;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;

namespace Syteria.Pages.Tools.Sms.SendList
{
    public partial class SendSmsListPage : UserControl, IPage
    {
        #region Constructors (1) 

        public SendSmsListPage()
        {
            InitializeComponent();
        }

        #endregion Constructors 

        #region Methods (8) 


        // Public Methods (5) 

        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        /// <summary>
        /// The page reloads each time it is navigated to, so edits or deletions made elsewhere show
        /// up.
        /// </summary>
        public void OnNavigatedTo(NavigationEventArgs e)
        {
            Refresh();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        public void Refresh()
        {
            SendSmsListVM model = this.DataContext as SendSmsListVM;
            string sTime = model.StartDateTime;
            string eTime = model.EndDateTime;
            // Exactly one filled bound is rejected with an alert and nothing is fetched. When both
            // are blank, they pass through unchanged and the fetch runs without a range.
            if (!string.IsNullOrWhiteSpace(sTime) && string.IsNullOrWhiteSpace(eTime)
                || string.IsNullOrWhiteSpace(sTime) && !string.IsNullOrWhiteSpace(eTime))
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }
            else if (!string.IsNullOrWhiteSpace(sTime) && !string.IsNullOrWhiteSpace(eTime))
            {
                // DateTime.Parse uses the current culture and throws a FormatException on text it
                // cannot read.
                DateTime sDate = DateTime.Parse(sTime);
                DateTime eDate = DateTime.Parse(eTime);

                // A start after the end is rejected. Equal dates are allowed and yield a single
                // day.
                if (DateTime.Compare(sDate, eDate) > 0)
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }

                // Reformatting drops any time part, so the suffixes below always produce a
                // whole-day range: the start day from 00:00:00 to the end day at 23:59:59.
                sTime = sDate.ToString("yyyy-MM-dd");
                eTime = eDate.ToString("yyyy-MM-dd");
            }

            // The suffixes are added only to non-blank values, so an unfiltered request keeps its
            // blank bounds.
            if (!string.IsNullOrWhiteSpace(sTime))
                sTime = sTime + " 00:00:00";
            if (!string.IsNullOrWhiteSpace(eTime))
                eTime = eTime + " 23:59:59";

            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                // 加载短信历史               
                ISmsService smsService = ServiceFactory.GetSerivce<ISmsService>();
                RemoteCollection<SmsDto> smsDtoList = smsService.GetSentSms(sTime, eTime);
                Dispatcher.Invoke(new Action(() =>
                {
                    // The list is cleared on the dispatcher before refilling. A null or empty
                    // result therefore leaves it empty rather than showing stale rows.
                    model.SendSmsInfoVmList.Clear();
                    if (smsDtoList != null && smsDtoList.Count > 0)
                    {
                        foreach (SmsDto sms in smsDtoList)
                        {
                            List<string> accepters = new List<string>();
                            // AccepterPhone is split on commas, and SendCount is the number of
                            // pieces. For example, "a,b,c" counts 3, a blank value counts 0, and
                            // "a,,b" still counts 3 because empty pieces are kept.
                            if (!string.IsNullOrWhiteSpace(sms.AccepterPhone))
                                accepters.AddRange(sms.AccepterPhone.Split(','));
                            SmsSendInfoVM smsInfo = new SmsSendInfoVM();
                            smsInfo.Id = sms.Id;
                            smsInfo.SendCount = accepters.Count;
                            smsInfo.SendTime = sms.SendTime;
                            smsInfo.SendTypeText = sms.SmsTypeText;
                            smsInfo.Accepter = sms.Accepter;
                            smsInfo.AccepterPhone = sms.AccepterPhone;
                            smsInfo.Content = sms.Content;
                            model.SendSmsInfoVmList.Add(smsInfo);
                        }
                    }
                }));
                d.FromBaseDto(smsDtoList);
            };
            staffer.Start();
        }

        private void BtnModifySms_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is its row item. When it is not an SmsSendInfoVM, the click
            // does nothing.
            SmsSendInfoVM model = (sender as Button).DataContext as SmsSendInfoVM;
            if (model != null)
            {
                // FrameSms is redirected by name to the group messaging page. The returned frame's
                // Content must already be a GroupSmsPage; otherwise the message is not loaded.
                SyteriaFrame smsPageFrame = PagesHelper.RedirectToPage("FrameSms", "/Pages/Tools/Sms/GroupSms/GroupSmsPage.xaml", this);
                GroupSmsPage groupSmsPage = smsPageFrame.Content as GroupSmsPage;
                if (groupSmsPage != null)
                {
                    // The stored comma-separated phone string and content are handed over
                    // unchanged, so the same message can be edited and sent again.
                    groupSmsPage.LoadSms(model.AccepterPhone,model.Content);
                }
            }            
        }

        private void BtnDeleteSms_Click(object sender, RoutedEventArgs e)
        {
            // The row is captured here, and its Id is read only after the user confirms the
            // deletion.
            SmsSendInfoVM model = (sender as Button).DataContext as SmsSendInfoVM;
            ConfirmBox box = new ConfirmBox("提示", "你确定要删除吗?");
            box.OkClick += (src, args) =>
            {
                Staffer staffer = new Staffer(this);
                // On success the list is reloaded with the current date filter, so the deleted row
                // disappears.
                staffer.OnSuccess += (control, o) =>
                {
                   Refresh();
                };
                staffer.DoExecute += (o, d) =>
                {
                    ISmsService smsService = ServiceFactory.GetSerivce<ISmsService>();
                    BaseDto baseDto = smsService.RemoveSentSms(model.Id);
                    d.FromBaseDto(baseDto);
                };
                staffer.Start();
            };
            SyteriaDialogHost.Show(null, box);
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {            
            // Search reruns Refresh with whatever dates are currently in the view model, including
            // the same range checks.
            this.Refresh();
        }

        #endregion Methods 
    }
}
