/*
 * 登录、注册、找回密码表单的公共部分：字段的错误提示（<字段>Mistake）、总的错误提示 Mistake、
 * 是否正在提交、验证码的倒计时文字。
 */
using Syteria.Skin.Presentation;
using System.Collections.Generic;
using System.Linq;

namespace Syteria.ViewModel
{
    public abstract class LoginFormVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Maps a field name to its error text; the empty key holds the form-wide message exposed
        /// as Mistake. Entries are only ever set to null, never removed, so keys accumulate.
        /// </summary>
        private readonly Dictionary<string, string> mistakes = new Dictionary<string, string>();
        private bool isLogining;
        private string timeNumber;

        public string Mistake
        {
            // The empty key makes SetMistake notify "" + "Mistake", which is this property's own
            // name.
            get { return GetMistake(""); }
            set { SetMistake("", value); }
        }

        public bool IsLogining
        {
            get { return isLogining; }
            set
            {
                if (isLogining != value)
                {
                    isLogining = value;
                    OnPropertyChanged("IsLogining");
                }
            }
        }

        public string TimeNumber
        {
            get { return timeNumber; }
            set
            {
                if (timeNumber != value)
                {
                    timeNumber = value;
                    OnPropertyChanged("TimeNumber");
                }
            }
        }

        /// <summary>
        /// 没有任何错误提示
        /// </summary>
        public bool IsValid
        {
            // An empty dictionary is valid, and null or empty values count as no error. IsValid
            // raises no notification of its own when mistakes change.
            get { return mistakes.Values.All(string.IsNullOrEmpty); }
        }

        /// <summary>
        /// 清除错误提示，key为空时清除全部
        /// </summary>
        /// <param name="key">字段名，如 Username</param>
        public void ClearMistake(string key)
        {
            // Keys are copied first because SetMistake writes into the dictionary during the loop.
            // A null or empty key clears every entry, the general Mistake included. Keys that were
            // never set get no notification.
            foreach (var name in mistakes.Keys.ToList())
            {
                if (string.IsNullOrEmpty(key) || name == key)
                {
                    SetMistake(name, null);
                }
            }
        }

        protected string GetMistake(string key)
        {
            string mistake;
            // A missing key leaves mistake as null, so a field with no recorded error reads as
            // having none.
            mistakes.TryGetValue(key, out mistake);
            return mistake;
        }

        protected void SetMistake(string key, string mistake)
        {
            mistakes[key] = mistake;
            OnPropertyChanged(key + "Mistake");
        }
    }
}
