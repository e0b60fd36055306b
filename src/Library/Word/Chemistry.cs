/*
 * Edits the characters of the Word selection by rule patterns kept in WordFunction, each tested
 * with Operators.LikeString in binary comparison. Specification and Superscript walk the
 * selection's Characters from the second character to a count read before the loop, testing each
 * character and often the one before it, and rewrite its text, case or superscript and subscript
 * flags. ReSymbol instead runs one regular expression over the selection text and lowercases one
 * character of the first match. 方程式 hands a color to ScriptHost.
 */
using Library.Common;
using Microsoft.Office.Interop.Word;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Text.RegularExpressions;

namespace Library.Word
{
    internal class Chemistry
    {
        /// <summary>
        /// Wraps color in a one-element argument array and passes it to Invoke on ScriptHost's
        /// proxy together with the stream from OpenResourceStream.
        /// </summary>
        public static void 方程式(int color)
        {
            object[] objacs = new object[1] { color };
            ScriptHost.GetProxy().Invoke(ScriptHost.OpenResourceStream(), "", objacs);
        }

        /// <summary>
        /// 化学式
        /// </summary>
        public static void Specification()
        {
            Document activeDocument = Globals.WordApp.ActiveDocument;
            object objIndex;
            object objParams;
            Characters characters;
            int length;
            int i;
            // HomeKey takes its unit and extend arguments as ref object, as the interop requires,
            // so the values 5 and 1 are boxed into locals first; the font and the loop then work
            // on whatever selection results.
            objIndex = 5;
            objParams = 1;
            Globals.WordApp.Selection.HomeKey(ref objIndex, ref objParams);
            // Calibri is applied to the whole selection first; the loop below changes text, case
            // and raise flags but not the font name.
            Globals.WordApp.Selection.Font.Name = "Calibri";
            characters = Globals.WordApp.Selection.Characters;
            // Count is read once, so the loop bound does not follow any change in character count
            // made by the replacements.
            length = characters.Count;
            // Starts at 2 because many rules compare with characters[i - 1]; the first character
            // is never tested or changed.
            i = 2;
            while (i <= length)
            {
                // A character matching any of these three patterns becomes full-width via StrConv
                // Wide; the later tests in the same iteration see the widened character, since
                // each if reads characters[i].Text afresh.
                if (Operators.LikeString(characters[i].Text, WordFunction.regularAsciiChar, CompareMethod.Binary)
                    || Operators.LikeString(characters[i].Text, WordFunction.otherAsciiChar, CompareMethod.Binary)
                    || Operators.LikeString(characters[i].Text, WordFunction.regularBottom, CompareMethod.Binary))
                {
                    characters[i].Text = Strings.StrConv(characters[i].Text, VbStrConv.Wide);
                }
                // A character matching surfaceChar is replaced with the text in changeHeight, and
                // its superscript and subscript are cleared (0 is Word's false).
                if (Operators.LikeString(characters[i].Text, WordFunction.surfaceChar, CompareMethod.Binary))
                {
                    characters[i].Text = WordFunction.changeHeight;
                    characters[i].Font.Superscript = 0;
                    characters[i].Font.Subscript = 0;
                }
                if (Operators.LikeString(characters[i].Text, WordFunction.positiveLmageNumber, CompareMethod.Binary))
                {
                    characters[i].Text = WordFunction.changeLower;
                    characters[i].Font.Superscript = 0;
                    characters[i].Font.Subscript = 0;
                }
                // From here the rules only change case: some look at the character alone, the
                // others only fire when the previous character matches a paired pattern.
                if (Operators.LikeString(characters[i].Text, WordFunction.baseChar, CompareMethod.Binary))
                {
                    characters[i].Text = characters[i].Text.ToUpper();
                }
                if (Operators.LikeString(characters[i].Text, WordFunction.numberChar1, CompareMethod.Binary) && Operators.LikeString(characters[i - 1].Text, WordFunction.beforeNumber, CompareMethod.Binary))
                {
                    characters[i].Text = characters[i].Text.ToLower();
                }
                if (Operators.LikeString(characters[i].Text, WordFunction.numberChar2, CompareMethod.Binary))
                {
                    characters[i].Text = characters[i].Text.ToLower();
                }
                if (Operators.LikeString(characters[i].Text, WordFunction.afterChar, CompareMethod.Binary) && Operators.LikeString(characters[i - 1].Text, WordFunction.charA, CompareMethod.Binary))
                {
                    characters[i].Text = characters[i].Text.ToLower();
                }
                if (Operators.LikeString(characters[i].Text, WordFunction.charB, CompareMethod.Binary) && Operators.LikeString(characters[i - 1].Text, WordFunction.afterC, CompareMethod.Binary))
                {
                    characters[i].Text = characters[i].Text.ToLower();
                }
                if (Operators.LikeString(characters[i].Text, WordFunction.afterCharB, CompareMethod.Binary) && Operators.LikeString(characters[i - 1].Text, WordFunction.chrs2, CompareMethod.Binary))
                {
                    characters[i].Text = characters[i].Text.ToLower();
                }
                if (Operators.LikeString(characters[i].Text, WordFunction.afterCharC, CompareMethod.Binary) && Operators.LikeString(characters[i - 1].Text, WordFunction.afterD, CompareMethod.Binary))
                {
                    characters[i].Text = characters[i].Text.ToLower();
                }
                // The one rule that also edits the previous character, uppercasing it while
                // lowercasing the current one.
                if (Operators.LikeString(characters[i].Text, WordFunction.afterCharE, CompareMethod.Binary) && Operators.LikeString(characters[i - 1].Text, WordFunction.afterCharD, CompareMethod.Binary))
                {
                    characters[i].Text = characters[i].Text.ToLower();
                    characters[i - 1].Text = characters[i - 1].Text.ToUpper();
                }
                if (Operators.LikeString(characters[i].Text, WordFunction.afterCharF, CompareMethod.Binary) && Operators.LikeString(characters[i - 1].Text, WordFunction.numA, CompareMethod.Binary))
                {
                    characters[i].Text = characters[i].Text.ToLower();
                }
                if (Operators.LikeString(characters[i].Text, WordFunction.afterCharG, CompareMethod.Binary) && Operators.LikeString(characters[i - 1].Text, WordFunction.afterE, CompareMethod.Binary))
                {
                    characters[i].Text = characters[i].Text.ToLower();
                }
                if (Operators.LikeString(characters[i].Text, WordFunction.afterH, CompareMethod.Binary) && Operators.LikeString(characters[i - 1].Text, WordFunction.afterG, CompareMethod.Binary))
                {
                    characters[i].Text = characters[i].Text.ToLower();
                }
                if (Operators.LikeString(characters[i].Text, WordFunction.afterCharJ, CompareMethod.Binary) && Operators.LikeString(characters[i - 1].Text, WordFunction.afterI, CompareMethod.Binary))
                {
                    characters[i].Text = characters[i].Text.ToLower();
                }
                i += 1;
            }
        }

        /// <summary>
        /// 角标
        /// </summary>
        /// <param name="type"></param>
        public static void Superscript(int type)
        {
            // type picks the rule set, 1 for the labelChar rules and 2 for the eBreakPoint rules;
            // the backChar clearing runs for any type, so any other value runs only that.
            try
            {
                Characters characters = Globals.WordApp.Selection.Characters;
                int length = characters.Count;
                int i = 2;
                while (i <= length)
                {
                    // With type 1, a labelChar after a numberOne character becomes subscript and
                    // one after another labelChar becomes superscript; -1 is Word's true.
                    if (Operators.LikeString(characters[i].Text, WordFunction.labelChar, CompareMethod.Binary)
                        && type == 1)
                    {
                        if (Operators.LikeString(characters[i - 1].Text, WordFunction.numberOne, CompareMethod.Binary))
                        {
                            characters[i].Font.Subscript = -1;
                        }
                        if (Operators.LikeString(characters[i - 1].Text, WordFunction.labelChar, CompareMethod.Binary))
                        {
                            characters[i].Font.Superscript = -1;
                        }
                    }
                    // With type 2, an eBreakPoint after a labelChar raises both characters, and
                    // one after a numberOne raises only itself.
                    if (Operators.LikeString(characters[i].Text, WordFunction.eBreakPoint, CompareMethod.Binary)
                        && type == 2)
                    {
                        if (Operators.LikeString(characters[i - 1].Text, WordFunction.labelChar, CompareMethod.Binary))
                        {
                            characters[i - 1].Font.Superscript = -1;
                            characters[i].Font.Superscript = -1;
                        }
                        if (Operators.LikeString(characters[i - 1].Text, WordFunction.numberOne, CompareMethod.Binary))
                        {
                            characters[i].Font.Superscript = -1;
                        }
                    }
                    // A backChar loses both flags when it follows an eBreakPoint or precedes an
                    // aBreakPoint.
                    if (Operators.LikeString(characters[i].Text, WordFunction.backChar, CompareMethod.Binary))
                    {
                        if (Operators.LikeString(characters[i - 1].Text, WordFunction.eBreakPoint, CompareMethod.Binary))
                        {
                            characters[i].Font.Superscript = 0;
                            characters[i].Font.Subscript = 0;
                        }
                        // i < length keeps characters[i + 1] inside the collection when the
                        // backChar is the last character.
                        if (i < length && Operators.LikeString(characters[i + 1].Text, WordFunction.aBreakPoint, CompareMethod.Binary))
                        {
                            characters[i].Font.Superscript = 0;
                            characters[i].Font.Subscript = 0;
                        }
                    }
                    i += 1;
                }
                characters = null;
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed; flags already set on earlier characters stay as
                // they are.
                Log.Err(e);
            }
        }

        /// <summary>
        /// 更正特定字符
        /// </summary>
        public static void ReSymbol()
        {
            // Only the first match is used. Match.Index is 0-based in the string while Characters
            // is 1-based, so Index + 2 is the match's second character, taking one Characters item
            // per string character: a match at index 3 edits Characters[5], the string's fifth
            // character.
            string text = Globals.WordApp.Selection.Text;
            var myRegex = new Regex(WordFunction.lmageRegex, RegexOptions.None);
            Match match = myRegex.Match(text);
            if (match.Success)
            {
                Globals.WordApp.Selection.Characters[match.Index + 2].Text = Globals.WordApp.Selection.Characters[match.Index + 2].Text.ToLower();

                // The group count only goes to the trace output and has no effect on the edit.
                var gCount = match.Groups.Count;
                System.Diagnostics.Trace.WriteLine(gCount.ToString());
            }
        }
    }
}
