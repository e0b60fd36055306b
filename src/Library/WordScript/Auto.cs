/*
 * Continues figure numbering in the active Word document.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Word;

namespace Library.WordScript
{
    /// <summary>
    /// 插入内容后的自动处理
    /// </summary>
    internal static class Auto
    {
        /// <summary>
        /// 文档已用“图1”“图 2”这样的题注给图片编号时，在刚插入的图片下接着编号
        /// </summary>
        internal static void TryAddTitleNumber(Application app)
        {
            Regex caption = new Regex(@"^图\s*(\d+)");
            // Takes the largest number among paragraphs that start with 图 and digits, so
            // paragraphs "图1" and "图 3" give 3 and "图 4" is then typed as a new paragraph at the
            // selection.
            int last = app.ActiveDocument.Paragraphs.Cast<Paragraph>()
                .Select(p => caption.Match(p.Range.Text)).Where(m => m.Success).Select(m => int.Parse(m.Groups[1].Value)).DefaultIfEmpty(0).Max();
            // With no such caption, nothing is typed.
            if (last == 0) return;
            app.Selection.TypeParagraph();
            app.Selection.TypeText("图 " + (last + 1));
        }
    }
}
