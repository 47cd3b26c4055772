/*
 * Lists saved text-message drafts for an optional date range and keeps that list in the
 * DraftSmsListVM that must be the page's DataContext. Refresh checks and widens the range, then
 * starts a Staffer task that calls the SMS service. The results are passed back through the
 * Dispatcher to rebuild the bound collection. Navigating to the page, searching and a confirmed
 * delete all go through Refresh, so they all use the same filter. The edit button hands one
 * draft's numbers and content to the group-sending page.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using Syteria.ViewModel;
using Syteria.Biz.Service;
using Syteria.Framework.Factory;
using Syteria.Biz.Dto.Remote;
using Syteria.Cores;
using Syteria.Pages.Common;
using Syteria.Skin.Windows.Controls;
using Syteria.Pages.Tools.Sms.GroupSms;
using Syteria.Infrastructure;

namespace Syteria.Pages.Tools.Sms.PaperSms
{
    /// <summary>
    /// DraftSmsListPage.xaml 的交互逻辑
    /// </summary>
    public partial class DraftSmsListPage : UserControl, Syteria.Skin.Windows.IPage
    {
        public DraftSmsListPage()
        {
            InitializeComponent();

        }
        public void OnFragmentNavigation(Syteria.Skin.Windows.Navigation.FragmentNavigationEventArgs e)
        {
        }

        public void OnNavigatedFrom(Syteria.Skin.Windows.Navigation.NavigationEventArgs e)
        {
        }

        public void OnNavigatedTo(Syteria.Skin.Windows.Navigation.NavigationEventArgs e)
        {
            Refresh();
        }

        public void OnNavigatingFrom(Syteria.Skin.Windows.Navigation.NavigatingCancelEventArgs e)
        {
        }

        public void Refresh()
        {
            DraftSmsListVM vm = this.DataContext as DraftSmsListVM;
            string startDateTime = vm.StartDateTime;
            string endDateTime = vm.EndDateTime;
            // Exactly one filled bound is rejected with an alert and nothing is loaded; two empty
            // bounds mean no date filter and skip the checks below.
            if ((string.IsNullOrWhiteSpace(startDateTime) && !string.IsNullOrWhiteSpace(endDateTime)) || (!string.IsNullOrWhiteSpace(startDateTime) && string.IsNullOrWhiteSpace(endDateTime)))
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }
            if (!string.IsNullOrWhiteSpace(startDateTime) && !string.IsNullOrWhiteSpace(endDateTime))
            {
                // Both strings are parsed with the current culture before being compared, so a
                // start later than the end shows the same alert.
                DateTime sDateTime = DateTime.Parse(startDateTime);
                DateTime eDateTime = DateTime.Parse(endDateTime);
                if (DateTime.Compare(sDateTime, eDateTime) > 0)
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }
                // Reformatting keeps only the date, so any time of day the user typed is dropped
                // before the fixed times are added below.
                startDateTime = sDateTime.ToString("yyyy-MM-dd");
                endDateTime = eDateTime.ToString("yyyy-MM-dd");
            }
            if (!string.IsNullOrWhiteSpace(startDateTime))
            {
                // Midnight on the start and 23:59:59 on the end make both days count in full, so
                // an equal start and end still covers that whole day.
                startDateTime = startDateTime + " 00:00:00";
            }
            if (!string.IsNullOrWhiteSpace(endDateTime))
            {
                endDateTime = endDateTime + " 23:59:59";
            }

            Staffer _staffer;
            _staffer = new Staffer(this);
            // The service call runs in this handler, and the UI is touched only inside
            // Dispatcher.Invoke, so the call can run away from the UI thread.
            _staffer.DoExecute += (object o, Staffer.StafferReport d) =>
            {
                ISmsService smsService = ServiceFactory.GetSerivce<ISmsService>();
                RemoteCollection<SmsDto> smsDtoList = smsService.GetDraftSms(startDateTime, endDateTime);                
                Dispatcher.Invoke((Action)(() =>
                {
                    // Clearing before the count check means a null or empty result shows an empty
                    // list instead of the previous rows.
                    vm.SmsDraftInfoVmList.Clear();
                    if (smsDtoList != null && smsDtoList.Count > 0)
                    {
                        foreach (SmsDto item in smsDtoList)
                        {
                            // SendCount is the number of comma-separated entries in AccepterPhone:
                            // "a,b,c" gives 3, an empty value gives 0, and "a,," also gives 3
                            // because empty pieces are kept.
                            List<string> list = new List<string>();
                            if (!string.IsNullOrWhiteSpace(item.AccepterPhone))
                            {
                                list.AddRange(item.AccepterPhone.Split(','));
                            }

                            SmsDraftInfoVM vmSmsInfo = new SmsDraftInfoVM();
                            vmSmsInfo.Id = item.Id;
                            vmSmsInfo.SendCount = list.Count;
                            vmSmsInfo.LastUpdateTime = item.LastUpdateTime;
                            vmSmsInfo.SendTime = item.SendTime;
                            vmSmsInfo.SendTypeText = item.SmsTypeText;
                            vmSmsInfo.Accepter = item.Accepter;
                            vmSmsInfo.AccepterPhone = item.AccepterPhone;
                            vmSmsInfo.Content = item.Content;
                            vm.SmsDraftInfoVmList.Add(vmSmsInfo);
                        }
                    }
                }));               
                d.FromBaseDto(smsDtoList);
            };
            _staffer.Start();
        }


        private void BtnModify_Click(object sender, RoutedEventArgs e)
        {
            // The row's button takes its DataContext from the row's SmsDraftInfoVM; any other
            // context fails the null check, and then nothing happens.
            SmsDraftInfoVM vmSmsInfo = (sender as Button).DataContext as SmsDraftInfoVM;
            if (vmSmsInfo != null)
            {
                // The draft is loaded only if the FrameSms frame now shows a GroupSmsPage.
                SyteriaFrame frame= PagesHelper.RedirectToPage("FrameSms", "/Pages/Tools/Sms/GroupSms/GroupSmsPage.xaml", this);               
                var groupSmsPage = frame.Content as GroupSmsPage;
                if (groupSmsPage != null)
                {
                    groupSmsPage.LoadSms(vmSmsInfo.AccepterPhone, vmSmsInfo.Content);
                }
            }
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {

            // The row's view model is captured now, so the confirm handler later deletes the row
            // whose button was clicked.
            SmsDraftInfoVM vmSmsInfoDel = (sender as Button).DataContext as SmsDraftInfoVM;
            ConfirmBox confirmBox = new ConfirmBox("提示", "你确定要删除吗?");
            confirmBox.OkClick += (object src, RoutedEventArgs args) =>
            {
                Staffer _staffer;
                _staffer = new Staffer(this);
                // On success the list reloads with the filter currently in the view model.
                _staffer.OnSuccess += (object control, StafferEventArgs o) =>
                {
                    Refresh();
                };
                _staffer.DoExecute += (object o, Staffer.StafferReport d) =>
                {
                    ISmsService smsService = ServiceFactory.GetSerivce<ISmsService>();
                    // The draft is removed by its Id, and the service result goes to FromBaseDto.
                    BaseDto baseDto = smsService.RemoveSentSms(vmSmsInfoDel.Id);
                    d.FromBaseDto(baseDto);
                };
                _staffer.Start();
            };
            SyteriaDialogHost.Show(null, confirmBox);
        }

        /// <summary>
        /// Search has no logic of its own; the filter is read from the view model inside Refresh.
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }
    }
}
