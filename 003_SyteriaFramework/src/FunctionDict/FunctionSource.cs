/*
 * Holds text keyed by function number, with one shared default instance. It maps its namespace
 * into the standard WPF XAML namespace, so its types can be used without a prefix declaration.
 */
using System.Collections.Generic;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "Syteria.FunctionDict")]

namespace Syteria.FunctionDict
{
    /// <summary>
    /// 功能字典：功能编号对应的显示文本（字典内容不在本仓库中，未知的编号显示为空）
    /// </summary>
    public class FunctionSource
    {
        /// <summary>
        /// DD uses this instance as its default value and FunctionExtension reads from it, so
        /// entries added here appear through both.
        /// </summary>
        public static readonly FunctionSource Default = new FunctionSource();

        /// <summary>
        /// 编号对应的文本，XAML中写作FunctionName[0109]
        /// </summary>
        public Dictionary<string, string> FunctionName { get; } = new Dictionary<string, string>();
    }
}
