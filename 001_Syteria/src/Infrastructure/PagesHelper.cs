/*
 * Navigates a SyteriaFrame by setting its Source. The overloads find the frame by name from an
 * element and turn a URL string into a Uri before reaching the Uri overload.
 */
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using System;
using System.Windows;

namespace Syteria.Infrastructure
{
    class PagesHelper
    {
        public static SyteriaFrame RedirectToPage(string frameName, string url, FrameworkElement frameworkElement)
        {
            return RedirectToPage(NavigationHelper.FindFrame(frameName, frameworkElement), url);
        }

        public static SyteriaFrame RedirectToPage(SyteriaFrame frame, string url)
        {
            // RelativeOrAbsolute accepts both relative page paths and absolute URIs.
            return RedirectToPage(frame, new Uri(url, UriKind.RelativeOrAbsolute));
        }

        public static SyteriaFrame RedirectToPage(SyteriaFrame frame, Uri source)
        {
            // When no frame is found, nothing navigates and null is returned.
            if (frame != null)
            {
                frame.Source = source;
                return frame;
            }
            return null;
        }
    }
}
