/*
 * Builds a fixed list of 76 strings through StringLookup.cdw. The static constructor arranges them
 * into a two-row table and a 27-slot sequence. BKDecry, BKOfficeAuthSign, GetMd5Hash and the
 * private Decry all pass their arguments as an object array to ScriptHost.GetProxy().ail, together
 * with a newly opened resource stream, and cast what it returns. BKMd5 only creates and disposes
 * an MD5 instance around a call to GetMd5Hash.
 */
using System.Security.Cryptography;

namespace Library.Common
{
    /// <summary>
    /// All members are static, and the tables are filled once per application domain by the static
    /// constructor before any member is first used.
    /// </summary>
    public class Encry
    {
        /// <summary>
        /// The order of these 76 entries, indexes 0 through 0x4b, is significant: the static
        /// constructor addresses them by position, so inserting or removing one shifts every table
        /// slot that refers to a later index.
        /// </summary>
        private static readonly string[] ary = new string[]
        {
            StringLookup.cdw(-2064172973),
            StringLookup.cdw(-2064172981),
            StringLookup.cdw(-2064172989),
            StringLookup.cdw(-2064172997),
            StringLookup.cdw(-2064173005),
            StringLookup.cdw(-2064173013),
            StringLookup.cdw(-2064158423),
            StringLookup.cdw(-2064173021),
            StringLookup.cdw(-2064173029),
            StringLookup.cdw(-2064173037),
            StringLookup.cdw(-2064173045),
            StringLookup.cdw(-2064173053),
            StringLookup.cdw(-2064172805),
            StringLookup.cdw(-2064172813),
            StringLookup.cdw(-2064172821),
            StringLookup.cdw(-2064172829),
            StringLookup.cdw(-2064172837),
            StringLookup.cdw(-2064172845),
            StringLookup.cdw(-2064172853),
            StringLookup.cdw(-2064172861),
            StringLookup.cdw(-2064172869),
            StringLookup.cdw(-2064172877),
            StringLookup.cdw(-2064172885),
            StringLookup.cdw(-2064172893),
            StringLookup.cdw(-2064172901),
            StringLookup.cdw(-2064172909),
            StringLookup.cdw(-2064172917),
            StringLookup.cdw(-2064172925),
            StringLookup.cdw(-2064172677),
            StringLookup.cdw(-2064172685),
            StringLookup.cdw(-2064172693),
            StringLookup.cdw(-2064172701),
            StringLookup.cdw(-2064172709),
            StringLookup.cdw(-2064172717),
            StringLookup.cdw(-2064172725),
            StringLookup.cdw(-2064172733),
            StringLookup.cdw(-2064172741),
            StringLookup.cdw(-2064172749),
            StringLookup.cdw(-2064172757),
            StringLookup.cdw(-2064172765),
            StringLookup.cdw(-2064172773),
            StringLookup.cdw(-2064172781),
            StringLookup.cdw(-2064172789),
            StringLookup.cdw(-2064172797),
            StringLookup.cdw(-2064172549),
            StringLookup.cdw(-2064172557),
            StringLookup.cdw(-2064172565),
            StringLookup.cdw(-2064172573),
            StringLookup.cdw(-2064172581),
            StringLookup.cdw(-2064172589),
            StringLookup.cdw(-2064172597),
            StringLookup.cdw(-2064172605),
            StringLookup.cdw(-2064161051),
            StringLookup.cdw(-2064161059),
            StringLookup.cdw(-2064172613),
            StringLookup.cdw(-2064156051),
            StringLookup.cdw(-2064172621),
            StringLookup.cdw(-2064172629),
            StringLookup.cdw(-2064172637),
            StringLookup.cdw(-2064172645),
            StringLookup.cdw(-2064172653),
            StringLookup.cdw(-2064172661),
            StringLookup.cdw(-2064173745),
            StringLookup.cdw(-2064160029),
            StringLookup.cdw(-2064172669),
            StringLookup.cdw(-2064172421),
            StringLookup.cdw(-2064172429),
            StringLookup.cdw(-2064172437),
            StringLookup.cdw(-2064172445),
            StringLookup.cdw(-2064172453),
            StringLookup.cdw(-2064172461),
            StringLookup.cdw(-2064158474),
            StringLookup.cdw(-2064158482),
            StringLookup.cdw(-2064172469),
            StringLookup.cdw(-2064172477),
            StringLookup.cdw(-2064172485)
        };
        /// <summary>
        /// Two rows of 76 columns. The constructor places every ary entry exactly once in each row,
        /// but in a different column order per row.
        /// </summary>
        private static string[,] dictionary;
        /// <summary>
        /// A 27-slot sequence drawn from ary in which several entries repeat, so it is not a
        /// permutation the way each dictionary row is.
        /// </summary>
        private static string[] strArray;

        /// <summary>
        /// Static field initializers run before this body, so ary is already populated when the
        /// assignments below index into it.
        /// </summary>
        static Encry()
        {
            // The second dimension, 76, equals ary's length; each row needs one column per entry,
            // and any column index above 75 would throw IndexOutOfRangeException.
            dictionary = new string[2, 76];
            // Row 1 walks ary from index 0 to 0x4b in order, dropping each entry into a scattered
            // column; for example, ary[0] lands in column 4 and ary[1] in column 0.
            dictionary[1, 4] = ary[0];
            dictionary[1, 0] = ary[1];
            dictionary[1, 1] = ary[2];
            dictionary[1, 2] = ary[3];
            dictionary[1, 5] = ary[4];
            dictionary[1, 0x20] = ary[5];
            dictionary[1, 0x2d] = ary[6];
            dictionary[1, 0x33] = ary[7];
            dictionary[1, 12] = ary[8];
            dictionary[1, 0x2b] = ary[9];
            dictionary[1, 14] = ary[10];
            dictionary[1, 0x48] = ary[11];
            dictionary[1, 3] = ary[12];
            dictionary[1, 0x19] = ary[13];
            dictionary[1, 0x39] = ary[14];
            dictionary[1, 13] = ary[15];
            dictionary[1, 0x2a] = ary[0x10];
            dictionary[1, 0x30] = ary[0x11];
            dictionary[1, 0x31] = ary[0x12];
            dictionary[1, 8] = ary[0x13];
            dictionary[1, 9] = ary[20];
            dictionary[1, 0x11] = ary[0x15];
            dictionary[1, 20] = ary[0x16];
            dictionary[1, 0x26] = ary[0x17];
            dictionary[1, 40] = ary[0x18];
            dictionary[1, 0x29] = ary[0x19];
            dictionary[1, 0x3f] = ary[0x1a];
            dictionary[1, 0x40] = ary[0x1b];
            dictionary[1, 0x43] = ary[0x1c];
            dictionary[1, 0x12] = ary[0x1d];
            dictionary[1, 70] = ary[30];
            dictionary[1, 0x2c] = ary[0x1f];
            dictionary[1, 10] = ary[0x20];
            dictionary[1, 0x24] = ary[0x21];
            dictionary[1, 0x25] = ary[0x22];
            dictionary[1, 0x27] = ary[0x23];
            dictionary[1, 0x3e] = ary[0x24];
            dictionary[1, 0x41] = ary[0x25];
            dictionary[1, 0x42] = ary[0x26];
            dictionary[1, 0x44] = ary[0x27];
            dictionary[1, 0x45] = ary[40];
            dictionary[1, 0x17] = ary[0x29];
            dictionary[1, 0x22] = ary[0x2a];
            dictionary[1, 0x2e] = ary[0x2b];
            dictionary[1, 0x3b] = ary[0x2c];
            dictionary[1, 0x3d] = ary[0x2d];
            dictionary[1, 0x13] = ary[0x2e];
            dictionary[1, 0x18] = ary[0x2f];
            dictionary[1, 0x2f] = ary[0x30];
            dictionary[1, 0x47] = ary[0x31];
            dictionary[1, 15] = ary[50];
            dictionary[1, 50] = ary[0x33];
            dictionary[1, 0x1b] = ary[0x34];
            dictionary[1, 0x36] = ary[0x35];
            dictionary[1, 0x49] = ary[0x36];
            dictionary[1, 0x10] = ary[0x37];
            dictionary[1, 0x35] = ary[0x38];
            dictionary[1, 0x1f] = ary[0x39];
            dictionary[1, 0x1a] = ary[0x3a];
            dictionary[1, 0x1d] = ary[0x3b];
            dictionary[1, 0x38] = ary[0x3c];
            dictionary[1, 30] = ary[0x3d];
            dictionary[1, 0x34] = ary[0x3e];
            dictionary[1, 0x15] = ary[0x3f];
            dictionary[1, 0x3a] = ary[0x40];
            dictionary[1, 0x21] = ary[0x41];
            dictionary[1, 0x16] = ary[0x42];
            dictionary[1, 7] = ary[0x43];
            dictionary[1, 0x23] = ary[0x44];
            dictionary[1, 60] = ary[0x45];
            dictionary[1, 0x37] = ary[70];
            dictionary[1, 0x1c] = ary[0x47];
            dictionary[1, 6] = ary[0x48];
            dictionary[1, 0x4a] = ary[0x49];
            dictionary[1, 11] = ary[0x4a];
            dictionary[1, 0x4b] = ary[0x4b];
            // Row 0 uses a different arrangement of the same 76 entries. For example, ary[0] sits
            // in column 0x4b here but in column 4 of row 1, and ary[0x4b] sits in column 4 here
            // but in column 0x4b of row 1.
            dictionary[0, 0x4b] = ary[0];
            dictionary[0, 11] = ary[1];
            dictionary[0, 2] = ary[2];
            dictionary[0, 3] = ary[3];
            dictionary[0, 0x2b] = ary[4];
            dictionary[0, 0x29] = ary[5];
            dictionary[0, 0x4a] = ary[6];
            dictionary[0, 0x25] = ary[7];
            dictionary[0, 6] = ary[8];
            dictionary[0, 0x1c] = ary[9];
            dictionary[0, 0x37] = ary[10];
            dictionary[0, 0x27] = ary[11];
            dictionary[0, 9] = ary[12];
            dictionary[0, 7] = ary[13];
            dictionary[0, 0x23] = ary[14];
            dictionary[0, 60] = ary[15];
            dictionary[0, 0x26] = ary[0x10];
            dictionary[0, 0x41] = ary[0x11];
            dictionary[0, 0x16] = ary[0x12];
            dictionary[0, 0x12] = ary[0x13];
            dictionary[0, 70] = ary[20];
            dictionary[0, 0x21] = ary[0x15];
            dictionary[0, 0x3a] = ary[0x16];
            dictionary[0, 0x15] = ary[0x17];
            dictionary[0, 14] = ary[0x18];
            dictionary[0, 0x1e] = ary[0x19];
            dictionary[0, 0x34] = ary[0x1a];
            dictionary[0, 0x11] = ary[0x1b];
            dictionary[0, 40] = ary[0x1c];
            dictionary[0, 0x1d] = ary[0x1d];
            dictionary[0, 0x38] = ary[30];
            dictionary[0, 0x1a] = ary[0x1f];
            dictionary[0, 0x1f] = ary[0x20];
            dictionary[0, 0x35] = ary[0x21];
            dictionary[0, 20] = ary[0x22];
            dictionary[0, 0x10] = ary[0x23];
            dictionary[0, 5] = ary[0x24];
            dictionary[0, 0x20] = ary[0x25];
            dictionary[0, 0x2d] = ary[0x26];
            dictionary[0, 0x33] = ary[0x27];
            dictionary[0, 0x49] = ary[40];
            dictionary[0, 0x1b] = ary[0x29];
            dictionary[0, 0x36] = ary[0x2a];
            dictionary[0, 15] = ary[0x2b];
            dictionary[0, 50] = ary[0x2c];
            dictionary[0, 0x42] = ary[0x2d];
            dictionary[0, 0x17] = ary[0x2e];
            dictionary[0, 0x13] = ary[0x2f];
            dictionary[0, 0x18] = ary[0x30];
            dictionary[0, 0x2f] = ary[0x31];
            dictionary[0, 0x47] = ary[50];
            dictionary[0, 0x45] = ary[0x33];
            dictionary[0, 0x22] = ary[0x34];
            dictionary[0, 0x2e] = ary[0x35];
            dictionary[0, 0x3b] = ary[0x36];
            dictionary[0, 0x3d] = ary[0x37];
            dictionary[0, 1] = ary[0x38];
            dictionary[0, 13] = ary[0x39];
            dictionary[0, 0x2a] = ary[0x3a];
            dictionary[0, 0x30] = ary[0x3b];
            dictionary[0, 10] = ary[0x3c];
            dictionary[0, 0x40] = ary[0x3d];
            dictionary[0, 0x44] = ary[0x3e];
            dictionary[0, 0x2c] = ary[0x3f];
            dictionary[0, 8] = ary[0x40];
            dictionary[0, 0x43] = ary[0x41];
            dictionary[0, 0x19] = ary[0x42];
            dictionary[0, 0x24] = ary[0x43];
            dictionary[0, 0x48] = ary[0x44];
            dictionary[0, 0x39] = ary[0x45];
            dictionary[0, 0x3f] = ary[70];
            dictionary[0, 0x3e] = ary[0x47];
            dictionary[0, 12] = ary[0x48];
            dictionary[0, 0x31] = ary[0x49];
            dictionary[0, 0] = ary[0x4a];
            dictionary[0, 4] = ary[0x4b];
            // Slots 0 through 0x1a are filled in order. Entries repeat: ary[0x3a] fills slots 2,
            // 4, 10 and 0x1a, while ary[0x16] fills slots 6, 7 and 0x16.
            strArray = new string[0x1b];
            strArray[0] = ary[8];
            strArray[1] = ary[0x11];
            strArray[2] = ary[0x3a];
            strArray[3] = ary[0x20];
            strArray[4] = ary[0x3a];
            strArray[5] = ary[0x20];
            strArray[6] = ary[0x16];
            strArray[7] = ary[0x16];
            strArray[8] = ary[0x36];
            strArray[9] = ary[0x36];
            strArray[10] = ary[0x3a];
            strArray[11] = ary[14];
            strArray[12] = ary[0x1a];
            strArray[13] = ary[0x27];
            strArray[14] = ary[0x43];
            strArray[15] = ary[0x1a];
            strArray[0x10] = ary[4];
            strArray[0x11] = ary[0x15];
            strArray[0x12] = ary[0x37];
            strArray[0x13] = ary[14];
            strArray[20] = ary[0x24];
            strArray[0x15] = ary[0x34];
            strArray[0x16] = ary[0x16];
            strArray[0x17] = ary[0x30];
            strArray[0x18] = ary[0x20];
            strArray[0x19] = ary[0x11];
            strArray[0x1a] = ary[0x3a];
        }
        /// <summary>
        /// The returned object is unboxed to int, so a null result throws NullReferenceException
        /// and a boxed value of any other type throws InvalidCastException.
        /// </summary>
        private static int Decry(int a, char b)
        {
            return (int)ScriptHost.GetProxy().ail(ScriptHost.OpenResourceStream(), "", new object[] { a, b });
        }
        /// <summary>
        /// A new resource stream is opened for each call, and the input string is the only element
        /// of the argument array.
        /// </summary>
        public static string BKDecry(string InputString)
        {
            // The cast to string lets a null result through unchanged, and any non-string result
            // throws InvalidCastException.
            return (string)ScriptHost.GetProxy().ail(ScriptHost.OpenResourceStream(), "", new object[] { InputString });
        }
        /// <summary>
        /// Follows the same pattern as BKDecry: a single-element argument array, a fresh resource
        /// stream, and the result cast to string.
        /// </summary>
        public static string BKOfficeAuthSign(string T)
        {
            return (string)ScriptHost.GetProxy().ail(ScriptHost.OpenResourceStream(), "", new object[] { T });
        }
        /// <summary>
        /// The caller never handles an MD5 instance; one is created and disposed for each call.
        /// </summary>
        public static string BKMd5(string str)
        {
            string result;
            using (MD5 md = MD5.Create())
            {
                // The hash call sits inside the using block so the MD5 instance is still
                // undisposed while GetMd5Hash uses it.
                result = GetMd5Hash(md, str);
            }
            return result;
        }
        /// <summary>
        /// The caller owns md5Hash, and this method does not dispose it. Both the instance and the
        /// input are passed through to ail, and the result is cast to string.
        /// </summary>
        public static string GetMd5Hash(MD5 md5Hash, string input)
        {
            return (string)ScriptHost.GetProxy().ail(ScriptHost.OpenResourceStream(), "", new object[] { md5Hash, input });
        }
    }
}
