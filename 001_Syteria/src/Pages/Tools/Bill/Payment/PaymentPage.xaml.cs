/*
 * Code-behind for the payment list page: it reads the filter state held in the PaymentVM data
 * context, queries the payment service and fills the grid's row collection. Filter choices flow
 * from the two check combo boxes into the view model's SearchTagList through SyncPayType and
 * SyncAccountClient. Refresh builds its query only from those tags plus the two date strings. The
 * dropdown handlers reconcile each option list with the server before the user picks. Editing,
 * deleting, searching and navigating to the page all end in Refresh, and closing a tag removes
 * both the tag and the matching combo box selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Entity.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;

namespace Syteria.Pages.Tools.Bill.Payment
{
    /// <summary>
    /// PaymentPage.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentPage : UserControl, IPage
    {
        public PaymentPage()
        {
            InitializeComponent();
        }

        public void OnFragmentNavigation(Skin.Windows.Navigation.FragmentNavigationEventArgs e)
        {
            
        }

        public void OnNavigatedFrom(Skin.Windows.Navigation.NavigationEventArgs e)
        {
            
        }

        /// <summary>
        /// Every arrival at the page reloads the list with whatever filters the view model still
        /// holds.
        /// </summary>
        public void OnNavigatedTo(Skin.Windows.Navigation.NavigationEventArgs e)
        {
            Refresh();
        }

        public void OnNavigatingFrom(Skin.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            
        }

        /// <summary>
        /// Validates the date range, turns the tags into comma-separated filter strings and runs
        /// the query through a Staffer, replacing the grid rows with the result. It returns without
        /// querying when exactly one date is filled or the start is after the end.
        /// </summary>
        public void Refresh()
        {
            var paymentVm = this.DataContext as PaymentVM;
            string sTime = string.Empty;
            string eTime = string.Empty;

            // A range needs both ends or neither; with neither, sTime and eTime stay empty and the
            // query runs with no time filter.
            if ((!string.IsNullOrWhiteSpace(paymentVm.StartDateTime) && string.IsNullOrWhiteSpace(paymentVm.EndDateTime))
                ||
                (string.IsNullOrWhiteSpace(paymentVm.StartDateTime) && !string.IsNullOrWhiteSpace(paymentVm.EndDateTime)))
            {
                SyteriaDialogHost.Show(new Common.AlertBox("时间范围不正确"));
                return;
            }

            if (!string.IsNullOrWhiteSpace(paymentVm.StartDateTime) && !string.IsNullOrWhiteSpace(paymentVm.EndDateTime))
            {
                // The strings come from the DatePicker Text bindings and are normalized to
                // yyyy-MM-dd before being sent.
                DateTime stDt = DateTime.Parse(paymentVm.StartDateTime);
                DateTime entDt = DateTime.Parse(paymentVm.EndDateTime);
                if (DateTime.Compare(stDt, entDt) > 0)
                {
                    SyteriaDialogHost.Show(new Common.AlertBox("时间范围不正确"));
                    return;
                }

                sTime = stDt.ToString("yyyy-MM-dd");
                eTime = entDt.ToString("yyyy-MM-dd");
            }

            // The padding makes the range cover whole days: choosing the same day for both ends
            // queries from its 00:00:00 to its 23:59:59.
            if (!string.IsNullOrWhiteSpace(sTime))
                sTime = sTime + " 00:00:00";

            if (!string.IsNullOrWhiteSpace(eTime))
                eTime = eTime + " 23:59:59";

            var payTypeIds = string.Empty;
            var clients = string.Empty;

            // Pay type tags filter by Code, which holds the pay type id, so two selected types
            // with ids 1 and 4 give payTypeIds "1,4".
            List<string> payTypeList = paymentVm.SearchTagList.Where(st => st.TagType == SearchTagType.PayType)
                .Select(st => st.Code)
                .ToList();
            if (payTypeList != null && payTypeList.Count > 0)
            {
                payTypeIds = string.Join(",", payTypeList);
            }

            // Client tags filter by TagName rather than Code and are joined the same way.
            List<string> clientList = paymentVm.SearchTagList
                .Where(st => st.TagType == SearchTagType.AccountClient)
                .Select(st => st.TagName)
                .ToList();
            if (clientList != null && clientList.Count > 0)
            {
                clients = string.Join(",", clientList);
            }

            Staffer staffer = new Cores.Staffer(this);
            staffer.DoExecute += (object o, Staffer.StafferReport d) =>
            {
                // sTime, eTime, clients and payTypeIds are captured as strings when Refresh builds
                // this handler, so later filter edits don't change a query that is already
                // running.
                IAccountPaymentService accountPaymentSerivce = ServiceFactory.GetSerivce<IAccountPaymentService>();
                RemoteCollection<AccountPaymentDto> accountPaymentDtoList = accountPaymentSerivce.GetAll(sTime,eTime,clients,payTypeIds);
                // When Flag is false the existing rows are left as they were; only a flagged
                // result clears and refills the grid.
                if (accountPaymentDtoList.Flag)
                {
                    // The collection changes go through Dispatcher.Invoke, so they run on the
                    // page's UI thread whatever thread DoExecute runs on.
                    Dispatcher.Invoke(() =>
                    {
                        paymentVm.PaymentInfoVmList.Clear();
                        if (accountPaymentDtoList.Count > 0)
                        {
                            // Row numbers count down from the result count: three payments get 3,
                            // 2 and 1, in the order the service returned them.
                            long index = accountPaymentDtoList.Count;
                            foreach (AccountPaymentDto accountPaymentDto in accountPaymentDtoList)
                            {
                                PaymentInfoVM vm = new PaymentInfoVM();
                                vm.RowNum = index--;
                                vm.Id = accountPaymentDto.Id;
                                vm.Payer = accountPaymentDto.Payer;
                                vm.PayerPhoneNumber = accountPaymentDto.PayerPhoneNumber;
                                vm.PayTypeText = accountPaymentDto.PayTypeText;
                                vm.PayType = accountPaymentDto.PayType;
                                vm.PlusMoney = accountPaymentDto.PlusMoney;
                                vm.PayTime = accountPaymentDto.PayTime;
                                vm.PayMoney = accountPaymentDto.PayMoney;
                                vm.Description = accountPaymentDto.Description;

                                paymentVm.PaymentInfoVmList.Add(vm);
                            }
                        }
                    });
                };
                // Hands the service result to the Staffer report whether or not Flag was set.
                d.FromBaseDto(accountPaymentDtoList);
            };
            staffer.Start();
        }

        /// <summary>
        /// Fetches the current pay types on the calling thread and merges them into PayTypeVmList
        /// in place, keyed by PayTypeId, so existing items and their selection survive. An empty or
        /// unflagged reply leaves the list unchanged.
        /// </summary>
        private void CLBoxPayTypeList_OnDropDown(object sender, RoutedEventArgs e)
        {
            PaymentVM paymentVm = null;
            this.Dispatcher.Invoke(() =>
            {
                paymentVm = this.DataContext as PaymentVM;
            });

            ICommonService commonSerivce = ServiceFactory.GetSerivce<ICommonService>();
            RemoteCollection<PayTypeDto> payTypeDtoList = commonSerivce.GetCurrentPayTypes();
            if (payTypeDtoList.Flag && payTypeDtoList.Count > 0)
            {
                Dispatcher.Invoke(() =>
                {
                    foreach (var payTypeDto in payTypeDtoList)
                    {
                        int payTypeId = payTypeDto.PayTypeId;
                        if (!paymentVm.PayTypeVmList
                            .Any(clientVm => clientVm.PayTypeId == payTypeId))
                        {
                            PayTypeVM payTypeVM = new PayTypeVM();
                            payTypeVM.PayTypeId = payTypeDto.PayTypeId;
                            payTypeVM.PayTypeName = payTypeDto.PayTypeName;

                            paymentVm?.PayTypeVmList.Add(payTypeVM);
                        }
                    }

                    // Drops entries the server no longer returns. Stepping i back after a removal
                    // keeps the next item, which has shifted into slot i, from being skipped. For
                    // example, in [A, B, C], removing B at i = 1 sets i to 0, the loop's increment
                    // brings it back to 1, and C is checked.
                    for (int i = 0; i < paymentVm.PayTypeVmList.Count; i++)
                    {
                        var payTypeVm = paymentVm.PayTypeVmList[i];
                        if (!payTypeDtoList.Any(dto => dto.PayTypeId == payTypeVm.PayTypeId))
                        {
                            paymentVm.PayTypeVmList.Remove(payTypeVm);
                            i = i - 1;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Passes the full current selection, not just the change, so the view model can rebuild
        /// its pay type tags from it.
        /// </summary>
        private void CLBoxPayTypeList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            PaymentVM paymentVm = this.DataContext as PaymentVM;
            paymentVm.SyncPayType(CLBoxPayTypeList.SelectedItems.OfType<PayTypeVM>().ToList());
        }

        /// <summary>
        /// Uses the same merge as the pay type dropdown, but clients are matched on the Name and
        /// Phone pair, so two clients with the same name and different phones are kept apart.
        /// </summary>
        private void CLBoxPaymentClientList_OnDropDown(object sender, RoutedEventArgs e)
        {
            PaymentVM paymentVm = null;
            this.Dispatcher.Invoke(() =>
            {
                paymentVm = this.DataContext as PaymentVM;
            });

            IAccountClientService accountClientSerivce = ServiceFactory.GetSerivce<IAccountClientService>();
            RemoteCollection<AccountClientDto> accountClientDtoList = accountClientSerivce.getSimpleAll();
            if (accountClientDtoList.Flag && accountClientDtoList.Count > 0)
            {
                Dispatcher.Invoke(() =>
                {
                    foreach (var accountClientDto in accountClientDtoList)
                    {
                        if (!paymentVm.AccountClientVmList
                            .Any(s => s.Name == accountClientDto.Name
                                      && s.Phone == accountClientDto.Phone))
                        {
                            AccountClientVM vm = new AccountClientVM();
                            vm.Phone = accountClientDto.Phone;
                            vm.Name = accountClientDto.Name;

                            paymentVm?.AccountClientVmList.Add(vm);
                        }
                    }

                    for (int i = 0; i < paymentVm.AccountClientVmList.Count; i++)
                    {
                        var clientVm = paymentVm.AccountClientVmList[i];
                        if (!accountClientDtoList.Any(ftd => ftd.Name == clientVm.Name && ftd.Phone == clientVm.Phone))
                        {
                            paymentVm.AccountClientVmList.Remove(clientVm);
                            i = i - 1;
                        }
                    }
                });
            }
        }

        private void CLBoxPaymentClientList_OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            PaymentVM paymentVm = this.DataContext as PaymentVM;
            paymentVm.SyncAccountClient(CLBoxPaymentClientList.SelectedItems.OfType<AccountClientVM>().ToList());
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// The row's PaymentInfoVM comes from the clicked button's DataContext, and its Id tells
        /// the detail dialog which payment to load. The list reloads only when the dialog raises
        /// OkClick.
        /// </summary>
        private void BtnMoifiy_Click(object sender, RoutedEventArgs e)
        {
            var checkInfo = (sender as Button).DataContext as PaymentInfoVM;

            PaymentDetailDialog dialog = new PaymentDetailDialog(checkInfo.Id);
            dialog.OkClick += (PaymentDetailDialog o) =>
            {
                Refresh();
            };
            SyteriaDialogHost.Show(null, dialog);
        }

        /// <summary>
        /// Nothing is removed until the confirm box raises OkClick. The removal then runs through a
        /// Staffer, and Refresh is attached to its OnSuccess event rather than called right after
        /// Start.
        /// </summary>
        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            var paymentInfoVm = (sender as Button).DataContext as PaymentInfoVM;
            var box = new Common.ConfirmBox("提示", "你确定要删除吗?");
            box.OkClick += (src, args) =>
            {
                var staffer = new Staffer(this);
                staffer.OnSuccess += (control, o) =>
                 {
                     Refresh();
                 };
                staffer.DoExecute += (object o, Staffer.StafferReport d) =>
                {
                    IAccountPaymentService accountPaymentSerivce = ServiceFactory.GetSerivce<IAccountPaymentService>();
                    BaseDto baseDto = accountPaymentSerivce.RemovePayment(paymentInfoVm.Id);
                    d.FromBaseDto(baseDto);
                };
                staffer.Start();
            };
            SyteriaDialogHost.Show(null, box);
        }

        /// <summary>
        /// Undoes a filter from its tag: it finds the matching selected item in the right combo
        /// box, removes it from the selection and then removes the tag. If no selected item
        /// matches, the tag stays.
        /// </summary>
        private void BtnTagClose_Click(object sender, RoutedEventArgs e)
        {
            PaymentVM paymentVm = this.DataContext as PaymentVM;
            var searchTag = (sender as Button).DataContext as SearchTagVM;
            if (searchTag != null)
            {
                if (searchTag.TagType == SearchTagType.PayType)
                {
                    List<PayTypeVM> payTypeList = CLBoxPayTypeList.SelectedItems.OfType<PayTypeVM>().ToList();
                    if (paymentVm.SearchTagList != null && payTypeList != null)
                    {
                        // A pay type tag's Code holds the PayTypeId as text, so it is converted
                        // back to an integer to compare with PayTypeVM.PayTypeId.
                        var payTypeId = Convert.ToInt32(searchTag.Code);
                        var payTypeVm = payTypeList.FirstOrDefault(ftv => ftv.PayTypeId == payTypeId);
                        if (payTypeVm != null)
                        {
                            CLBoxPayTypeList.SelectedItems.Remove(payTypeVm);
                            paymentVm.SearchTagList.Remove(searchTag);
                        }
                    }
                }
                else if (searchTag.TagType == SearchTagType.AccountClient)
                {
                    var accountClientVmList = CLBoxPaymentClientList.SelectedItems.OfType<AccountClientVM>().ToList();
                    if (paymentVm.SearchTagList != null && accountClientVmList != null)
                    {
                        // A client tag's Code joins Name and Phone with '-', so it is compared with
                        // the same joining of each selected client's name and phone.
                        var code = searchTag.Code;
                        var accountClient = accountClientVmList.FirstOrDefault(sv => sv.Name + "-" + sv.Phone == code);
                        if (accountClient != null)
                        {
                            CLBoxPaymentClientList.SelectedItems.Remove(accountClient);
                            paymentVm.SearchTagList.Remove(searchTag);
                        }
                    }
                }
            }
        }
    }
}
