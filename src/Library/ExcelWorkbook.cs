using Microsoft.Office.Interop.Excel;

namespace Library;

/// <summary>
/// Excel工作簿
/// </summary>
public class ExcelWorkbook(Workbook workbook) : IDocument
{
    /// <summary>
    /// Excel工作簿
    /// </summary>
    public Workbook Workbook { get; } = workbook;
}
