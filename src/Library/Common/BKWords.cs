/*
 * Wraps one dictionary entry's XML element; Db.RunF builds it by parsing a text column when this
 * type is requested.
 */
using System.Xml.Linq;

namespace Library.Common
{
    /// <summary>
    /// 字典
    /// </summary>
    public static class BKWords
    {
        /// <summary>一个字的字典条目</summary>
        public class Char
        {
            public Char(XElement Entry)
            {
                this.Entry = Entry;
            }

            /// <summary>条目（dcxml）</summary>
            public XElement Entry { get; }
        }
    }
}
