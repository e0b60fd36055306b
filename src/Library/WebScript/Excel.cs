/*
 * Exposes Excel automation to script callers through COM: copying and pasting the selection,
 * prompting for a range, filling templates with cell values, typing into cells, moving the active
 * cell, listing sheets, exporting the selection as text and inserting a downloaded image. Most
 * methods act on the shared Globals.XlsApp instance. Their results depend on the active sheet,
 * cell or selection at call time. Failures are mostly logged with Log.Err or ignored, not thrown
 * back to the caller.
 */
using Library.Common;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using static Library.Common.Win32;
namespace Library.WebScript
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class Excel : Base
	{
		public void CopySelect(string type = "")
		{
			Globals.XlsApp.Selection.Copy();
		}

		public void Pasate()
		{
			Globals.XlsApp.Selection.PasteSpecial();
		}

		public string GetRange()
		{
			// Type 8 makes InputBox return a Range; cancelling returns false, which the bool check
			// catches.
			object obj = Globals.XlsApp.InputBox("请选择数据区域", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 8);
			if (obj is bool)
			{
				return string.Empty;
			}
			// Yields text such as "Sheet1!$A$1:$B$2" from the range's sheet name and address.
			return ((dynamic)obj).Worksheet.Name + "!" + ((dynamic)obj).Address;
		}

		public string ReplaceKey(string Str, int Row)
		{
			string result;
			try
			{
				// Each @word is a column name joined with Row into a cell address, so "@B" with
				// Row 3 reads B3 and is replaced by its value, or by nothing if B3 is empty.
				foreach (Match match in new Regex("@\\w+").Matches(Str))
				{
					string str = match.Value.Substring(1) + Row.ToString();
					string replacement = string.Empty;
					if (Globals.XlsApp.ActiveSheet.Range[str].Value != null)
					{
						replacement = Globals.XlsApp.ActiveSheet.Range[str].Value.ToString();
					}
					// Only the whole key is replaced, not the start of a longer one (@A in @AB).
					Str = Regex.Replace(Str, Regex.Escape(match.Value) + @"(?!\w)", m => replacement);
				}
				result = Str;
			}
			catch (Exception ex)
			{
				// On failure, such as a key that is not a valid column, the string is returned
				// with only the keys replaced so far.
				Log.Err(ex, true);
				result = Str;
			}
			return result;
		}

		public string NumToChar(int colNum)
		{
			string result = string.Empty;
			// Bijective base 26, so 28 gives 'B' from (27 % 26), then num becomes 1 and gives 'A',
			// making "AB"; zero or negative input returns an empty string.
			for (int num = colNum; num > 0; num = (num - 1) / 26)
			{
				result = ((char)('A' + (num - 1) % 26)).ToString() + result;
			}
			return result;
		}

		public void TypeText(string Text, string Address = "Select")
		{
			try
			{
				dynamic obj;
				// "Select" writes into the first cell of the selection; any other text is used as
				// an address, and failures are silently ignored.
				if (Address == "Select")
				{
					obj = Globals.XlsApp.Selection.Cells[1];
				}
				else
				{
					obj = Globals.XlsApp.Range[Address, Type.Missing];
				}
				obj.Value = Text;
			}
			catch (Exception)
			{
			}
		}

		public async Task InsertImage(string url, string referrer, string cookie)
		{
			try
			{
				Base.DownloadResult downloadResult = await this.DownLoad(url, referrer, cookie);
				string text = downloadResult.TempFileName;
				if (string.IsNullOrEmpty(text))
				{
					this.alert("下载文件失败");
				}
				else
				{
					string tempFileType = downloadResult.TempFileType;
					try
					{
						// WebP is detected by MIME type or extension and converted to PNG, and
						// text then names the converted file.
						if (tempFileType == "image/webp" || text.EndsWith(".webp"))
						{
							text = BKFile.Webp2Png(text);
						}
						((Worksheet)Globals.XlsApp.ActiveSheet).Shapes.AddPicture(text, MsoTriState.msoFalse, MsoTriState.msoTrue, 100f, 100f, -1f, -1f);
						toast("插入图片成功");
					}
					catch (Exception ex)
					{
						Log.Err(ex, true);
						alert("插入图片失败" + text);
					}
					finally
					{
						Loading.Hide();
					}
					// The temporary file is removed whether the insertion succeeded or failed.
					if (File.Exists(text))
					{
						File.Delete(text);
					}
				}
			}
			catch (Exception ex)
			{
				Log.Err(ex, true);
			}
		}

		public void InsertVideo(string url, string referrer, string cookie)
		{
			alert("Excel不支持视频的插入");
		}

		public void MoveLeft()
		{
			Globals.XlsApp.ActiveCell.Offset[0, -1].Select();
		}

		public void MoveRight()
		{
			Globals.XlsApp.ActiveCell.Offset[0, 1].Select();
		}

		public void MoveUp()
		{
			Globals.XlsApp.ActiveCell.Offset[-1, 0].Select();
		}

		public void MoveDown()
		{
			Globals.XlsApp.ActiveCell.Offset[1, 0].Select();
		}

		public void MoveHome()
		{
			Range activeCell = Globals.XlsApp.ActiveCell;
			// Selects the first column of the active cell's row.
			activeCell.EntireRow.Cells[1, Type.Missing].Select();
		}

		public string GetSheets()
		{
			string text = string.Empty;
			for (int i = 1; i <= Globals.XlsApp.Sheets.Count; i++)
			{
				text += Globals.XlsApp.Sheets[i].Name + ",";
			}
			// Drops the trailing comma after the last sheet name.
			return text.Substring(0, text.Length - 1);
		}

		public string GetData2String()
		{
			string str = string.Empty;
			try
			{
				// A single-cell selection returns an empty string.
				if (Globals.XlsApp.Selection.Cells.Count > 1)
				{
					int columnCount = Globals.XlsApp.Selection.Columns.Count;
					int position = 1;
					foreach (Range item in Globals.XlsApp.Selection.Cells)
					{
						object obj = item.Value;
						if (obj != null)
						{
							// Line breaks inside a value become spaces so that they don't split a
							// row.
							str += obj.ToString().Replace("\n", " ");
						}
						// Cells enumerate row by row; a 2x2 selection builds "a,b\nc,d\n", and the
						// final separator is trimmed below.
						str = ((position % columnCount != 0) ? (str + ",") : (str + "\n"));
						position++;
					}
					str = str.Substring(0, str.Length - 1);
				}
			}
			catch (Exception ex)
			{
				Log.Err(ex, true);
			}
			return str;
		}
	}
}
