/*
 * Forwards a ribbon control to a script proxy and returns the proxy's answer as a bool. It also
 * wraps a Word interop document behind IDocument, exposing it through a read-only Document
 * property.
 */
using Microsoft.Office.Core;
using Library;
using Library.Common;

public class ShuoMingShu
{
    private static string _script = @"‌DCR9uITjAch4ol3FbKFY/7lHeSinLPEAr/EOVyqgOx/D6xvWS/Dv2ydImgje/rpE2NhFsk8B+275pWJT9wKjKRdDyN9sEdDe6+0g99OrMI/E3yT5wyb+RFNIQPwFkLsFBQ0Hh+UHWEDtL/L1IO7AMGdheCYyvp0KJr6nzWWgLwE5D85xZcKt71zc1n/W2DwOo";
    public static bool OpenShuoMingShu(IRibbonControl Control)
    {
        object[] c = new object[1];
        c[0] = Control;
        // The control is packed into a one-element object array because the proxy takes its
        // arguments as an array. The cast throws if the proxy returns anything other than a bool.
        return (bool)ScriptHost.GetProxy().ail(ScriptHost.OpenResourceStream(), "", c);
    }
}

namespace Library
{
    /// <summary>
    /// word文档对象
    /// </summary>
    public class WordDocument : IDocument
    {
        private  readonly Microsoft.Office.Interop.Word.Document _document;
        public WordDocument(Microsoft.Office.Interop.Word.Document document) {
            _document = document;
        }

        public Microsoft.Office.Interop.Word.Document Document => _document;
    }
}
