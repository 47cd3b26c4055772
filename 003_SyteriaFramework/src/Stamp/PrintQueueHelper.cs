/*
 * Lists the print queues of the local print server through System.Printing, either as queue
 * objects or as their names.
 */
using System.Collections.Generic;
using System.Linq;
using System.Printing;

namespace Syteria.Framework.Stamp
{
    /// <summary>
    /// 打印队列助手(只能支持win的打印)
    /// </summary>
    public static class PrintQueueHelper
    {
        /// <summary>
        /// 取打印队列
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<PrintQueue> GetPrintQueue()
        {
            // The iterator runs lazily: the server and the queue collection are opened when
            // enumeration starts and disposed when it ends or the enumerator is disposed. Names
            // are projected from this same lazy sequence.
            using (LocalPrintServer printServer = new LocalPrintServer())
            using (var loclPrintQueues = printServer.GetPrintQueues())
            {
                var printQueues = loclPrintQueues.GetEnumerator();
                while (printQueues.MoveNext())
                {
                    yield return printQueues.Current;
                }
            }
        }

        /// <summary>
        /// 取打印队列名字
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<string> GetPrintQueueName()
        {
            return GetPrintQueue().Select(s => s.Name);
        }
    }
}
