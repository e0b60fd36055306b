/*
 * Keeps one named MemoryCache per cache name in a concurrent dictionary, creating each cache on
 * first use. Add, Get and Remove each look up their cache by name before acting on the key.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Runtime.Caching;

namespace Library.Common
{
    public class MemoryCacheUtilTools
    {
        /// <summary>
        /// Nothing here removes or disposes these caches, so each name keeps its cache for the life
        /// of the process.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ObjectCache> Instances = new ConcurrentDictionary<string, ObjectCache>();

        private static ObjectCache CreateInstance(string cacheName)
        {
            // GetOrAdd may run the factory more than once when threads race on a new name; only
            // one result is stored and returned to every caller.
            return Instances.GetOrAdd(cacheName, name =>
            {
                var config = new NameValueCollection();
                // Five seconds between checks of the cache's memory limits.
                config.Add("pollingInterval", "00:00:05"); // 轮询间隔（用于监视的时间）
                // Zero leaves the physical-memory limit to MemoryCache's own default.
                config.Add("physicalMemoryLimitPercentage", "0");
                var cache = new MemoryCache(name, config);
                return cache;
            });
        }

        /// <summary>
        /// 添加指定的键值对添加到内存
        /// </summary>
        /// <param name="cacheName">缓存名称</param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="absoluteExpiration"></param>
        public static void Add(string cacheName, string key, object value,
            DateTimeOffset? absoluteExpiration = null)
        {
            var instance = CreateInstance(cacheName);
            // ObjectCache.Add keeps an existing entry and reports false, which is ignored here, so
            // adding a duplicate key leaves the old value in place. A null expiry becomes
            // MaxValue, meaning the entry never expires by time.
            instance.Add(key, value, absoluteExpiration ?? DateTimeOffset.MaxValue);
        }

        /// <summary>
        /// 从内存中根据key来获取value
        /// </summary>
        /// <param name="cacheName">缓存名称</param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static object Get(string cacheName, string key)
        {
            var instance = CreateInstance(cacheName);
            // A missing or expired key yields null.
            var value = instance[key];
            return value;
        }

        /// <summary>
        /// 根据key来清除缓存中的值
        /// </summary>
        /// <param name="cacheName">缓存名称</param>
        /// <param name="key"></param>
        public static void Remove(string cacheName, string key)
        {
            var instance = CreateInstance(cacheName);
            // Removing a key that is not present does nothing.
            instance.Remove(key);
        }
    }
}
