/*
 * Measures elapsed time per thread. StartTime stores the current time under the calling thread's
 * managed id in one shared dictionary, and a later EndTime on the same thread returns the
 * difference in seconds. Both lock the dictionary, so threads do not disturb each other's entries.
 */
using System;
using System.Collections.Generic;

using System.Threading;


namespace Library.Common
{
    /// <summary>
    ///  计时器 起止
    /// </summary>
    public sealed class TimeTracker
    {
        private TimeTracker() { }

        private static Dictionary<int, DateTime> times = new Dictionary<int, DateTime>();

        /// <summary>
        /// 开始记时 线程安全 
        /// </summary>
        /// <returns>开始时间</returns>
        public static DateTime StartTime()
        {
            DateTime dt = DateTime.Now;
            int tid = Thread.CurrentThread.ManagedThreadId;
            lock (times)
            {
                // A second call on the same thread overwrites the earlier start.
                times[tid] = dt;
            }
            return dt;
        }

        /// <summary>
        /// 返回检查点耗时 单位（秒）线程安全
        /// </summary>
        /// <param name="Clear">读取完 置0</param>
        /// <returns>耗时秒数</returns>
        public static double EndTime(bool Clear = true)
        {
            int tid = System.Threading.Thread.CurrentThread.ManagedThreadId;
            lock (times)
            {
                // If this thread has no recorded start, the method returns 0.
                if (times.ContainsKey(tid))
                {
                    TimeSpan timeSpan = DateTime.Now - times[tid];
                    // The value is in seconds rounded to two places, e.g. 1.234 s gives 1.23; with
                    // Clear false the start is kept for later checkpoints.
                    double milliseconds = Math.Round(timeSpan.TotalSeconds, 2);
                    if (Clear)
                        times.Remove(tid);
                    return milliseconds;
                }
            }
            return 0;
        }
    }
}
