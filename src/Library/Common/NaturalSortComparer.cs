/*
 * Adapts StringLogicalComparer to IComparer<string>, so sorting orders embedded numbers by numeric
 * value.
 */
using System.Collections.Generic;

namespace Library.Common
{
    public class NaturalSortComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            return StringLogicalComparer.Compare(x, y);
        }
    }
}
