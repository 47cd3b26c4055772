/*
 * Adds a lazy, depth-first search of a visual tree that yields the descendants of a given type.
 * Each match comes before its own descendants, and each branch is finished before the next
 * sibling.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Syteria.Skin.Windows.Media
{
    /// <summary>
    /// 可视树的扩展方法
    /// </summary>
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// 按可视树顺序返回 root 之下所有类型为 T 的元素
        /// </summary>
        public static IEnumerable<T> GetChildOfType<T>(this DependencyObject root) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
            {
                var child = VisualTreeHelper.GetChild(root, i);
                var found = child as T;
                if (found != null)
                {
                    yield return found;
                }
                // Recursion goes on below a match, so nested elements of type T are also returned;
                // root itself is never yielded.
                foreach (var descendant in child.GetChildOfType<T>())
                {
                    yield return descendant;
                }
            }
        }
    }
}
