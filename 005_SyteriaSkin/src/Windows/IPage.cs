using Syteria.Skin.Windows.Navigation;

namespace Syteria.Skin.Windows
{
    /// <summary>
    /// 由 SyteriaFrame 显示的页面；框架在每次导航时调用这些方法
    /// </summary>
    public interface IPage
    {
        /// <summary>
        /// 导航地址带有片段（#...）时，在 OnNavigatedTo 之后调用
        /// </summary>
        void OnFragmentNavigation(FragmentNavigationEventArgs e);

        /// <summary>
        /// 页面不再是框架的当前页面时调用
        /// </summary>
        void OnNavigatedFrom(NavigationEventArgs e);

        /// <summary>
        /// 每次导航到该页面时调用
        /// </summary>
        void OnNavigatedTo(NavigationEventArgs e);

        /// <summary>
        /// 离开页面之前调用；设置 Cancel 可取消导航
        /// </summary>
        void OnNavigatingFrom(NavigatingCancelEventArgs e);
    }
}
