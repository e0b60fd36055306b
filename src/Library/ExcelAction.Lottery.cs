/*
 * Asks the user for a count, then writes that many rows of random numbers into the active sheet
 * starting at the active cell, with the layout chosen by the ribbon control's Id. One branch
 * writes six numbers from 1 to 33 and then one from 1 to 16, another five from 1 to 35 and then
 * two from 1 to 12, each group in its own fill colour, and the third writes three digits from 0 to
 * 9 with no fill. Each draw fills one row, and the toast at the end appears whichever branch ran,
 * even when the Id matches none.
 */
using System.Drawing;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Library.Common;
using Library.WPF;

namespace Library
{
	public partial class ExcelAction : CommonAction
	{
		public static void Button_lottery(IRibbonControl Control)
		{
			// If the dialog is cancelled, this is null and int.Parse throws before anything is
			// written; text that is not an integer throws in the same way.
			string countText = Input.ShowInput(StringLookup.cdw(-2064123880), StringLookup.cdw(-2064123689), string.Empty);
			Range activeCell = Globals.XlsApp.ActiveCell;
			int row = activeCell.Row;
			int column = activeCell.Column;
			string id = Control.Id;
			if (id == StringLookup.cdw(-2064128269))
			{
				for (int k = 0; k < int.Parse(countText); k++)
				{
					foreach (int number in MyRandom.SJ_Number(1, 33, 6))
					{
						dynamic cell = Globals.XlsApp.ActiveSheet.Cells[row, column];
						cell.Value = number;
						cell.Interior.Color = ColorTranslator.ToOle(Color.FromArgb(255, 127, 90));
						column++;
					}
					foreach (int number in MyRandom.SJ_Number(1, 16, 1))
					{
						dynamic cell = Globals.XlsApp.ActiveSheet.Cells[row, column];
						cell.Value = number;
						cell.Interior.Color = ColorTranslator.ToOle(Color.FromArgb(45, 192, 247));
						column++;
					}
					row++;
					// Returns to the starting column, so with the active cell at C5 and a count of
					// 2 this branch fills C5:I5 and C6:I6.
					column = activeCell.Column;
				}
			}
			else if (id == StringLookup.cdw(-2064128305))
			{
				for (int i = 0; i < int.Parse(countText); i++)
				{
					foreach (int number in MyRandom.SJ_Number(1, 35, 5))
					{
						dynamic cell = Globals.XlsApp.ActiveSheet.Cells[row, column];
						cell.Value = number;
						cell.Interior.Color = ColorTranslator.ToOle(Color.FromArgb(85, 150, 228));
						column++;
					}
					foreach (int number in MyRandom.SJ_Number(1, 12, 2))
					{
						dynamic cell = Globals.XlsApp.ActiveSheet.Cells[row, column];
						cell.Value = number;
						cell.Interior.Color = ColorTranslator.ToOle(Color.FromArgb(242, 196, 0));
						column++;
					}
					row++;
					column = activeCell.Column;
				}
			}
			else if (id == StringLookup.cdw(-2064128326))
			{
				for (int j = 0; j < int.Parse(countText); j++)
				{
					for (int l = 0; l <= 2; l++)
					{
						// Each digit comes from its own draw, so a row may repeat a digit.
						int digit = MyRandom.SJ_Number(0, 9, 1)[0];
						dynamic cell = Globals.XlsApp.ActiveSheet.Cells[row, column];
						cell.Value = digit;
						column++;
					}
					row++;
					column = activeCell.Column;
				}
			}
			CToast.Success(StringLookup.cdw(-2064123706));
		}
	}
}
