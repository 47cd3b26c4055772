/*
 * A XAML markup extension that looks up itemKey in the shared default function dictionary and
 * returns the matching text.
 */
using System;
using System.Windows.Markup;

namespace Syteria.FunctionDict
{
    /// <summary>
    /// 取功能字典的文本：{dd:Function itemKey=0110}
    /// </summary>
    public class FunctionExtension : MarkupExtension
    {
        /// <summary>
        /// 功能编号
        /// </summary>
        public string itemKey { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            string name;
            // The null check runs first because TryGetValue throws on a null key. A missing key
            // also yields null, so unknown numbers show as nothing.
            return itemKey != null && FunctionSource.Default.FunctionName.TryGetValue(itemKey, out name) ? name : null;
        }
    }
}
