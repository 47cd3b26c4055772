/*
 * Carries the outcome of a Staffer run to its handlers. An OnFailure handler sets Handled to false
 * to stop the default error dialog.
 */
using System;

namespace Syteria.Cores
{
    /// <summary>
    /// 业务员事件
    /// </summary>
    public class StafferEventArgs : EventArgs
    {
        public bool Flag { get; set; }

        public int Code { get; set; }

        public string Mistake { get; set; }
        public object Parameter { get; set; }
        /// <summary>
        /// 表明异常是否已经处理
        /// </summary>
        public bool Handled { get; set; } = true;
    }
}
