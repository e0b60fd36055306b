/*
 * Ribbon handler that asks the user for a target range and, for each non-empty cell of the current
 * selection, picks a label from its text and writes that label out. A multi-cell target pairs
 * selection cells with target cells by position. A single-cell target starts at that cell and
 * moves one row down for each selection cell.
 */
using System;
using Library.Common;
using Library.Excel;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Microsoft.VisualBasic;

namespace Library
{
    public partial class ExcelAction : CommonAction
    {
        public static void Button_cardid_3(IRibbonControl Control)
        {
            Range currentRange = Globals.XlsApp.Selection;
            if (currentRange == null)
                return;
            Range userInput;
            userInput = Globals.XlsApp.InputBox(StringLookup.cdw(-2064179732), StringLookup.cdw(-2064179821), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 8) as Range;
            if (userInput == null)
                return;
            int targetMode = 0;
            // A multi-cell target must have at least as many cells as the selection, because it is
            // indexed by the running position.
            if (userInput.Cells.Count > 1)
            {
                if (userInput.Cells.Count < currentRange.Cells.Count)
                {
                    CToast.Alert(StringLookup.cdw(-2064179613), StringLookup.cdw(-2064156173));
                    return;
                }

                targetMode = 1;
            }

            // Position counts every selection cell, empty ones included, so each result stays
            // lined up with its source cell.
            int position = 1;
            foreach (Range cell in currentRange)
            {
                if (cell.Value != null)
                {
                    string card = (string)Interaction.CallByName(cell.Value.ToString(), StringLookup.cdw(-2064126991), CallType.Method);
                    string label = StringLookup.cdw(-2064172469);
                    // Shorter text keeps the default label. For longer text, index 16 is the 17th
                    // character: for example, 4 gives 4 % 2 = 0, which takes the first label.
                    if (card.Length > 17)
                    {
                        label = Convert.ToInt32(card.Substring(16, 1)) % 2 != 1 ? StringLookup.cdw(-2064127015) : StringLookup.cdw(-2064127022);
                    }

                    if (targetMode == 1)
                    {
                        Interaction.CallByName(userInput.Cells[position], StringLookup.cdw(-2064127004), CallType.Method);
                    }
                    else
                    {
                        // Resolves the target's first cell from its A1 address so the row can be
                        // offset by position; for target C5 and position 3, this gives C7.
                        Range range = Globals.XlsApp.ActiveSheet.Range[
                            userInput.Address[Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing,
                                Type.Missing].Replace(StringLookup.cdw(-2064172445), string.Empty)];
                        Interaction.CallByName(Globals.XlsApp.ActiveSheet.Range[
                            ExcelFunction.Num2Char(range.Column) + (range.Row + position - 1)], StringLookup.cdw(-2064127004), CallType.Method);
                    }

                    // The label goes to the application's selection as it stands after the named
                    // call on the target cell.
                    Globals.XlsApp.Selection.Value = label;
                }

                position++;
            }
        }
    }
}
