/*
 * Base class that raises PropertyChanged for subclasses through a protected helper that they can
 * override.
 */
using System.ComponentModel;

namespace Syteria.Skin.Presentation
{
    /// <summary>
    /// 视图模型的基类，实现属性变更通知
    /// </summary>
    public abstract class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知绑定：属性值已变更
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call skips raising the event when there are no subscribers.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
