using System.Drawing;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Library.Common;
using Library.WPF;

namespace Library
{
	public partial class ExcelAction : CommonAction
	{
		/// <summary>
		/// Ribbon handler: reads a row count, then fills that many rows downward from the active
		/// cell, choosing the format by the pressed control's Id; an unmatched Id writes nothing
		/// but still shows the success notice.
		/// </summary>
		public static void Button_lottery(IRibbonControl Control)
		{
			string text = Input.ShowInput(StringLookup.cdw(-2064123880), StringLookup.cdw(-2064123689), string.Empty);
			Range activeCell = Globals.XlsApp.ActiveCell;
			int num = activeCell.Row;
			int num2 = activeCell.Column;
			string id = Control.Id;
			if (id == StringLookup.cdw(-2064128269))
			{
				// The count is parsed again on every pass, so non-numeric input throws here and
				// zero or negative input writes no rows.
				for (int k = 0; k < int.Parse(text); k++)
				{
					foreach (int item2 in MyRandom.SJ_Number(1, 33, 6))
					{
						dynamic val5 = Globals.XlsApp.ActiveSheet.Cells[num, num2];
						val5.Value = item2;
						val5.Interior.Color = ColorTranslator.ToOle(Color.FromArgb(255, 127, 90));
						num2++;
					}
					foreach (int item3 in MyRandom.SJ_Number(1, 16, 1))
					{
						dynamic val6 = Globals.XlsApp.ActiveSheet.Cells[num, num2];
						val6.Value = item3;
						val6.Interior.Color = ColorTranslator.ToOle(Color.FromArgb(45, 192, 247));
						num2++;
					}
					num++;
					// Each new row starts back at the active cell's column.
					num2 = activeCell.Column;
				}
			}
			else if (id == StringLookup.cdw(-2064128305))
			{
				for (int i = 0; i < int.Parse(text); i++)
				{
					foreach (int item in MyRandom.SJ_Number(1, 35, 5))
					{
						dynamic val3 = Globals.XlsApp.ActiveSheet.Cells[num, num2];
						val3.Value = item;
						val3.Interior.Color = ColorTranslator.ToOle(Color.FromArgb(85, 150, 228));
						num2++;
					}
					foreach (int item4 in MyRandom.SJ_Number(1, 12, 2))
					{
						dynamic val7 = Globals.XlsApp.ActiveSheet.Cells[num, num2];
						val7.Value = item4;
						val7.Interior.Color = ColorTranslator.ToOle(Color.FromArgb(242, 196, 0));
						num2++;
					}
					num++;
					num2 = activeCell.Column;
				}
			}
			else if (id == StringLookup.cdw(-2064128326))
			{
				for (int j = 0; j < int.Parse(text); j++)
				{
					for (int l = 0; l <= 2; l++)
					{
						int num4 = MyRandom.SJ_Number(0, 9, 1)[0];
						dynamic val = Globals.XlsApp.ActiveSheet.Cells[num, num2];
						val.Value = num4;
						num2++;
					}
					num++;
					num2 = activeCell.Column;
				}
			}
			CToast.Success(StringLookup.cdw(-2064123706));
		}
	}
}
