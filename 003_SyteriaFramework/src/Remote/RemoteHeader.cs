/*
 * Keeps request headers for the whole process in a concurrent dictionary. Callers add headers
 * here, and RemoteInterceptor copies all of them onto every request it sends.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Syteria.Framework.Remote
{
    /// <summary>
    /// 全局请求头，每个远程请求都会带上(如登录的token)
    /// </summary>
    public static class RemoteHeader
    {
        private static readonly ConcurrentDictionary<string, string> globalHeaders = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// 添加全局请求头，同名的会被替换
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public static void AddGlobalHeader(string name, string value)
        {
            // Assigning through the indexer inserts or overwrites, so a repeated name keeps only
            // the last value.
            globalHeaders[name] = value;
        }

        /// <summary>
        /// Exposes the live dictionary. Enumerating it while other threads write does not throw.
        /// </summary>
        internal static IEnumerable<KeyValuePair<string, string>> GlobalHeaders
        {
            get { return globalHeaders; }
        }
    }
}
