/*
 * 表单的必填校验(IDataErrorInfo)：表单上 ValidatesOnDataErrors 的绑定由此得到“xx不能为空”。
 */
using Syteria.Skin.Presentation;
using System.ComponentModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 有必填项的表单：properties 与 names 一一对应，为属性名和显示的名称
    /// </summary>
    public abstract class RequiredFieldsVM : NotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// properties[i] and names[i] form a pair: the property name to check and the display name
        /// used in its message.
        /// </summary>
        private readonly string[] properties, names;

        protected RequiredFieldsVM(string[] properties, string[] names)
        {
            this.properties = properties;
            this.names = names;
        }

        /// <summary>
        /// Error is always null. This form reports only per-property messages, never an
        /// object-level one.
        /// </summary>
        public string Error { get { return null; } }

        public string this[string columnName]
        {
            get
            {
                // A name not in properties gives -1 and no message. Otherwise the value is read by
                // reflection, and null, "" or whitespace text counts as empty. For example, an
                // empty GroupName yields names[i] + "不能为空".
                int i = System.Array.IndexOf(properties, columnName);
                return i >= 0 && string.IsNullOrWhiteSpace(System.Convert.ToString(GetType().GetProperty(columnName).GetValue(this))) ? names[i] + "不能为空" : null;
            }
        }
    }
}
