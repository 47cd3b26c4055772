/*
 * Hands out the local LiteDB file to one holder at a time. GetLemDatabase waits on a static
 * semaphore and returns a subclass whose Dispose releases it. Every caller must dispose what it
 * gets, or all later calls block.
 */
using LiteDB;
using System.IO;
using System.Threading;

namespace Syteria.Biz.Utils
{
    public class LemDBUtils
    {
        /* 本地数据库文件，放在根目录下（版本目录之外），升级后数据仍在 */
        public const string LEM_DB_FILE_NAME = "lem.db";

        /* 本地数据库路径，为空时取根目录下的 LEM_DB_FILE_NAME */
        internal static string LemDbPath;

        /* 同一时刻只有一个线程使用本地数据库，直到其释放 */
        private static readonly SemaphoreSlim lemDbLock = new SemaphoreSlim(1, 1);

        /*
         * 打开本地数据库，调用方用 using 释放
         */
        public static LiteDatabase GetLemDatabase()
        {
            // Waits with no timeout, and the semaphore is not reentrant. Opening a second database
            // on the same thread before disposing the first blocks forever.
            lemDbLock.Wait();
            try
            {
                return new LemDatabase(LemDbPath ?? Path.Combine(AppUtils.GetRoot(), LEM_DB_FILE_NAME));
            }
            catch
            {
                // If opening fails, no object exists to release the slot, so it is freed here
                // before rethrowing.
                lemDbLock.Release();
                throw;
            }
        }

        private class LemDatabase : LiteDatabase
        {
            private int disposed;

            public LemDatabase(string fileName) : base(new ConnectionString { Filename = fileName })
            {
            }

            protected override void Dispose(bool disposing)
            {
                try
                {
                    base.Dispose(disposing);
                }
                finally
                {
                    // The release runs in finally and at most once per object, so a failing or
                    // repeated Dispose cannot strand the lock or exceed its count of one.
                    if (Interlocked.Exchange(ref disposed, 1) == 0)
                    {
                        lemDbLock.Release();
                    }
                }
            }
        }
    }
}
