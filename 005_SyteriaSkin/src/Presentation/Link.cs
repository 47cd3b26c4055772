/*
 * A navigation entry with an id, a display name and a target URI. ToString returns the display
 * name, so lists without a template show it.
 */
using System;

namespace Syteria.Skin.Presentation
{
    /// <summary>
    /// 导航菜单项：编号、显示名称与目标页面地址
    /// </summary>
    public class Link
    {
        public string Id { get; set; }

        public string DisplayName { get; set; }

        public Uri UrlSource { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
