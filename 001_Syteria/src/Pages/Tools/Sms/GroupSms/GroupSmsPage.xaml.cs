/*
 * Shows a page for sending text messages to groups of contacts, with the shared GroupSmsVM in
 * DataContext holding the contact tree, the recipient string and the message text. Refresh asks
 * ISmsService for contact groups inside a Staffer's DoExecute handler and rebuilds the group and
 * contact view models through Dispatcher.Invoke. Checkbox and radio handlers set IsChecked flags
 * on groups and contacts, and the select button merges the checked phones into the comma-separated
 * SendPhones string. The send, timed-send and draft buttons each validate the phone and content
 * boxes, copy the values, and call the service through another Staffer.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Cores;
using Syteria.Extension;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Navigation;
using Syteria.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Syteria.Pages.Tools.Sms.GroupSms
{
    /// <summary>
    /// GroupSmsPage.xaml 的交互逻辑
    /// </summary>
    public partial class GroupSmsPage : UserControl, IPage
    {
        #region FIELD
        /// <summary>
        /// Two-digit keys "00" to "59", each mapped to itself; the minute and second combo boxes
        /// share this one dictionary.
        /// </summary>
        Dictionary<string, string> timeValueDictionary = new Dictionary<string, string>();
        /// <summary>
        /// Two-digit keys "00" to "23", each mapped to itself, used by the hour combo box.
        /// </summary>
        Dictionary<string, string> hourValueDictionary = new Dictionary<string, string>();
        /// <summary>
        /// Set to true only while CbGroup_Click copies a group's state onto its contacts, then
        /// reset to false.
        /// </summary>
        bool isGroupMode = false;
        #endregion

        #region CONSTRUCTOR
        public GroupSmsPage()
        {
            InitializeComponent();

            // The "00" format pads single digits, so 5 becomes "05" and the keys match a HH:mm:ss
            // style time.
            for (int i = 0; i < 60; i++)
            {
                var key = i.ToString("00");
                timeValueDictionary.Add(key, key);
            }

            for (int i = 0; i < 24; i++)
            {
                var key = i.ToString("00");
                hourValueDictionary.Add(key, key);
            }

            this.CboHour.ItemsSource = hourValueDictionary;
            this.CboMinute.ItemsSource = timeValueDictionary;
            this.CboSecond.ItemsSource = timeValueDictionary;
        }

        #endregion

        #region PUBLIC METHOD
        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // Reloads the contact groups each time the page is navigated to, so the tree reflects
            // the service's current data.
            this.Refresh();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        /// <summary>
        /// The service call runs in the Staffer's DoExecute handler, and all view-model changes are
        /// wrapped in Dispatcher.Invoke so the bound collections are changed on the UI dispatcher.
        /// </summary>
        public void Refresh()
        {
            Cores.Staffer staffer = new Cores.Staffer(this);
            staffer.DoExecute += (o, args) =>
            {
                var service = ServiceFactory.GetSerivce<Biz.Service.ISmsService>();

                var smsContactGroupDtoList = service.GetSmsContacts();

                this.Dispatcher.Invoke(() =>
                {
                    var groupSmsVm = this.DataContext as GroupSmsVM;
                    #region WINDOWS UI
                    // The old groups are removed before the success check, so a failed call leaves
                    // an empty tree rather than stale entries.
                    groupSmsVm.SmsContactGroupList.Clear();
                    if (smsContactGroupDtoList.Flag)
                    {
                        if (smsContactGroupDtoList != null
                            && smsContactGroupDtoList.Count > 0)
                        {
                            foreach (var smsContactGroup in smsContactGroupDtoList)
                            {
                                // Each group VM gets the page VM as its parent, and each contact
                                // VM below gets its group VM, which CbContact_Click later relies
                                // on to reach the owning group.
                                SmsContactGroupVM smsContactGroupVm = new SmsContactGroupVM(groupSmsVm);
                                smsContactGroupVm.GroupName = smsContactGroup.GroupName;

                                var smsCONTACTS = smsContactGroup.SmsContactList;
                                smsContactGroupVm.SmsContactList.Clear();
                                if (smsCONTACTS != null && smsCONTACTS.Count > 0)
                                {
                                    foreach (var smsContact in smsCONTACTS)
                                    {
                                        SmsContactVM smsContactVm = new SmsContactVM(smsContactGroupVm);
                                        smsContactVm.ContactName = smsContact.ContactName;
                                        smsContactVm.Phone = smsContact.Phone;

                                        smsContactGroupVm.SmsContactList.Add(smsContactVm);
                                    }
                                }

                                groupSmsVm.SmsContactGroupList.Add(smsContactGroupVm);
                            }
                        }
                    }
                    #endregion
                    // Called whether or not the load succeeded, so the overall checked state is
                    // recomputed even for an empty list.
                    groupSmsVm.RefreshAllGroupChecked();
                });

                // Hands the service result to the Staffer's args after the UI update has been
                // dispatched.
                args.FromBaseDto(smsContactGroupDtoList);
            };
            staffer.Start();
        }
        /// <summary>
        /// Fills the recipients and message text from outside the page, for example to reopen a
        /// stored message for editing.
        /// </summary>
        public void LoadSms(string phones, string smsContent)
        {
            var groupSmsVm = this.DataContext as GroupSmsVM;
            groupSmsVm.SendPhones = phones;

            groupSmsVm.SendContent = smsContent;
        }
        #endregion

        #region EVENT PROCESSING
        private void BtnSendSms_Click(object sender, RoutedEventArgs e)
        {
            var errorList = new List<ValidationError>();

            // Both boxes are pushed to their binding sources before the count is checked, so the
            // second box is still updated when the first has errors.
            var errorsBySendPhone = this.TxtbPhone.UpdateBindingSources();
            var errorsBySendCOntent = this.TxtbSendContent.UpdateBindingSources();
            errorList.AddRange(errorsBySendPhone);
            errorList.AddRange(errorsBySendCOntent);

            if (errorList.Count > 0)
            {
                return;
            }

            var groupSmsVm = this.DataContext as GroupSmsVM;
            // The values are read here on the UI thread and captured by the handler below, so
            // later edits in the boxes do not change what is sent.
            var sendPhones = groupSmsVm.SendPhones;
            var sendContent = groupSmsVm.SendContent;

            Cores.Staffer staffer = new Staffer(this);

            staffer.DoExecute += (o, args) =>
            {
                var service = ServiceFactory.GetSerivce<Biz.Service.ISmsService>();

                var expSend = service.SendSms("", sendPhones, sendContent);

                this.Dispatcher.Invoke(() =>
                {
                    // The form is cleared only when the service reports success, so a failed send
                    // keeps the text for another attempt.
                    if (expSend.Flag)
                    {
                        groupSmsVm.SendPhones = string.Empty;
                        groupSmsVm.SendContent = string.Empty;
                    }
                });

                args.FromBaseDto(expSend);
            };

            staffer.Start();
        }

        private void BtnTimingSms_Click(object sender, RoutedEventArgs e)
        {
            var errorList = new List<ValidationError>();

            var errorsBySendPhone = this.TxtbPhone.UpdateBindingSources();
            var errorsBySendCOntent = this.TxtbSendContent.UpdateBindingSources();
            errorList.AddRange(errorsBySendPhone);
            errorList.AddRange(errorsBySendCOntent);

            if (errorList.Count > 0)
            {
                return;
            }

            var groupSmsVm = this.DataContext as GroupSmsVM;
            var sendPhones = groupSmsVm.SendPhones;
            var sendContent = groupSmsVm.SendContent;

            // The scheduled time is assembled as "yyyy-MM-dd HH:mm:ss" from the date picker and
            // three combo values; hour "09", minute "05" and second "00" give a time part of
            // "09:05:00".
            var sendDate = groupSmsVm.SendDate.Value.ToString("yyyy-MM-dd");
            var sendHour = groupSmsVm.SendHour;
            var sendMinute = groupSmsVm.SendMinute;
            var sendSecond = groupSmsVm.SendSecond;

            var time = sendDate + " " + sendHour + ":" + sendMinute + ":" + sendSecond;

            Cores.Staffer staffer = new Staffer(this);

            staffer.DoExecute += (o, args) =>
            {
                var service = ServiceFactory.GetSerivce<Biz.Service.ISmsService>();

                // Takes the same recipients and content as an immediate send, plus the assembled
                // time string.
                var expSend = service.SendTimingSms("", sendPhones, sendContent, time);

                this.Dispatcher.Invoke(() =>
                {
                    if (expSend.Flag)
                    {
                        groupSmsVm.SendPhones = string.Empty;
                        groupSmsVm.SendContent = string.Empty;
                    }
                });

                args.FromBaseDto(expSend);
            };

            staffer.Start();

        }

        /// <summary>
        /// Switches the bottom area from the normal buttons to the time-picking panel;
        /// BtnCancelTimingSms_Click reverses this.
        /// </summary>
        private void BtnWillTimingSms_Click(object sender, RoutedEventArgs e)
        {
            this.SpNormalZone.Visibility = Visibility.Collapsed;
            this.SpTimeZone.Visibility = Visibility.Visible;
        }

        private void BtnCancelTimingSms_Click(object sender, RoutedEventArgs e)
        {
            this.SpNormalZone.Visibility = Visibility.Visible;
            this.SpTimeZone.Visibility = Visibility.Collapsed;
        }

        private void BtnSaveDraftSms_Click(object sender, RoutedEventArgs e)
        {
            var errorList = new List<ValidationError>();

            var errorsBySendPhone = this.TxtbPhone.UpdateBindingSources();
            var errorsBySendCOntent = this.TxtbSendContent.UpdateBindingSources();
            errorList.AddRange(errorsBySendPhone);
            errorList.AddRange(errorsBySendCOntent);

            if (errorList.Count > 0)
            {
                return;
            }

            var groupSmsVm = this.DataContext as GroupSmsVM;
            var sendPhones = groupSmsVm.SendPhones;
            var sendContent = groupSmsVm.SendContent;


            Cores.Staffer staffer = new Staffer(this);

            staffer.DoExecute += (o, args) =>
            {
                var service = ServiceFactory.GetSerivce<Biz.Service.ISmsService>();

                // Unlike the two send handlers, the form below is cleared whatever the result of
                // the save is.
                var expSend = service.SaveDraftSms("", sendPhones, sendContent);

                this.Dispatcher.Invoke(() =>
                {
                    groupSmsVm.SendPhones = string.Empty;
                    groupSmsVm.SendContent = string.Empty;
                });

                args.FromBaseDto(expSend);
            };

            staffer.Start();

        }
        #endregion

        #region UI PROCESSING
        private void CbGroup_Click(object sender, RoutedEventArgs e)
        {
            this.isGroupMode = true;
            var groupSmsVm = this.DataContext as GroupSmsVM;

            CheckBox cbGroup = sender as CheckBox;
            // The checkbox's DataContext is the group row it sits in, so the click applies to that
            // group's contacts.
            SmsContactGroupVM smsContactGroupVm = (sender as CheckBox).DataContext as SmsContactGroupVM;

            foreach (var item in smsContactGroupVm.SmsContactList)
            {
                // An indeterminate checkbox yields null, which GetValueOrDefault turns into false,
                // so the contacts are then unchecked.
                item.IsChecked = cbGroup.IsChecked.GetValueOrDefault();
            }

            groupSmsVm.RefreshAllGroupChecked();

            this.isGroupMode = false;
        }

        /// <summary>
        /// Returns the phones of one group's contacts whose IsChecked equals checkState, in list
        /// order, so it can collect either the checked or the unchecked set.
        /// </summary>
        private List<string> GetPhoneByChecked(SmsContactGroupVM smsContactGroupVm, bool checkState)
        {
            return smsContactGroupVm.SmsContactList
                .Where(vm => vm.IsChecked == checkState)
                .Select(vm => vm.Phone)
                .ToList();
        }

        /// <summary>
        /// Splits SendPhones on commas, appends new phones without duplicating them, removes listed
        /// phones, then joins again; with "111,222", add ["333","111"] and remove ["222"] the
        /// result is "111,333".
        /// </summary>
        private void RefreshPhones(List<string> addPhones, List<string> removePHones)
        {
            var groupSmsVm = this.DataContext as GroupSmsVM;
            List<string> sendPhoneList = new List<string>();
            if (!string.IsNullOrWhiteSpace(groupSmsVm.SendPhones))
            {
                // Pieces are compared exactly as split, without trimming.
                sendPhoneList.AddRange(groupSmsVm.SendPhones.Split(','));
            }

            if (addPhones != null && addPhones.Count > 0)
            {
                foreach (var phone in addPhones)
                {
                    if (!sendPhoneList.Contains(phone))
                    {
                        sendPhoneList.Add(phone);
                    }
                }
            }

            // Removal runs after addition, so a phone present in both lists ends up absent.
            if (removePHones != null && removePHones.Count > 0)
            {
                foreach (var phone in removePHones)
                {
                    if (sendPhoneList.Contains(phone))
                    {
                        sendPhoneList.Remove(phone);
                    }
                }
            }

            groupSmsVm.SendPhones = string.Join(",", sendPhoneList);
        }

        /// <summary>
        /// Rebuilds the recipient list from the tree: checked contacts are added and unchecked ones
        /// removed, while phones typed by hand that match no contact are left alone.
        /// </summary>
        private void BtnSelectAllPhone_Click(object sender, RoutedEventArgs e)
        {
            var groupSmsVm = this.DataContext as GroupSmsVM;
            var smsContactGroupVmList = groupSmsVm.SmsContactGroupList;

            List<string> addPhones = new List<string>();
            List<string> removePHones = new List<string>();
            foreach (SmsContactGroupVM smsContactGroupVm in smsContactGroupVmList)
            {
                // A phone listed in two groups, checked in one and unchecked in the other, is
                // removed, because RefreshPhones applies removals last.
                addPhones.AddRange(this.GetPhoneByChecked(smsContactGroupVm, true));
                removePHones.AddRange(this.GetPhoneByChecked(smsContactGroupVm, false));
            }

            this.RefreshPhones(addPhones, removePHones);
        }

        /// <summary>
        /// Only changes the checkbox states; SendPhones is not touched until
        /// BtnSelectAllPhone_Click is pressed.
        /// </summary>
        private void RbAllPhone_Click(object sender, RoutedEventArgs e)
        {
            var groupSmsVm = this.DataContext as GroupSmsVM;
            var smsContactGroupVmList = groupSmsVm.SmsContactGroupList;

            foreach (SmsContactGroupVM smsContactGroupVm in smsContactGroupVmList)
            {
                smsContactGroupVm.IsChecked = true;
                foreach (var item in smsContactGroupVm.SmsContactList)
                {
                    item.IsChecked = true;
                }
            }
        }

        private void CbContact_Click(object sender, RoutedEventArgs e)
        {
            SmsContactVM smsContactVm = (sender as CheckBox).DataContext as SmsContactVM;
            // Lets the contact's owning group recompute its own checkbox after a single contact
            // changes.
            smsContactVm.SmsContactGroupVm.RefreshGroupChecked();
        }

        /// <summary>
        /// Mirror of RbAllPhone_Click, clearing every group and contact flag without changing
        /// SendPhones.
        /// </summary>
        private void RbUnAllPhone_Click(object sender, RoutedEventArgs e)
        {
            var groupSmsVm = this.DataContext as GroupSmsVM;
            var smsContactGroupVmList = groupSmsVm.SmsContactGroupList;

            foreach (SmsContactGroupVM smsContactGroupVm in smsContactGroupVmList)
            {
                smsContactGroupVm.IsChecked = false;
                foreach (var item in smsContactGroupVm.SmsContactList)
                {
                    item.IsChecked = false;
                }
            }
        }

        private void TxtbSendContent_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var groupSmsVm = this.DataContext as GroupSmsVM;
            // Length counts UTF-16 characters of the box text, read directly rather than through
            // the binding.
            groupSmsVm.SendContentLen = this.TxtbSendContent.Text.Length;
        }
        private void TxtbPhone_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var groupSmsVm = this.DataContext as GroupSmsVM;
            if (!string.IsNullOrWhiteSpace(this.TxtbPhone.Text))
            {
                // Counts comma-separated pieces including empty ones, so "111,222," gives 3; blank
                // or whitespace-only text gives 0.
                string[] phones = this.TxtbPhone.Text.Split(',');
                if (phones != null)
                {
                    groupSmsVm.SendPhoneCount = phones.Length;
                }
                else
                {
                    groupSmsVm.SendPhoneCount = 0;
                }
            }
            else
            {
                groupSmsVm.SendPhoneCount = 0;
            }
        }
        #endregion
    }
}
