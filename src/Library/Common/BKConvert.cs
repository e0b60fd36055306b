/*
 * Builds a new dictionary with keys and values swapped. Duplicate values would become duplicate
 * keys, so ToDictionary throws ArgumentException.
 */
using System.Collections.Generic;
using System.Linq;

namespace Library.Common
{
    /// <summary>
    /// 类型转换
    /// </summary>
    public static class BKConvert
    {
        /// <summary>键值互换：值成为键，键成为值</summary>
        public static Dictionary<V, K> DictionaryK2V<K, V>(Dictionary<K, V> Dictionary)
        {
            return Dictionary.ToDictionary(pair => pair.Value, pair => pair.Key);
        }
    }
}
