/*
 * Runs a small Word add-in window that translates the active document paragraph by paragraph
 * between two languages picked from localized lists. The constructor maps localized language keys
 * to display names in two dictionaries. The load handler checks access, fills the two select lists
 * from those dictionaries and restores the last choices and mode from the ini store. The selection
 * and radio handlers keep initLanguageA, initLanguageB and radio in step with the controls, and
 * they write each change back to the ini store. The translate button reads credentials from the
 * ini store and walks the paragraphs from last to first between StartRecord and EndRecord, either
 * overwriting each paragraph or appending all translations at the end.
 */
using Library.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Library;
using System.Threading.Tasks;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;

namespace Library.Forms
{
    /// <summary>
    /// 文档翻译
    /// </summary>
    public class Translation : BKBaseWindow
    {
        #region ----- 全局资源 -----

        //常用语言
        private Dictionary<string, string> commonLanguages;

        //其他语言
        private Dictionary<string, string> otherLanguages;

        //初始翻译语言
        private string initLanguageA;

        //目标翻译语言
        private string initLanguageB;

        //0替换 1新段落
        private int radio;

        //工作状态
        private bool work = false;

        #endregion

        #region ----- 窗口代码 -----

        /// <summary>
        /// 构造函数
        /// </summary>
        internal Translation()
        {
            //常用语言
            commonLanguages = new Dictionary<string, string>
            {
                { This.Themes._Language["Translation"][3], This.Themes._Language["Translation"][4] },
                { This.Themes._Language["Translation"][11], This.Themes._Language["Translation"][12] },
                { This.Themes._Language["Translation"][21], This.Themes._Language["Translation"][22] },
                { This.Themes._Language["Translation"][23], This.Themes._Language["Translation"][24] },
                { This.Themes._Language["Translation"][25], This.Themes._Language["Translation"][26] },
                { This.Themes._Language["Translation"][27], This.Themes._Language["Translation"][28] },
                { This.Themes._Language["Translation"][29], This.Themes._Language["Translation"][30] },
                { This.Themes._Language["Translation"][31], This.Themes._Language["Translation"][32] },
                { This.Themes._Language["Translation"][33], This.Themes._Language["Translation"][34] },
                { This.Themes._Language["Translation"][35], This.Themes._Language["Translation"][36] },
                { This.Themes._Language["Translation"][37], This.Themes._Language["Translation"][38] },
                { This.Themes._Language["Translation"][39], This.Themes._Language["Translation"][40] },
                { This.Themes._Language["Translation"][41], This.Themes._Language["Translation"][42] },
                { This.Themes._Language["Translation"][43], This.Themes._Language["Translation"][44] },
                { This.Themes._Language["Translation"][45], This.Themes._Language["Translation"][46] },
                { This.Themes._Language["Translation"][47], This.Themes._Language["Translation"][48] },
                { This.Themes._Language["Translation"][49], This.Themes._Language["Translation"][50] },
                { This.Themes._Language["Translation"][51], This.Themes._Language["Translation"][52] },
                { This.Themes._Language["Translation"][53], This.Themes._Language["Translation"][54] }
            };

            //其他语言
            otherLanguages = new Dictionary<string, string>
            {
                { This.Themes._Language["Translation"][11], This.Themes._Language["Translation"][12] },
                { This.Themes._Language["Translation"][21], This.Themes._Language["Translation"][22] },
                { This.Themes._Language["Translation"][23], This.Themes._Language["Translation"][24] },
                { This.Themes._Language["Translation"][25], This.Themes._Language["Translation"][26] },
                { This.Themes._Language["Translation"][27], This.Themes._Language["Translation"][28] },
                { This.Themes._Language["Translation"][29], This.Themes._Language["Translation"][30] },
                { This.Themes._Language["Translation"][31], This.Themes._Language["Translation"][32] },
                { This.Themes._Language["Translation"][33], This.Themes._Language["Translation"][34] },
                { This.Themes._Language["Translation"][35], This.Themes._Language["Translation"][36] },
                { This.Themes._Language["Translation"][37], This.Themes._Language["Translation"][38] },
                { This.Themes._Language["Translation"][39], This.Themes._Language["Translation"][40] },
                { This.Themes._Language["Translation"][41], This.Themes._Language["Translation"][42] },
                { This.Themes._Language["Translation"][43], This.Themes._Language["Translation"][44] },
                { This.Themes._Language["Translation"][45], This.Themes._Language["Translation"][46] },
                { This.Themes._Language["Translation"][47], This.Themes._Language["Translation"][48] },
                { This.Themes._Language["Translation"][49], This.Themes._Language["Translation"][50] },
                { This.Themes._Language["Translation"][51], This.Themes._Language["Translation"][52] },
                { This.Themes._Language["Translation"][53], This.Themes._Language["Translation"][54] }
            };

            //初始翻译语言
            initLanguageA = This.Themes._Language["Translation"][3];
            // Both dictionaries are keyed by strings 3 and 11. otherLanguages omits string 3, so
            // the default target is the first entry of otherLanguages.
            initLanguageB = This.Themes._Language["Translation"][11];

            // Both dictionaries are built before the controls exist. A collection initializer
            // calls Add, so two equal localized language names would throw ArgumentException here,
            // before any control is created.
            InitializeComponent();
        }

        #region ----- 窗口事件 -----

        //窗口加载
        private void Translation_Load(object sender, EventArgs e)
        {
            //是否过期
            if (Auth.getAccess("BasisC_ExpensesReimbursement", true) == 0)
            {
                // An access result of 0 closes the window and returns at once, so no list is
                // filled and no ini value is read.
                this.Close();
                return;
            }

            //初始语言
            foreach (var item in commonLanguages)
            {
                // Items are added in the order the dictionary enumerates, so item index n in the
                // list matches the n-th entry of Keys, which the selection handlers use.
                select_language_A.Items.Add(item.Value);
            }

            foreach (var item in otherLanguages)
            {
                // List B is filled from otherLanguages, so each shared language sits one place
                // lower than in list A. For example, string 12 is index 1 in A but index 0 in B.
                select_language_B.Items.Add(item.Value);
            }

            //读取语言A
            if (Ini.Gets("Translation", "OriginalLanguage", string.Empty) != string.Empty)
            {
                // The stored value is a display value, not a key. IndexOfValue returns -1 when
                // that value is not in commonLanguages.
                select_language_A.SelectedIndex = IndexOfValue(Ini.Gets("Translation", "OriginalLanguage", This.Themes._Language["Translation"][4]), commonLanguages);
            }
            else
            {
                // With no stored value, index 0 is chosen. It displays string 4, the value paired
                // with the default key held in initLanguageA.
                select_language_A.SelectedIndex = 0;
            }

            //读取语言B
            if (Ini.Gets("Translation", "CurrentLanguage", string.Empty) != string.Empty)
            {
                // The stored target is matched against the display values of otherLanguages. If it
                // is not found, the result is -1.
                select_language_B.SelectedIndex = IndexOfValue(Ini.Gets("Translation", "CurrentLanguage", This.Themes._Language["Translation"][12]), otherLanguages);
            }
            else
            {
                // Index 0 of list B displays string 12, which is paired with key string 11, the
                // same as the default initLanguageB.
                select_language_B.SelectedIndex = 0;
            }

            //读取另存替换状态
            if (Ini.Gets("Translation", "Radio", "True") == "True")
            {
                // A missing Radio entry defaults to "True", so replace mode (radio 0) is the
                // default. Any other stored text selects save mode (radio 1).
                radio_replace.Checked = true;
                radio_save.Checked = false;
                radio = 0;
            }
            else
            {
                radio_save.Checked = true;
                radio_replace.Checked = false;
                radio = 1;
            }
        }

        //A修改
        private void select_language_A_SelectedIndexChanged(object sender, AntdUI.IntEventArgs e)
        {
            // The list index is mapped back to the language key, not the display value. That key
            // is what Translate receives as the source language.
            initLanguageA = commonLanguages.Keys.ToList()[select_language_A.SelectedIndex];

            // The ini entry holds the display value and is written only when it differs, so
            // picking the same language again causes no write.
            if (Ini.Gets("Translation", "OriginalLanguage", This.Themes._Language["Translation"][4]) != select_language_A.SelectedValue.ToString())
            {
                Ini.Sets("Translation", "OriginalLanguage", select_language_A.SelectedValue.ToString());
            }
        }

        //B修改
        private void select_language_B_SelectedIndexChanged(object sender, AntdUI.IntEventArgs e)
        {
            // Same index pairing as list A, but against otherLanguages, which has no entry for
            // string 3.
            initLanguageB = otherLanguages.Keys.ToList()[select_language_B.SelectedIndex];

            if (Ini.Gets("Translation", "CurrentLanguage", This.Themes._Language["Translation"][12]) != select_language_B.SelectedValue.ToString())
            {
                Ini.Sets("Translation", "CurrentLanguage", select_language_B.SelectedValue.ToString());
            }
        }

        //另存
        private void radio_save_CheckedChanged(object sender, AntdUI.BoolEventArgs e)
        {
            // Events with e.Value false come from the radio being unchecked and are ignored. Only
            // the radio that becomes checked updates radio and the ini entry.
            if (e.Value == true)
            {
                radio = 1;

                // Radio stores "False" for save mode and "True" for replace mode; "True" is also
                // the value assumed when the entry is absent.
                if (Ini.Gets("Translation", "Radio", "True") != "False")
                {
                    Ini.Sets("Translation", "Radio", "False");
                }
            }
        }

        //替换
        private void radio_replace_CheckedChanged(object sender, AntdUI.BoolEventArgs e)
        {
            if (e.Value == true)
            {
                radio = 0;

                if (Ini.Gets("Translation", "Radio", "True") != "True")
                {
                    Ini.Sets("Translation", "Radio", "True");
                }
            }
        }

        //翻译
        private async void button_rotation_Click(object sender, EventArgs e)
        {
            // work is true while a run is in progress. A click made during the awaited progress
            // updates falls through and does nothing.
            if (work == false)
            {
                string API_KEY = Ini.Gets("翻译密钥", "KeyID", string.Empty);
                string SECRET_KEY = Ini.Gets("翻译密钥", "KeyCode", string.Empty);

                // An empty value in either credential stops the run before the button state or the
                // document is touched.
                if (string.IsNullOrEmpty(API_KEY) || string.IsNullOrEmpty(SECRET_KEY))
                {
                    CToast.Alert(This.Themes._Language["Affix"][2], AntdUI.TType.Error);

                    return;
                }
                else
                {
                    // ChangeButtonStatus returns the new value of work, which both marks the run
                    // as busy and switches the button to its working look.
                    work = NewFormFunctions.ChangeButtonStatus(button_rotation, NewFormFunctions.ButtonStatus.Working, "翻译中…");

                    BKTranslate BKTranslate = new BKTranslate(API_KEY, SECRET_KEY);

                    Range doc = WordFunction.GetContent();

                    List<string> splite = new List<string>();

                    // The count is captured once, before any edit, so the progress ratio uses the
                    // original number of paragraphs even if replacements change it.
                    int allParagraphsCount = doc.Paragraphs.Count;

                    //开始录制
                    WordFunction.StartRecord("BasisC_ExpensesReimbursement");

                    try
                    {
                        // Paragraphs are walked from Count down to 1. A replacement that changes
                        // the number of paragraphs, for example a translation containing \r, then
                        // cannot shift the indices still to be visited.
                        for (int i = doc.Paragraphs.Count; i >= 1; i--)
                        {
                            // Blank or whitespace-only paragraphs are never sent for translation.
                            // In mode 1 an empty placeholder keeps their place, so the appended
                            // output reproduces the blank line; in mode 0 they are left as they
                            // are. Skipped paragraphs also skip the progress update.
                            if (string.IsNullOrWhiteSpace(doc.Paragraphs[i].Range.Text))
                            {
                                if (radio == 1)
                                {
                                    splite.Add(string.Empty);
                                }

                                continue;
                            }

                            //当前的文字
                            string response = BKTranslate.Translate(doc.Paragraphs[i].Range.Text, initLanguageA, initLanguageB);

                            if (radio == 0)
                            {
                                // In mode 0 each translation replaces its own paragraph's text (the
                                // paragraph mark stays).
                                Range paragraphText = doc.Paragraphs[i].Range;
                                // Without this step, assigning Text would also overwrite the
                                // paragraph mark and join this paragraph to the following one.
                                paragraphText.MoveEnd(WdUnits.wdCharacter, -1);
                                paragraphText.Text = response;
                            }
                            else
                            {
                                splite.Add(response);
                            }

                            // Progress is the share of paragraphs visited, counting from the end.
                            // With 4 paragraphs, i = 4 gives (4 - 4 + 1) / 4 = 0.25 and i = 1
                            // gives 4 / 4 = 1. Awaiting the task returns control to the message
                            // loop between paragraphs.
                            await System.Threading.Tasks.Task.Run(() => NewFormFunctions.UpdateProgress(progress, ((double)(allParagraphsCount - i + 1) / allParagraphsCount)));

                            // Pauses 200 ms after each translated paragraph, so N non-blank
                            // paragraphs add at least N × 0.2 s to a run.
                            System.Threading.Thread.Sleep(200);
                        }

                        if (radio == 1)
                        {
                            string temp = string.Empty;

                            // The translations were collected last-paragraph-first, so reading the
                            // list backwards restores document order. For paragraphs 1..3 the list
                            // holds [t3, t2, t1], and the output is t1, t2, t3 as paragraphs.
                            for (int i = splite.Count - 1; i >= 0; i--)
                            {
                                temp += "\r" + splite[i];
                            }

                            // Collapsing to the end turns doc into an insertion point after the
                            // existing content. Each piece starts with \r, so the first
                            // translation begins a new paragraph instead of joining the last one.
                            doc.Collapse(WdCollapseDirection.wdCollapseEnd);
                            doc.InsertAfter(temp);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed request or Word call is reported; the recording is closed and
                        // the button given back below either way.
                        Log.Err(ex, true);
                    }
                    finally
                    {
                        // This runs after both success and failure, so the button is restored and
                        // work is set from the returned status in either case.
                        WordFunction.EndRecord();

                        work = NewFormFunctions.ChangeButtonStatus(button_rotation, NewFormFunctions.ButtonStatus.EndWork, "翻   译");
                    }
                }
            }
        }

        //关闭
        private void button_return_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        #region ----- 窗体释放 -----

        //"清理所有正在使用的资源。
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose (disposing true) and only if it
            // was created; the base class then releases the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        //设计器变量
        private IContainer components;

        //"设计器支持所需的方法 - 不要
        //使用代码编辑器修改此方法的内容。
        private void InitializeComponent()
        {
            this.label_text = new AntdUI.Label();
            this.label_english = new AntdUI.Label();
            this.select_language_A = new AntdUI.Select();
            this.select_language_B = new AntdUI.Select();
            this.label_to = new AntdUI.Label();
            this.radio_save = new AntdUI.Radio();
            this.radio_replace = new AntdUI.Radio();
            this.label_radio = new AntdUI.Label();
            this.button_rotation = new AntdUI.Button();
            this.progress = new AntdUI.Progress();
            this.pageHeader_banner = new AntdUI.PageHeader();
            this.button_return = new AntdUI.Button();
            this.pageHeader_banner.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_text
            // 
            this.label_text.Location = new System.Drawing.Point(43, 55);
            this.label_text.Name = "label_text";
            this.label_text.Size = new System.Drawing.Size(75, 23);
            this.label_text.TabIndex = 1;
            this.label_text.Text = "原文";
            this.label_text.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label_english
            // 
            this.label_english.Location = new System.Drawing.Point(173, 55);
            this.label_english.Name = "label_english";
            this.label_english.Size = new System.Drawing.Size(75, 23);
            this.label_english.TabIndex = 2;
            this.label_english.Text = "译文";
            this.label_english.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // select_language_A
            // 
            this.select_language_A.Location = new System.Drawing.Point(30, 75);
            this.select_language_A.Name = "select_language_A";
            this.select_language_A.Radius = 4;
            this.select_language_A.Size = new System.Drawing.Size(100, 30);
            this.select_language_A.TabIndex = 3;
            this.select_language_A.Text = "select_language_A";
            this.select_language_A.SelectedIndexChanged += new AntdUI.IntEventHandler(this.select_language_A_SelectedIndexChanged);
            // 
            // select_language_B
            // 
            this.select_language_B.Location = new System.Drawing.Point(160, 75);
            this.select_language_B.Name = "select_language_B";
            this.select_language_B.Radius = 4;
            this.select_language_B.Size = new System.Drawing.Size(100, 30);
            this.select_language_B.TabIndex = 4;
            this.select_language_B.Text = "select_language_B";
            this.select_language_B.SelectedIndexChanged += new AntdUI.IntEventHandler(this.select_language_B_SelectedIndexChanged);
            // 
            // label_to
            // 
            this.label_to.Location = new System.Drawing.Point(130, 77);
            this.label_to.Name = "label_to";
            this.label_to.Size = new System.Drawing.Size(31, 23);
            this.label_to.TabIndex = 5;
            this.label_to.Text = "=>";
            this.label_to.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // radio_save
            // 
            this.radio_save.Location = new System.Drawing.Point(173, 109);
            this.radio_save.Name = "radio_save";
            this.radio_save.Size = new System.Drawing.Size(75, 23);
            this.radio_save.TabIndex = 14;
            this.radio_save.Text = "另存";
            this.radio_save.CheckedChanged += new AntdUI.BoolEventHandler(this.radio_save_CheckedChanged);
            // 
            // radio_replace
            // 
            this.radio_replace.Location = new System.Drawing.Point(92, 109);
            this.radio_replace.Name = "radio_replace";
            this.radio_replace.Size = new System.Drawing.Size(75, 23);
            this.radio_replace.TabIndex = 13;
            this.radio_replace.Text = "替换";
            this.radio_replace.CheckedChanged += new AntdUI.BoolEventHandler(this.radio_replace_CheckedChanged);
            // 
            // label_radio
            // 
            this.label_radio.Location = new System.Drawing.Point(30, 109);
            this.label_radio.Name = "label_radio";
            this.label_radio.Size = new System.Drawing.Size(55, 23);
            this.label_radio.TabIndex = 15;
            this.label_radio.Text = "模式：";
            this.label_radio.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // button_rotation
            // 
            this.button_rotation.Location = new System.Drawing.Point(46, 143);
            this.button_rotation.Name = "button_rotation";
            this.button_rotation.Radius = 2;
            this.button_rotation.Size = new System.Drawing.Size(200, 40);
            this.button_rotation.TabIndex = 16;
            this.button_rotation.Text = "翻   译";
            this.button_rotation.WaveSize = 0;
            this.button_rotation.Click += new System.EventHandler(this.button_rotation_Click);
            // 
            // progress
            // 
            this.progress.ContainerControl = this;
            this.progress.Location = new System.Drawing.Point(44, 141);
            this.progress.Name = "progress";
            this.progress.Radius = 2;
            this.progress.Shape = AntdUI.TShapeProgress.Round;
            this.progress.Size = new System.Drawing.Size(211, 44);
            this.progress.TabIndex = 17;
            this.progress.Text = "翻   译";
            this.progress.TextUnit = "";
            this.progress.UseSystemText = true;
            this.progress.ValueRatio = 5F;
            // 
            // pageHeader_banner
            // 
            this.pageHeader_banner.CancelButton = true;
            this.pageHeader_banner.CloseSize = 30;
            this.pageHeader_banner.Controls.Add(this.button_return);
            this.pageHeader_banner.DividerShow = true;
            this.pageHeader_banner.Dock = System.Windows.Forms.DockStyle.Top;
            this.pageHeader_banner.Location = new System.Drawing.Point(0, 0);
            this.pageHeader_banner.MaximizeBox = false;
            this.pageHeader_banner.MinimizeBox = false;
            this.pageHeader_banner.Name = "pageHeader_banner";
            this.pageHeader_banner.Size = new System.Drawing.Size(300, 40);
            this.pageHeader_banner.TabIndex = 23;
            this.pageHeader_banner.Text = "文档翻译";
            // 
            // button_return
            // 
            this.button_return.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.button_return.ForeColor = System.Drawing.Color.FromArgb(255, 87, 34);
            this.button_return.Ghost = true;
            this.button_return.IconPosition = AntdUI.TAlignMini.None;
            this.button_return.IconRatio = 1F;
            this.button_return.IconSize = new System.Drawing.Size(20, 20);
            this.button_return.IconSvg = "CloseOutlined";
            this.button_return.Location = new System.Drawing.Point(265, 5);
            this.button_return.Name = "button_return";
            this.button_return.Radius = 15;
            this.button_return.Size = new System.Drawing.Size(30, 30);
            this.button_return.TabIndex = 22;
            this.button_return.WaveSize = 0;
            this.button_return.Click += new System.EventHandler(this.button_return_Click);
            // 
            // Translation
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(300, 200);
            this.Controls.Add(this.pageHeader_banner);
            this.Controls.Add(this.button_rotation);
            this.Controls.Add(this.label_radio);
            this.Controls.Add(this.radio_save);
            this.Controls.Add(this.radio_replace);
            this.Controls.Add(this.select_language_A);
            this.Controls.Add(this.select_language_B);
            this.Controls.Add(this.label_to);
            this.Controls.Add(this.label_english);
            this.Controls.Add(this.label_text);
            this.Controls.Add(this.progress);
            this.Margin = new System.Windows.Forms.Padding(9);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(300, 200);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 200);
            this.Name = "Translation";
            this.Resizable = false;
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Translation";
            this.Load += new System.EventHandler(this.Translation_Load);
            this.pageHeader_banner.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        //end
        #endregion
        #endregion
        #endregion
        #region ----- 公用函数 -----

        private string GetKeyByValue(string language, Dictionary<string, string> dictionary)
        {
            // Returns the first key whose display value equals language. When none matches,
            // FirstOrDefault yields a default pair whose Key is null.
            return dictionary.FirstOrDefault(item => item.Value == language).Key;
        }

        /// <summary>
        /// Returns the key, not the value, at position index in enumeration order, or an empty
        /// string when index is negative or not below Count. For example, index 0 of otherLanguages
        /// gives string 11.
        /// </summary>
        private string GetValueByIndex(int index, Dictionary<string, string> dictionary)
        {
            if (index >= 0 && index < dictionary.Count)
            {
                var item = dictionary.ElementAt(index);
                return item.Key;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gives the position of language among the display values, in the order the lists were
        /// filled. It returns -1 when the value is absent and the first position when a value
        /// occurs twice. Load uses it to turn a stored display value back into a list index.
        /// </summary>
        private int IndexOfValue(string language, Dictionary<string, string> dictionary)
        {
            return dictionary.Values.ToList().IndexOf(language);
        }

        #endregion

        #region ----- 窗体控件 -----
        private AntdUI.Label label_text;
        private AntdUI.Label label_english;
        private AntdUI.Select select_language_A;
        private AntdUI.Select select_language_B;
        private AntdUI.Label label_to;
        private AntdUI.Radio radio_save;
        private AntdUI.Radio radio_replace;
        private AntdUI.Label label_radio;
        private AntdUI.Button button_rotation;
        /// <summary>
        /// The progress bar surrounds the translate button: 211 × 44 at (44, 141) against the
        /// button's 200 × 40 at (46, 143). The button is added to Controls earlier, so it is drawn
        /// above the bar.
        /// </summary>
        private AntdUI.Progress progress;
        private AntdUI.PageHeader pageHeader_banner;
        private AntdUI.Button button_return;
        #endregion
    }
}
