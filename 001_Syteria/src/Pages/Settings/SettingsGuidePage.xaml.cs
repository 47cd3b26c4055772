/*
 * Drives a side menu whose buttons show pages in SettingContentFrame. A click goes to
 * RefreshMenuButton, which updates two shared fields, currentButton (the selected item) and
 * currentExpendButton (the one open group), and returns true when the selection changed; the click
 * handler then loads currentButton.PageSource. A button with a comma-separated ChildernNameLine is
 * a group header: opening it collapses any other open group, turns its arrow, shows its children
 * by x:Name, and selects the first child unless the selection is already among them. On load,
 * InitializeMenu selects the first button and shows its page.
 */
using Syteria.Infrastructure;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Syteria.Pages.Settings
{
    /// <summary>
    /// SettingsGuidePage.xaml 的交互逻辑
    /// </summary>
    public partial class SettingsGuidePage : UserControl
    {
        public SettingsGuidePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// currentButton is the item whose page is shown. currentExpendButton is the single open
        /// group header, or null when no group is open.
        /// </summary>
        SyteriaMenuButton currentButton = null;
        SyteriaMenuButton currentExpendButton = null;
        Brush itemSelectedColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4471F3"));


        public void InitializeMenu()
        {
            var lmenus = NavStatckPanelContainer.GetChildOfType<SyteriaMenuButton>().ToList();
            if (lmenus != null && lmenus.Count > 0)
            {
                //设置第一个索引
                currentButton = lmenus.FirstOrDefault(lmb => lmb.IsSelected = true);
                if (currentButton != null)
                {
                    PagesHelper.RedirectToPage(this.SettingContentFrame, currentButton.PageSource);
                }
            }
        }

        private void BtnMenu_Click(object sender, RoutedEventArgs e)
        {
            SyteriaMenuButton syteriaMenu = sender as SyteriaMenuButton;
            // Navigation runs only on a true result, so clicking the item that is already selected
            // does not reload its page.
            if (RefreshMenuButton(syteriaMenu))
            {
                if (currentButton != null)
                {
                    PagesHelper.RedirectToPage(this.SettingContentFrame, currentButton.PageSource);
                }
            }
        }


        /// <summary>
        /// 刷新菜单栏
        /// </summary>
        private bool RefreshMenuButton(SyteriaMenuButton button)
        {

            // Clicking the button that is already current skips both branches and returns false.
            if (currentButton != null && currentButton != button)
            {
                currentButton.IsSelected = false;
                // An empty ChildernNameLine marks a plain item. A non-empty one marks a group
                // header, which is not itself marked selected here.
                if (string.IsNullOrWhiteSpace(button.ChildernNameLine))
                {
                    button.IsSelected = true;
                    currentButton = button;

                    //当前有展开菜单，先收缩起来
                    if (currentExpendButton != null)
                    {
                        //只要当前展开按钮下不包含选择的那个按钮，那么当前按钮要收缩
                        var childerns = GetMenuChildernNames(currentExpendButton);
                        // The open group stays open only if the clicked item is one of its
                        // children. For example, with a group whose ChildernNameLine is "A,B"
                        // open, clicking A keeps it open, while clicking C collapses it and clears
                        // the field.
                        if (!childerns.Any(m => m == button.Name))
                        {
                            ExpendSyteriaMenuButton(currentExpendButton, false);
                            currentExpendButton = null;
                        }
                    }
                }
                else
                {
                    //是展开菜单的按钮
                    var childerns = GetMenuChildernNames(button);
                    if (childerns != null && childerns.Length > 0)
                    {
                        //如果是其他展开菜单，先收缩
                        if (currentExpendButton != null)
                        {
                            // This runs before currentExpendButton is reassigned, so the collapse
                            // reads the old group's child names.
                            ExpendSyteriaMenuButton(currentExpendButton, false);
                        }

                        //展开当前控件
                        currentExpendButton = button;
                        var childernMenuList = ExpendSyteriaMenuButton(currentExpendButton, true);
                        foreach (var ctrname in childerns)
                        {
                            var controlMenu = SetMenuButtonVisible(button, ctrname, true);
                            if (controlMenu != null) childernMenuList.Add(controlMenu);
                        }
                        //判断当前的菜单是是否包含currentButton
                        if (!childernMenuList.Any(btn => btn == currentButton))
                        {
                            var firstChilern = childernMenuList.FirstOrDefault();
                            if (firstChilern != null)
                            {
                                firstChilern.IsSelected = true;
                                currentButton = firstChilern;
                            }
                        }
                        else
                        {
                            currentButton.IsSelected = true;
                        }
                    }
                }

                // The caller then navigates to currentButton, which may now be a child rather than
                // the clicked header.
                return true;
            }
            else if (currentButton == null)
            {
                currentButton = new SyteriaMenuButton();
                // The recursion goes only one level deep, because currentButton is now non-null
                // and differs from the clicked button.
                return RefreshMenuButton(button);
            }
            return false;
        }

        private List<SyteriaMenuButton> ExpendSyteriaMenuButton(SyteriaMenuButton syteriaMenuButton, bool expanded)
        {
            syteriaMenuButton.IsExpanded = expanded;

            if (!string.IsNullOrWhiteSpace(syteriaMenuButton.ArrowNameLine))
            {
                // The arrow is looked up by name in the button's own namescope.
                var arrowPath = syteriaMenuButton.FindName(syteriaMenuButton.ArrowNameLine) as System.Windows.Shapes.Path;
                if (arrowPath != null)
                {
                    if (expanded)
                    {
                        //90度
                        arrowPath.RenderTransform = new RotateTransform(90, arrowPath.ActualWidth / 2, arrowPath.ActualHeight / 2);
                    }
                    else
                    {
                        arrowPath.RenderTransform = new RotateTransform(0, arrowPath.ActualWidth / 2, arrowPath.ActualHeight / 2);
                    }
                }
            }

            var syteriaButtonList = new List<SyteriaMenuButton>();

            var childernNames = GetMenuChildernNames(currentExpendButton);
            foreach (var name in childernNames)
            {
                syteriaButtonList.Add(SetMenuButtonVisible(currentExpendButton, name, expanded));
            }

            return syteriaButtonList;
        }

        /// <summary>
        /// 设置菜单可见性
        /// </summary>
        private SyteriaMenuButton SetMenuButtonVisible(SyteriaMenuButton target, string xName, bool visibled)
        {
            // Children are found by x:Name in this page's namescope. An unknown name yields null
            // and changes nothing.
            SyteriaMenuButton button = this.FindName(xName) as SyteriaMenuButton;
            if (button != null)
            {
                if (visibled)
                {
                    button.Visibility = Visibility.Visible;
                }
                else
                {
                    button.Visibility = Visibility.Collapsed;
                }
            }
            return button;
        }


        private string[] GetMenuChildernNames(SyteriaMenuButton button)
        {
            if (!string.IsNullOrWhiteSpace(button.ChildernNameLine))
            {
                // Names are not trimmed, so "A, B" yields " B", which matches no x:Name.
                return button.ChildernNameLine.Split(new[] { ',' });
            }
            // Plain items return null, so callers must check for null before they enumerate the
            // result.
            return null;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The first item is selected only after the control has loaded, because the named
            // children must exist by then.
            this.InitializeMenu();
        }
    }
}
