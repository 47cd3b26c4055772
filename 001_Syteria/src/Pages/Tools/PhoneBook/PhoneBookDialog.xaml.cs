/*
 * Runs a phone book over a PhoneBookVM DataContext: a group list headed by a locally built 全部
 * entry with id -1, and a contact grid filtered by the selected group and a keyword. Every remote
 * call goes through a Staffer, and changes to bound collections are pushed through
 * Dispatcher.Invoke. View-model values are read on the UI thread before each Staffer starts.
 * RefreshGroups rebuilds the group list and, when asked, also reloads the contacts of the group
 * that was selected. RefreshUsers reloads contacts only. The create, edit and delete actions open
 * a dialog or a confirm box and call one of the two refreshes once they finish.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows.Controls;
using Syteria.ViewModel;

namespace Syteria.Pages.Tools.PhoneBook
{
    /// <summary>
    ///     PhoneBookDialog.xaml 的交互逻辑
    /// </summary>
    public partial class PhoneBookDialog : UserControl
    {
        /// <summary>
        /// Group id seen at the last handled selection change. It starts at 0 and lets the
        /// selection handler skip a reload while the view model's group id still equals it.
        /// </summary>
        private long cacheGroupId;

        public PhoneBookDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the group list from the server. With reload set, it also reloads the contacts
        /// of the group that was selected when the call began, using an empty keyword. The selected
        /// id is captured up front and written back in OnSuccess. Because the ListBox binds
        /// SelectedValue to PhoneBookGroupId through GroupId, this makes it select that group again
        /// in the rebuilt list.
        /// </summary>
        private void RefreshGroups(bool reload = false)
        {
            PhoneBookVM phoneBookVm = this.DataContext as PhoneBookVM;
            long selectGroupId = phoneBookVm.PhoneBookGroupId;
            Staffer staffer = new Staffer(this);
            staffer.OnSuccess += (src, args) =>
            {
                phoneBookVm.PhoneBookGroupId = selectGroupId;
            };
            staffer.DoExecute += (o, d) =>
            {
                IPhoneBookService phoneBookService = ServiceFactory.GetSerivce<IPhoneBookService>();

                RemoteCollection<PhoneBookGroupDto> phoneBookGroupDtoList = phoneBookService.GetPhoneBookGroups();
                // When the group call fails, both lists are emptied so no earlier groups or
                // contacts stay on screen, and the failed result is passed to the Staffer.
                if (!phoneBookGroupDtoList.Flag)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        phoneBookVm.GroupVmList.Clear();
                        phoneBookVm.UserVmList.Clear();
                    });
                    d.FromBaseDto(phoneBookGroupDtoList);
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        phoneBookVm.GroupVmList.Clear();
                        // The id is moved to -2 before the list is rebuilt. The 全部 entry always
                        // goes first with id -1, and the server groups follow in the order
                        // returned.
                        phoneBookVm.PhoneBookGroupId = -2;
                        PhoneBookGroupVM allPhoneBookGroupVM = new PhoneBookGroupVM();
                        allPhoneBookGroupVM.GroupId = -1;
                        allPhoneBookGroupVM.GroupName = "全部";
                        phoneBookVm.GroupVmList.Add(allPhoneBookGroupVM);
                    });
                    this.Dispatcher.Invoke(() =>
                    {
                        foreach (var it in phoneBookGroupDtoList)
                        {
                            PhoneBookGroupVM phoneBookGroupVm = new PhoneBookGroupVM();
                            phoneBookGroupVm.GroupId = it.Id;
                            phoneBookGroupVm.GroupName = it.GroupName;
                            phoneBookVm.GroupVmList.Add(phoneBookGroupVm);
                        }
                    });

                    // Without reload, only the group result reaches the Staffer and the contact
                    // grid is left as it is.
                    if (!reload)
                    {
                        d.FromBaseDto(phoneBookGroupDtoList);
                    }
                    else
                    {
                        // Example: with 全部 selected, selectGroupId is -1, and that value is sent
                        // as the group filter together with an empty keyword.
                        RemoteCollection<PhoneBookDto> phoneBookDtoList = phoneBookService.GetPhoneBooks("",
                            selectGroupId);
                        // The grid is cleared whatever the contact call returns. Rows are added
                        // only when it reports Flag and holds at least one entry, and the contact
                        // result, not the group result, goes to the Staffer.
                        this.Dispatcher.Invoke(() => phoneBookVm.UserVmList.Clear());
                        if (phoneBookDtoList.Flag)
                        {
                            if (phoneBookDtoList != null && phoneBookDtoList.Count > 0)
                            {
                                this.Dispatcher.Invoke(() =>
                                {
                                    foreach (var it in phoneBookDtoList)
                                    {
                                        PhoneBookUserVM phoneBookUserVm = new PhoneBookUserVM();
                                        phoneBookUserVm.Id = it.Id;
                                        phoneBookUserVm.Phone = it.PhoneNumber;
                                        phoneBookUserVm.Username = it.Name;
                                        phoneBookUserVm.GroupName = it.PhoneBookGroupName;
                                        phoneBookUserVm.GroupId = it.PhoneBookGroupId;
                                        phoneBookVm.UserVmList.Add(phoneBookUserVm);
                                    }
                                });
                            }
                        }
                        d.FromBaseDto(phoneBookDtoList);
                    }
                }
            };
            staffer.Start();
        }

        /// <summary>
        /// Reloads the contact grid for the current group and keyword. Both are read before the
        /// Staffer starts, so later typing in the text box does not change this request. The group
        /// list is fetched first, and if that fails its result is reported instead of fetching
        /// contacts. The group data itself is not used here.
        /// </summary>
        public void RefreshUsers()
        {
            PhoneBookVM phoneBookVm = this.DataContext as PhoneBookVM;
            long phoneBookGroupId = phoneBookVm.PhoneBookGroupId;
            string keyword = phoneBookVm.Keyword;
            Staffer staffer = new Staffer(this);
            staffer.DoExecute += (o, d) =>
            {
                IPhoneBookService phoneBookService = ServiceFactory.GetSerivce<IPhoneBookService>();
                RemoteCollection<PhoneBookGroupDto> phoneBookGroupDtoList = phoneBookService.GetPhoneBookGroups();
                if (!phoneBookGroupDtoList.Flag)
                {
                    d.FromBaseDto(phoneBookGroupDtoList);
                }
                else
                {
                    RemoteCollection<PhoneBookDto> phoneBookDtoList = phoneBookService.GetPhoneBooks(keyword,
                        phoneBookGroupId);
                    // The grid is emptied before any rows are added, so a search that returns
                    // nothing leaves it blank.
                    this.Dispatcher.Invoke(() =>
                    {
                        phoneBookVm.UserVmList.Clear();
                    });
                    if (phoneBookDtoList.Flag)
                    {
                        if (phoneBookDtoList != null && phoneBookDtoList.Count > 0)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                foreach (var it in phoneBookDtoList)
                                {
                                    PhoneBookUserVM phoneBookUserVm = new PhoneBookUserVM();
                                    phoneBookUserVm.Id = it.Id;
                                    phoneBookUserVm.Phone = it.PhoneNumber;
                                    phoneBookUserVm.Username = it.Name;
                                    phoneBookUserVm.GroupName = it.PhoneBookGroupName;
                                    phoneBookUserVm.GroupId = it.PhoneBookGroupId;
                                    phoneBookVm.UserVmList.Add(phoneBookUserVm);
                                }
                            });
                        }
                    }
                    d.FromBaseDto(phoneBookDtoList);
                }
            };
            staffer.Start();
        }

        private void BtnGroupCreate_Click(object sender, RoutedEventArgs e)
        {
            PhoneBookGroupDetailDialog dialog = new PhoneBookGroupDetailDialog();
            // A new group only needs the group list rebuilt; the contact grid is kept.
            dialog.OkClick += dialog1 => { RefreshGroups(false); };
            SyteriaDialogHost.Show(null, dialog);
        }

        private void BtnCreateUser_Click(object sender, RoutedEventArgs e)
        {
            PhoneBookVM phoneBookVm = this.DataContext as PhoneBookVM;
            PhoneBookUserDetailDialog dialog = new PhoneBookUserDetailDialog();
            // After a contact is added, both lists are reloaded. The dialog is opened with the
            // currently selected group id.
            dialog.OkClick += dialog1 => { RefreshGroups(true); };
            dialog.LoadGroups(phoneBookVm.GroupVmList.ToList(), phoneBookVm.PhoneBookGroupId);
            SyteriaDialogHost.Show(null, dialog);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshGroups();
        }

        private void BtnClosed_Click(object sender, RoutedEventArgs e)
        {
            SyteriaDialogHost.CloseDialogCommand.Execute(null, sender as Button);
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            RefreshUsers();
        }

        private void BtnMofiyPhoneUser_Click(object sender, RoutedEventArgs e)
        {
            PhoneBookVM phoneBookVm = this.DataContext as PhoneBookVM;
            // The button is in a grid row template, so its DataContext is the contact on that row.
            PhoneBookUserVM phoneBookUserVm = (sender as Button).DataContext as PhoneBookUserVM;
            PhoneBookUserDetailDialog dialog = new PhoneBookUserDetailDialog(phoneBookUserVm);
            dialog.OkClick += dialog1 => { RefreshUsers(); };
            // The edit dialog gets the group list together with -1, the id of the 全部 entry. A
            // successful save reloads contacts only.
            dialog.LoadGroups(phoneBookVm.GroupVmList.ToList(), -1);
            SyteriaDialogHost.Show(null, dialog);
        }

        private void BtnRemovePhoneUser_Click(object sender, RoutedEventArgs e)
        {
            // The confirm box's handler captures the row's contact. The delete call runs only
            // after the user confirms, and the grid is reloaded in OnSuccess.
            PhoneBookUserVM phoneBookUserVm = (sender as Button).DataContext as PhoneBookUserVM;
            ConfirmBox confirmBox = new ConfirmBox("提示", "你确定要删除吗?");
            confirmBox.OkClick += (src, args) =>
            {
                Staffer staffer = new Staffer(this);
                staffer.OnSuccess += (control, o) => { RefreshUsers(); };
                staffer.DoExecute += (o, d) =>
                {
                    IPhoneBookService phoneBookService = ServiceFactory.GetSerivce<IPhoneBookService>();
                    BaseDto baseDto = phoneBookService.RemovePhoneBookUser(phoneBookUserVm.Id);
                    d.FromBaseDto(baseDto);
                };
                staffer.Start();
            };
            SyteriaDialogHost.Show(null, confirmBox);
        }

        private void LbPhoneBookGroup_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This reacts only when an item was added to the selection, so clearing the list
            // during RefreshGroups does not trigger a reload. Example: cacheGroupId is at its
            // starting 0 and the view model's id is -1 for 全部. The ids differ, so contacts reload
            // and cacheGroupId becomes -1. A later event with the view model still at -1 does
            // nothing.
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                PhoneBookVM phoneBookVm = this.DataContext as PhoneBookVM;
                if (phoneBookVm.PhoneBookGroupId != cacheGroupId)
                {
                    PhoneBookGroupVM addPhoneBookGroupVM = e.AddedItems[0] as PhoneBookGroupVM;
                    if (addPhoneBookGroupVM != null)
                    {
                        RefreshUsers();
                    }
                    cacheGroupId = addPhoneBookGroupVM.GroupId;
                }
            }
        }

        private void BtnEditGroup_Click(object sender, RoutedEventArgs e)
        {
            PhoneBookGroupVM phoneBookGroupVm = (sender as Button).DataContext as PhoneBookGroupVM;
            // The 全部 entry is built locally rather than loaded, so editing is skipped for id -1.
            if (phoneBookGroupVm.GroupId != -1)
            {
                PhoneBookGroupDetailDialog dialog = new PhoneBookGroupDetailDialog(phoneBookGroupVm.GroupId,
                    phoneBookGroupVm.GroupName);
                dialog.OkClick += dialog1 => { RefreshGroups(false); };
                SyteriaDialogHost.Show(null, dialog);
            }
        }

        private void BtnGroupDelete_Click(object sender, RoutedEventArgs e)
        {
            // Deletes the group currently selected in the ListBox rather than the item behind a
            // row button, and skips the 全部 entry. After a confirmed delete, both lists are
            // reloaded using the previously selected id.
            if (LbPhoneBookGroup.SelectedItems != null && LbPhoneBookGroup.SelectedItems.Count > 0)
            {
                PhoneBookGroupVM phoneBookGroupVm = LbPhoneBookGroup.SelectedItems[0] as PhoneBookGroupVM;
                if (phoneBookGroupVm.GroupId != -1)
                {
                    ConfirmBox confirmBox = new ConfirmBox("提示", "你确定要删除吗?");
                    confirmBox.OkClick += (src, args) =>
                    {
                        Staffer staffer = new Staffer(this);
                        staffer.OnSuccess += (control, o) => { RefreshGroups(true); };
                        staffer.DoExecute += (o, d) =>
                        {
                            IPhoneBookService phoneBookService = ServiceFactory.GetSerivce<IPhoneBookService>();
                            BaseDto baseDto = phoneBookService.RemovePhoneBookGroup(phoneBookGroupVm.GroupId);
                            d.FromBaseDto(baseDto);
                        };
                        staffer.Start();
                    };
                    SyteriaDialogHost.Show(null, confirmBox);
                }
            }
        }
    }
}
