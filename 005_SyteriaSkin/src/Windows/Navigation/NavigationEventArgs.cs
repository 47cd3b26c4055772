using System;
using System.ComponentModel;

namespace Syteria.Skin.Windows.Navigation
{
    /// <summary>
    /// 导航完成的事件参数
    /// </summary>
    public class NavigationEventArgs : EventArgs
    {
        /// <summary>
        /// 导航的目标地址
        /// </summary>
        public Uri Source { get; set; }

        /// <summary>
        /// 目标页面
        /// </summary>
        public object Content { get; set; }
    }

    /// <summary>
    /// 即将离开当前页面的事件参数，可取消
    /// </summary>
    public class NavigatingCancelEventArgs : CancelEventArgs
    {
        /// <summary>
        /// 导航的目标地址
        /// </summary>
        public Uri Source { get; set; }
    }

    /// <summary>
    /// 导航到地址片段（#...）的事件参数
    /// </summary>
    public class FragmentNavigationEventArgs : EventArgs
    {
        public string Fragment { get; set; }
    }
}
