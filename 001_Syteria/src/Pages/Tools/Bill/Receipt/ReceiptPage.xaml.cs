/*
 * Lists payment receipts and keeps their filter options in step with the services. Refresh checks
 * the date range, turns the view model's search tags into pay-type and client filter strings, and
 * runs the receipt query through a Staffer. It then rebuilds the receipt rows on the UI thread.
 * Refresh runs on navigation, on search, after the edit dialog's OK and after a successful delete.
 * The drop-down handlers merge the current pay types and clients into the view model's option
 * lists, and the selection handlers send the checked items back to it. Closing a tag unchecks its
 * item in the matching list box.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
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

namespace Syteria.Pages.Tools.Bill.Receipt
{
    public partial class ReceiptPage : IPage
    {
        public ReceiptPage()
        {
            InitializeComponent();
        }

        public void OnFragmentNavigation(FragmentNavigationEventArgs e)
        {
        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // The list is reloaded on every arrival, so the rows reflect any changes made
            // elsewhere.
            Refresh();
        }

        public void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        public void Refresh()
        {
            // The page expects a ReceiptVM as its DataContext; every handler here reads its
            // filters and result list from it.
            var receiptVm = this.DataContext as ReceiptVM;
            var sTime = string.Empty;
            var eTime = string.Empty;
            // A range needs both ends or neither; if exactly one is filled in, an alert is shown
            // and no query is sent. If both are empty, sTime and eTime stay empty and the query
            // runs without a date filter.
            if (!string.IsNullOrWhiteSpace(receiptVm.StartDateTime) && string.IsNullOrWhiteSpace(receiptVm.EndDateTime)
                    || string.IsNullOrWhiteSpace(receiptVm.StartDateTime) && !string.IsNullOrWhiteSpace(receiptVm.EndDateTime))
            {
                SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                return;
            }
            if (!string.IsNullOrWhiteSpace(receiptVm.StartDateTime) && !string.IsNullOrWhiteSpace(receiptVm.EndDateTime))
            {
                var sDatatime = DateTime.Parse(receiptVm.StartDateTime);
                var eDatatime = DateTime.Parse(receiptVm.EndDateTime);
                // A start later than the end is rejected with the same alert; equal dates pass and
                // select that single day.
                if (DateTime.Compare(sDatatime, eDatatime) > 0)
                {
                    SyteriaDialogHost.Show(new AlertBox("时间范围不正确"));
                    return;
                }
                // Only the calendar day is kept, so any time of day typed into the fields is
                // dropped.
                sTime = sDatatime.ToString("yyyy-MM-dd");
                eTime = eDatatime.ToString("yyyy-MM-dd");
            }
            // The padding widens the range to whole days, so the end day is fully included: start
            // 00:00:00, end 23:59:59. It only applies when both dates were given, since otherwise
            // both strings are still empty.
            if (!string.IsNullOrWhiteSpace(sTime))
                sTime += " 00:00:00";
            if (!string.IsNullOrWhiteSpace(eTime))
                eTime += " 23:59:59";
            var payTypeIds = string.Empty;
            var clients = string.Empty;
            // Pay-type tags contribute their Code while client tags contribute their TagName. For
            // example, pay-type codes 2 and 5 become "2,5"; with no tags of a kind, that filter
            // stays an empty string.
            var payTypeList = receiptVm.SearchTagList.Where(st => st.TagType == SearchTagType.PayType).Select(st => st.Code).ToList();
            if (payTypeList != null && payTypeList.Count > 0)
            {
                payTypeIds = string.Join(",", payTypeList);
            }
            var clientList = receiptVm.SearchTagList.Where(st => st.TagType == SearchTagType.AccountClient).Select(st => st.TagName).ToList();
            if (clientList != null && clientList.Count > 0)
            {
                clients = string.Join(",", clientList);
            }
            var staffer = new Staffer(this);
            // The service call happens in DoExecute, and its outcome is handed to the report
            // through FromBaseDto whether or not it succeeded.
            staffer.DoExecute += delegate (object o, Staffer.StafferReport d)
            {
                var accountReceiptService = ServiceFactory.GetSerivce<IAccountReceiptService>();
                var accountReceiptDtoList = accountReceiptService.GetAll(sTime, eTime, clients, payTypeIds);
                // On failure the existing rows are left as they were; on success they are cleared
                // and rebuilt, even when the result is empty.
                if (accountReceiptDtoList.Flag)
                {
                    // The row collection is changed through Dispatcher.Invoke so the updates run
                    // on the page's UI thread.
                    this.Dispatcher.Invoke(() =>
                    {
                        receiptVm.ReceiptInfoVmList.Clear();
                        if (accountReceiptDtoList.Count > 0)
                        {
                            // Row numbers count down from the result count, so the first receipt
                            // returned gets the highest number. For example, three results are
                            // numbered 3, 2, 1 in the order the service returns them.
                            var rowNum = (long)accountReceiptDtoList.Count;
                            foreach (var accountReceiptDto in accountReceiptDtoList)
                            {
                                var receiptInfoVm = new ReceiptInfoVM();
                                receiptInfoVm.RowNum = rowNum--;
                                receiptInfoVm.Id = accountReceiptDto.Id;
                                receiptInfoVm.Payee = accountReceiptDto.Payee;
                                receiptInfoVm.PayeePhoneNumber = accountReceiptDto.PayeePhoneNumber;
                                receiptInfoVm.ReceiptTypeText = accountReceiptDto.ReceiptTypeText;
                                receiptInfoVm.ReceiptType = accountReceiptDto.ReceiptType;
                                receiptInfoVm.PlusMoney = accountReceiptDto.PlusMoney;
                                receiptInfoVm.ReceiptTime = accountReceiptDto.ReceiptTime;
                                receiptInfoVm.ReceiptMoney = accountReceiptDto.ReceiptMoney;
                                receiptInfoVm.Description = accountReceiptDto.Description;
                                receiptVm.ReceiptInfoVmList.Add(receiptInfoVm);
                            }
                        }
                    });
                }
                d.FromBaseDto(accountReceiptDtoList);
            };
            staffer.Start();
        }

        private void CLBoxPayTypeList_OnDropDown(object sender, RoutedEventArgs e)
        {
            // The view model is read through the dispatcher, and both merge steps below run inside
            // one Invoke, because the option list is bound to the UI.
            ReceiptVM receiptVm = null;
            this.Dispatcher.Invoke(() => { receiptVm = this.DataContext as ReceiptVM; });
            var commonService = ServiceFactory.GetSerivce<ICommonService>();
            var payTypeDtoList = commonService.GetCurrentPayTypes();
            // If the call fails or returns nothing, the option list is left untouched, so options
            // that were already loaded are not cleared.
            if (payTypeDtoList.Flag && payTypeDtoList.Count > 0)
            {
                this.Dispatcher.Invoke(() =>
                {
                    foreach (var payTypeDto in payTypeDtoList)
                    {
                        var ptId = payTypeDto.PayTypeId;
                        // Pay types are matched by PayTypeId, so reopening the drop-down adds only
                        // new entries and keeps the existing items and their selection.
                        if (!receiptVm.PayTypeVmList.Any(clientVm => clientVm.PayTypeId == ptId))
                        {
                            var payTypeVM = new PayTypeVM();
                            payTypeVM.PayTypeId = payTypeDto.PayTypeId;
                            payTypeVM.PayTypeName = payTypeDto.PayTypeName;
                            if (receiptVm != null)
                                receiptVm.PayTypeVmList.Add(payTypeVM);
                        }
                    }
                    // Entries the service no longer returns are removed. Stepping i back keeps the
                    // loop from skipping an item after a removal. With [A, B, C] and B stale, B is
                    // removed at i = 1, i becomes 0 and then 1, and C is checked next.
                    for (var i = 0; i < receiptVm.PayTypeVmList.Count; i++)
                    {
                        var payTypeVm = receiptVm.PayTypeVmList[i];
                        var any = payTypeDtoList.Any(dto => dto.PayTypeId == payTypeVm.PayTypeId);
                        if (!any)
                        {
                            receiptVm.PayTypeVmList.Remove(payTypeVm);
                            i--;
                        }
                    }
                });
            }
        }

        private void CLBoxPayTypeList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            var receiptVm = this.DataContext as ReceiptVM;
            // The full set of checked items is passed each time, so the view model receives the
            // whole current selection rather than a single change.
            receiptVm.SyncPayType(CLBoxPayTypeList.SelectedItems.OfType<PayTypeVM>().ToList());
        }

        private void CLBoxReceiptClientList_OnDropDown(object sender, RoutedEventArgs e)
        {
            ReceiptVM receiptVm = null;
            this.Dispatcher.Invoke(() => { receiptVm = this.DataContext as ReceiptVM; });
            var accountClientService = ServiceFactory.GetSerivce<IAccountClientService>();
            var accountClientDtoList = accountClientService.getSimpleAll();
            if (accountClientDtoList.Flag && accountClientDtoList.Count > 0)
            {
                this.Dispatcher.Invoke(() =>
                {
                    foreach (var accountClientDto in accountClientDtoList)
                    {
                        // Clients have no id here; the Name and Phone pair is the key for both
                        // adding new entries and removing stale ones.
                        var any = receiptVm.AccountClientVmList.Any(o => o.Name == accountClientDto.Name
                                                                            && o.Phone == accountClientDto.Phone);
                        if (!any)
                        {
                            var accountClientVm = new AccountClientVM();
                            accountClientVm.Phone = accountClientDto.Phone;
                            accountClientVm.Name = accountClientDto.Name;
                            if (receiptVm != null)
                                receiptVm.AccountClientVmList.Add(accountClientVm);
                        }
                    }
                    for (var i = 0; i < receiptVm.AccountClientVmList.Count; i++)
                    {
                        var clientVm = receiptVm.AccountClientVmList[i];
                        var any = accountClientDtoList.Any(ftd => ftd.Name == clientVm.Name && ftd.Phone == clientVm.Phone);
                        if (!any)
                        {
                            receiptVm.AccountClientVmList.Remove(clientVm);
                            i--;
                        }
                    }
                });
            }
        }

        private void CLBoxReceiptClientList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            var receiptVm = this.DataContext as ReceiptVM;
            receiptVm.SyncAccountClient(CLBoxReceiptClientList.SelectedItems.OfType<AccountClientVM>().ToList());
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void BtnMoifiy_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as System.Windows.Controls.Button;
            // The clicked button's DataContext is the row it belongs to, so the dialog opens for
            // that receipt's Id.
            var receiptInfoVm = btn.DataContext as ReceiptInfoVM;
            var alertBox = new ReceiptDetailDialog(receiptInfoVm.Id);
            // The list is refreshed only when the dialog is confirmed; closing it any other way
            // leaves the rows as they are.
            alertBox.OkClick += o =>
            {
                Refresh();
            };
            SyteriaDialogHost.Show(null, alertBox);
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as System.Windows.Controls.Button;
            var receiptInfoVm = btn.DataContext as ReceiptInfoVM;
            var alertBox = new ConfirmBox("提示", "你确定要删除吗?");
            // Nothing is deleted until the confirmation box's OK is pressed; the row is captured
            // from the button's DataContext beforehand.
            alertBox.OkClick += (src, args) =>
            {
                var staffer = new Staffer(this);
                // The list is reloaded only when the Staffer reports success, so a failed delete
                // leaves the rows unchanged.
                staffer.OnSuccess += (control, o) =>
                {
                    Refresh();
                };
                staffer.DoExecute += delegate (object o, Staffer.StafferReport d)
                {
                    var accountReceiptService = ServiceFactory.GetSerivce<IAccountReceiptService>();
                    var baseDto = accountReceiptService.RemoveReceipt(receiptInfoVm.Id);
                    d.FromBaseDto(baseDto);
                };
                staffer.Start();
            };
            SyteriaDialogHost.Show(null, alertBox);
        }

        private void BtnTagClose_Click(object sender, RoutedEventArgs e)
        {
            var receiptVm = this.DataContext as ReceiptVM;
            var btn = sender as System.Windows.Controls.Button;
            var searchTagVm = btn.DataContext as SearchTagVM;
            // A tag is removed only if its item is still among the checked items of its list box.
            // The tag and the check are removed together, which keeps the tags and the selection
            // matched.
            if (searchTagVm != null)
            {
                if (searchTagVm.TagType == SearchTagType.PayType)
                {
                    var payTypeVmList = CLBoxPayTypeList.SelectedItems.OfType<PayTypeVM>().ToList();
                    if (receiptVm.SearchTagList != null && payTypeVmList != null)
                    {
                        // For pay-type tags, Code holds the PayTypeId as text and is converted to
                        // compare with the checked items.
                        var id = Convert.ToInt32(searchTagVm.Code);
                        var vm = payTypeVmList.FirstOrDefault(ftv => ftv.PayTypeId == id);
                        if (vm != null)
                        {
                            CLBoxPayTypeList.SelectedItems.Remove(vm);
                            receiptVm.SearchTagList.Remove(searchTagVm);
                        }
                    }
                }
                else if (searchTagVm.TagType == SearchTagType.AccountClient)
                {
                    var accountClientVmList = CLBoxReceiptClientList.SelectedItems.OfType<AccountClientVM>().ToList();
                    if (receiptVm.SearchTagList != null && accountClientVmList != null)
                    {
                        var code = searchTagVm.Code;
                        // For client tags, Code joins the name and the phone with '-', so it is
                        // compared with the same joining of each checked item's name and phone.
                        var vm = accountClientVmList.FirstOrDefault(sv => sv.Name + "-" + sv.Phone == code);
                        if (vm != null)
                        {
                            CLBoxReceiptClientList.SelectedItems.Remove(vm);
                            receiptVm.SearchTagList.Remove(searchTagVm);
                        }
                    }
                }
            }
        }
    }
}
