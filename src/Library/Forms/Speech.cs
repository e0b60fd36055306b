/*
 * Reads Word or PowerPoint text aloud through the Speech SDK, and can also turn that text into an
 * audio file or insert it into a slide. The user picks a voice, style, mood and speed. UpdateVoice
 * maps the chosen voice to a service voice name and to the style and mood values that voice
 * offers, and every choice is saved to the Ini store under one section. Reading aloud takes text
 * from the current Office selection with GetReadText, cuts it into sentence-sized chunks with
 * SplitReadText, wraps each chunk in markup built by ReplaceLanguage and speaks the chunks one at
 * a time, so a second click can stop between them. The SpeechSynthesizer field, _text, _wordRange
 * and the cancellation source are shared by the handlers, so GetReadText must run before
 * SplitReadText or TextSpeechSynthesizer.
 */
using AntdUI;
using Library.Common;
using Microsoft.CognitiveServices.Speech;
using Microsoft.CognitiveServices.Speech.Audio;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Task = System.Threading.Tasks.Task;

#pragma warning disable // 关闭编译器警告
namespace Library.Forms
{
    /// <summary>
    /// 窗体-朗读
    /// </summary>
    internal class Speech : BKBaseWindow
    {
        // 订阅密钥
        private string _subkey = string.Empty;
        // 区域
        private readonly string _region = StringLookup.cdw(-2064133358);
        // 合成器
        public SpeechSynthesizer SpeechSynthesizer;
        // 取消任务
        private CancellationTokenSource _cancellationTokenSource;

        // Word选择区域
        private Range _wordRange = null;
        // 朗读文本
        private string _text = string.Empty;
        // 拆分后的朗读文本集合
        private readonly List<string> _readTextList = new List<string>();
        // 语音合成标记语言
        private readonly string _ssml = StringLookup.cdw(-2064133122);
        // 是否正在朗读
        private bool _isFirstClick;
        // 风格字典 key：中文；value：英文
        private readonly Dictionary<string, string> _styleDic = new Dictionary<string, string>()
        {
            { StringLookup.cdw(-2064132865), StringLookup.cdw(-2064132878) },
            { StringLookup.cdw(-2064132895), StringLookup.cdw(-2064132908) },
            { StringLookup.cdw(-2064132914), StringLookup.cdw(-2064132927) },
            { StringLookup.cdw(-2064132939), StringLookup.cdw(-2064132952) },
            { StringLookup.cdw(-2064132957), StringLookup.cdw(-2064132970) },
            { StringLookup.cdw(-2064132740), StringLookup.cdw(-2064132749) },
            { StringLookup.cdw(-2064132772), StringLookup.cdw(-2064132777) },
            { StringLookup.cdw(-2064132795), StringLookup.cdw(-2064132808) },
            { StringLookup.cdw(-2064132817), StringLookup.cdw(-2064132834) },
            { StringLookup.cdw(-2064132852), StringLookup.cdw(-2064132857) },
            { StringLookup.cdw(-2064132636), StringLookup.cdw(-2064132649) },
            { StringLookup.cdw(-2064132675), StringLookup.cdw(-2064132696) },
            { StringLookup.cdw(-2064132714), StringLookup.cdw(-2064132727) },
            { StringLookup.cdw(-2064132488), StringLookup.cdw(-2064132493) },
            { StringLookup.cdw(-2064132509), StringLookup.cdw(-2064132528) },
            { StringLookup.cdw(-2064132543), StringLookup.cdw(-2064132560) },
            { StringLookup.cdw(-2064132575), StringLookup.cdw(-2064132588) },
            { StringLookup.cdw(-2064132601), StringLookup.cdw(-2064132358) },
            { StringLookup.cdw(-2064132374), StringLookup.cdw(-2064132387) },
            { StringLookup.cdw(-2064132400), StringLookup.cdw(-2064132409) },
            { StringLookup.cdw(-2064132431), StringLookup.cdw(-2064132444) },
            { StringLookup.cdw(-2064132458), StringLookup.cdw(-2064132471) },
            { StringLookup.cdw(-2064132225), StringLookup.cdw(-2064132238) },
            { StringLookup.cdw(-2064132249), StringLookup.cdw(-2064132262) },
            { StringLookup.cdw(-2064132280), StringLookup.cdw(-2064132285) },
            { StringLookup.cdw(-2064132302), StringLookup.cdw(-2064132319) },
            { StringLookup.cdw(-2064132338), StringLookup.cdw(-2064132351) },
            { StringLookup.cdw(-2064132105), StringLookup.cdw(-2064132118) },
            { StringLookup.cdw(-2064132130), StringLookup.cdw(-2064132143) },
            { StringLookup.cdw(-2064132153), StringLookup.cdw(-2064132166) },
            { StringLookup.cdw(-2064132195), StringLookup.cdw(-2064132206) },
            { StringLookup.cdw(-2064132222), StringLookup.cdw(-2064131981) },
            { StringLookup.cdw(-2064132009), StringLookup.cdw(-2064132022) },
            { StringLookup.cdw(-2064132044), StringLookup.cdw(-2064132049) },
            { StringLookup.cdw(-2064132067), StringLookup.cdw(-2064132084) },
            { StringLookup.cdw(-2064131852), StringLookup.cdw(-2064131861) },
            { StringLookup.cdw(-2064131885), StringLookup.cdw(-2064131906) },
        };
        // 风格字典 key：英文；value：中文
        private Dictionary<string, string> _styleDicReverse;
        // 意境字典 key：中文；value：英文
        private readonly Dictionary<string, string> _moodDic = new Dictionary<string, string>()
        {
            { StringLookup.cdw(-2064131938), StringLookup.cdw(-2064131951) },
            { StringLookup.cdw(-2064131957), StringLookup.cdw(-2064131714) },
            { StringLookup.cdw(-2064131727), StringLookup.cdw(-2064131748) },
            { StringLookup.cdw(-2064131765), StringLookup.cdw(-2064131786) },
            { StringLookup.cdw(-2064131805), StringLookup.cdw(-2064131822) },
            { StringLookup.cdw(-2064131587), StringLookup.cdw(-2064131604) },
            { StringLookup.cdw(-2064131619), StringLookup.cdw(-2064131640) },
            { StringLookup.cdw(-2064131657), StringLookup.cdw(-2064131678) },
            { StringLookup.cdw(-2064131697), StringLookup.cdw(-2064131710) },
        };
        // 意境字典 key：英文；value：中文
        private Dictionary<string, string> _moodDicReverse;
        // 音源列表
        private readonly List<string> _voiceList = new List<string>()
        {
            StringLookup.cdw(-2064131471),
            StringLookup.cdw(-2064131496),
            StringLookup.cdw(-2064131513),
            StringLookup.cdw(-2064131538),
            StringLookup.cdw(-2064131551),
            StringLookup.cdw(-2064131564),
            StringLookup.cdw(-2064131569),
            StringLookup.cdw(-2064131582),
            StringLookup.cdw(-2064131339),
            StringLookup.cdw(-2064131352),
            StringLookup.cdw(-2064131357),
            StringLookup.cdw(-2064131370),
            StringLookup.cdw(-2064131383),
            StringLookup.cdw(-2064131396),
            StringLookup.cdw(-2064131401),
            StringLookup.cdw(-2064131414),
            StringLookup.cdw(-2064131427),
            StringLookup.cdw(-2064131440),
            StringLookup.cdw(-2064131445),
            StringLookup.cdw(-2064131202),
            StringLookup.cdw(-2064131215),
            StringLookup.cdw(-2064131228),
            StringLookup.cdw(-2064131233),
            StringLookup.cdw(-2064131246),
            StringLookup.cdw(-2064131259),
            StringLookup.cdw(-2064131278),
            StringLookup.cdw(-2064131297),
            StringLookup.cdw(-2064131324),
            StringLookup.cdw(-2064131087),
            StringLookup.cdw(-2064131106),
            StringLookup.cdw(-2064131125),
        };
        // 当前音源名称
        private string _voiceName = StringLookup.cdw(-2064131156);
        // 当前风格
        private string _styleName = string.Empty;
        // 当前意境
        private string _moodName = string.Empty;
        // 当前语速
        private int _speedRate = 100;

        /// <summary>Loads the specified library path.</summary>
        /// <param name="libraryPath">The library path.</param>
        /// <returns>The result.</returns>
        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary", SetLastError = true)]
        private static extern IntPtr LoadLibrary(string libraryPath);

        /// <summary>
        /// Loads the native modules that match the process bitness before any Speech SDK call is
        /// made.
        /// </summary>
        internal Speech()
        {
            InitializeComponent();
            if (Environment.Is64BitProcess)
            {
                // The modules come from the plugins folder so that the SDK's own native imports
                // find these already loaded modules. The returned handles are discarded.
                _ = LoadLibrary(Info.AppPath + "plugins/warp/x64/onnxruntime.dll");
                _ = LoadLibrary(Info.AppPath + "plugins/warp/x64/Microsoft.CognitiveServices.Speech.core.dll");
            }
            else
            {
                // The x86 branch mirrors the x64 branch, using the other subfolder.
                _ = LoadLibrary(Info.AppPath + "plugins/warp/x86/onnxruntime.dll");
                _ = LoadLibrary(Info.AppPath + "plugins/warp/x86/Microsoft.CognitiveServices.Speech.core.dll");
            }
        }
        // 创建语音合成器
        private bool CreateSpeechSynthesizer()
        {
            // The subscription key is read again on every call, so a key changed in settings
            // applies at the next start. With no key the user is warned and false tells
            // BtnStar_Click to stop.
            try
            {
                _subkey = Ini.Gets(StringLookup.cdw(-2064133466), StringLookup.cdw(-2064133480), string.Empty);
                if (string.IsNullOrEmpty(_subkey))
                {
                    CToast.Alert("未设置朗读服务订阅密钥，请前往无界AI-设置-基础设置-进行设置！", "LANSAREL-朗读");
                    return false;
                }
                // The region comes from a fixed field. Because no AudioConfig is passed, this
                // synthesizer plays through the default speaker, while TextSpeechSynthesizer
                // writes to a file.
                var speechConfig = SpeechConfig.FromSubscription(_subkey, _region);
                speechConfig.OutputFormat = (OutputFormat)8;
                SpeechSynthesizer = new SpeechSynthesizer(speechConfig);
                // The source is created with the synthesizer, so any code that finds
                // SpeechSynthesizer non-null, such as Speech_FormClosing, also finds a source to
                // cancel.
                _cancellationTokenSource = new CancellationTokenSource();
                return true;
            }
            catch (Exception ex)
            {
                // Any SDK or Ini failure is logged and reported as false, so reading simply does
                // not start.
                Log.Err(ex, false);
                return false;
            }
        }
        // 窗体-加载
        private void Speech_Load(object sender, EventArgs e)
        {
            // The voice select is filled once per load, and UpdateVoice later compares the
            // selected text against these same strings.
            foreach (var item in _voiceList)
            {
                selectVoice.Items.Add(item);
            }
            // The reverse dictionaries must exist before UpdateVoice runs below, because
            // UpdateVoiceStyle and UpdateVoiceMood look service values up in them to show display
            // names.
            _styleDicReverse = BKConvert.DictionaryK2V(_styleDic);
            _moodDicReverse = BKConvert.DictionaryK2V(_moodDic);
            // A saved voice is restored only when one was stored, and UpdateVoice then rebuilds
            // the style and mood lists for it.
            if (!string.IsNullOrEmpty(Ini.Gets(StringLookup.cdw(-2064133466), StringLookup.cdw(-2064130915), string.Empty)))
            {
                selectVoice.Text = Ini.Gets(StringLookup.cdw(-2064133466), StringLookup.cdw(-2064130915), StringLookup.cdw(-2064131471));
                // 更新发音选项
                UpdateVoice(selectVoice.Text);
            }
            if (!string.IsNullOrEmpty(Ini.Gets(StringLookup.cdw(-2064133466), StringLookup.cdw(-2064130925), string.Empty)))
            {
                // The style is restored after the voice so that it overrides the first style
                // UpdateVoice picked. The stored text must be a key of _styleDic, otherwise the
                // indexer throws KeyNotFoundException.
                selectStyle.Text = Ini.Gets(StringLookup.cdw(-2064133466), StringLookup.cdw(-2064130925), string.Empty);
                _styleName = _styleDic[selectStyle.Text];
            }
            if (!string.IsNullOrEmpty(Ini.Gets(StringLookup.cdw(-2064133466), StringLookup.cdw(-2064130937), string.Empty)))
            {
                // Same as for the style: the mood is restored after the voice, and the stored text
                // must be a key of _moodDic or the indexer throws.
                selectMood.Text = Ini.Gets(StringLookup.cdw(-2064133466), StringLookup.cdw(-2064130937), string.Empty);
                _moodName = _moodDic[selectMood.Text];
            }
            // The speed is read with a default and applied only when it differs from that default.
            // The text is converted with BKMath.Str2Int and copied into _speedRate for
            // ReplaceLanguage.
            if (Ini.Gets(StringLookup.cdw(-2064133466), StringLookup.cdw(-2064130694), StringLookup.cdw(-2064171284)) != StringLookup.cdw(-2064171284))
            {
                sliderSpeed.Value = BKMath.Str2Int(Ini.Gets(StringLookup.cdw(-2064133466), StringLookup.cdw(-2064130694), StringLookup.cdw(-2064171284)));
                _speedRate = sliderSpeed.Value;
            }
            // The PowerPoint insert button works only when a PowerPoint application object is
            // present.
            if (Globals.PPTApp != null)
            {
                btnPPTC.Enabled = true;
            }
            else
            {
                btnPPTC.Enabled = false;
            }
        }
        // 音源-值变化
        private void SelectVoice_SelectedValueChanged(object sender, ObjectNEventArgs e) => UpdateVoice(selectVoice.Text);
        // 更新发音选项
        private void UpdateVoice(string voice)
        {
            // voiceStyle and voiceMood hold service values for the chosen voice, separated by
            // commas or 、. They stay empty for voices without styles or moods, and an empty value
            // later disables the matching select.
            var voiceStyle = string.Empty;
            var voiceMood = string.Empty;
            // Each branch compares the displayed voice text with an entry of _voiceList and sets
            // the service voice name. Text that matches no branch keeps the previous _voiceName,
            // but it is still saved and the style and mood are cleared.
            if (voice == StringLookup.cdw(-2064131471))
            {
                _voiceName = StringLookup.cdw(-2064130707);
                _styleName = string.Empty;
            }
            else if (voice == StringLookup.cdw(-2064131496))
            {
                _voiceName = StringLookup.cdw(-2064130748);
                _styleName = string.Empty;
            }
            else if (voice == StringLookup.cdw(-2064131513))
            {
                _voiceName = StringLookup.cdw(-2064130781);
                _styleName = string.Empty;
            }
            else if (voice == StringLookup.cdw(-2064131538))
            {
                _voiceName = StringLookup.cdw(-2064130561);
                voiceStyle = StringLookup.cdw(-2064130591);
            }
            else if (voice == StringLookup.cdw(-2064131551))
            {
                _voiceName = StringLookup.cdw(-2064130677);
                voiceStyle = StringLookup.cdw(-2064132952);
            }
            else if (voice == StringLookup.cdw(-2064131564))
            {
                // Only the voices given a mood value here get an enabled mood select. Every other
                // voice gets an empty mood, so ReplaceLanguage adds no mood tag.
                _voiceName = StringLookup.cdw(-2064130450);
                voiceStyle = StringLookup.cdw(-2064130473);
                voiceMood = StringLookup.cdw(-2064130325);
            }
            else if (voice == StringLookup.cdw(-2064131569))
            {
                _voiceName = StringLookup.cdw(-2064130430);
                voiceStyle = StringLookup.cdw(-2064130204);
            }
            else if (voice == StringLookup.cdw(-2064131582))
            {
                _voiceName = StringLookup.cdw(-2064130231);
                voiceStyle = StringLookup.cdw(-2064132952);
            }
            else if (voice == StringLookup.cdw(-2064131339))
            {
                _voiceName = StringLookup.cdw(-2064130258);
                voiceStyle = StringLookup.cdw(-2064130287);
            }
            else if (voice == StringLookup.cdw(-2064131352))
            {
                _voiceName = StringLookup.cdw(-2064146335);
                voiceStyle = StringLookup.cdw(-2064146358);
            }
            else if (voice == StringLookup.cdw(-2064131357))
            {
                _voiceName = StringLookup.cdw(-2064146185);
                voiceStyle = StringLookup.cdw(-2064146214);
            }
            else if (voice == StringLookup.cdw(-2064131370))
            {
                _voiceName = StringLookup.cdw(-2064146265);
            }
            else if (voice == StringLookup.cdw(-2064131383))
            {
                _voiceName = StringLookup.cdw(-2064146295);
            }
            else if (voice == StringLookup.cdw(-2064131396))
            {
                _voiceName = StringLookup.cdw(-2064146061);
            }
            else if (voice == StringLookup.cdw(-2064131401))
            {
                _voiceName = StringLookup.cdw(-2064146091);
            }
            else if (voice == StringLookup.cdw(-2064131414))
            {
                _voiceName = StringLookup.cdw(-2064146113);
                voiceStyle = StringLookup.cdw(-2064146143);
            }
            else if (voice == StringLookup.cdw(-2064131427))
            {
                _voiceName = StringLookup.cdw(-2064145952);
                voiceStyle = StringLookup.cdw(-2064132166);
            }
            else if (voice == StringLookup.cdw(-2064131440))
            {
                _voiceName = StringLookup.cdw(-2064145975);
                voiceStyle = StringLookup.cdw(-2064145997);
            }
            else if (voice == StringLookup.cdw(-2064131445))
            {
                _voiceName = StringLookup.cdw(-2064145882);
                voiceStyle = StringLookup.cdw(-2064145905);
            }
            else if (voice == StringLookup.cdw(-2064131202))
            {
                _voiceName = StringLookup.cdw(-2064145691);
                voiceStyle = StringLookup.cdw(-2064145715);
                voiceMood = StringLookup.cdw(-2064145574);
            }
            else if (voice == StringLookup.cdw(-2064131215))
            {
                _voiceName = StringLookup.cdw(-2064145612);
                voiceStyle = StringLookup.cdw(-2064145634);
            }
            else if (voice == StringLookup.cdw(-2064131228))
            {
                _voiceName = StringLookup.cdw(-2064145437);
                voiceStyle = StringLookup.cdw(-2064145461);
                voiceMood = StringLookup.cdw(-2064130325);
            }
            else if (voice == StringLookup.cdw(-2064131233))
            {
                _voiceName = StringLookup.cdw(-2064145535);
                voiceStyle = StringLookup.cdw(-2064145303);
                voiceMood = StringLookup.cdw(-2064145389);
            }
            else if (voice == StringLookup.cdw(-2064131246))
            {
                _voiceName = StringLookup.cdw(-2064145165);
            }
            else if (voice == StringLookup.cdw(-2064131259))
            {
                _voiceName = StringLookup.cdw(-2064145196);
            }
            else if (voice == StringLookup.cdw(-2064131278))
            {
                _voiceName = StringLookup.cdw(-2064145228);
            }
            else if (voice == StringLookup.cdw(-2064131297))
            {
                _voiceName = StringLookup.cdw(-2064145260);
            }
            else if (voice == StringLookup.cdw(-2064131324))
            {
                _voiceName = StringLookup.cdw(-2064145033);
            }
            else if (voice == StringLookup.cdw(-2064131087))
            {
                _voiceName = StringLookup.cdw(-2064145070);
            }
            else if (voice == StringLookup.cdw(-2064131106))
            {
                _voiceName = StringLookup.cdw(-2064145101);
            }
            else if (voice == StringLookup.cdw(-2064131125))
            {
                _voiceName = StringLookup.cdw(-2064145137);
            }
            // The display name is saved on every change, including the call from Speech_Load, so
            // the store always holds the last applied voice.
            Ini.Sets(StringLookup.cdw(-2064133466), StringLookup.cdw(-2064130915), voice);
            UpdateVoiceStyle(voiceStyle);
            UpdateVoiceMood(voiceMood);
        }
        // 更新风格
        private void UpdateVoiceStyle(string style)
        {
            // The items are cleared so the list only holds the current voice's styles. An empty
            // style string disables the select, but the loop below still runs once with a single
            // empty entry.
            selectStyle.Items.Clear();
            if (string.IsNullOrEmpty(style))
            {
                selectStyle.Text = string.Empty;
                selectStyle.Enabled = false;
            }
            else
            {
                selectStyle.Enabled = true;
            }
            // The ideographic enumeration comma becomes an ASCII comma so either separator works.
            // For example, "a、b,c" splits into a, b and c.
            style = style.Replace('、', ',');
            var styleSplit = style.Split(',');
            for (var i = 0; i < styleSplit.Length; i++)
            {
                var name = styleSplit[i];
                // A service value is shown by its display name when the reverse dictionary has it;
                // otherwise the raw value is listed. SelectStyle_SelectedIndexChanged maps display
                // names back through _styleDic and ignores raw values that dictionary lacks.
                if (_styleDicReverse.ContainsKey(name))
                {
                    name = _styleDicReverse[name];
                }
                selectStyle.Items.Add(name);
            }
            // Split always returns at least one element, so Items[0] exists even for an empty
            // list. In that case it is an empty string, which leaves _styleName empty and omits
            // the style tag. The list shows the display name; the markup takes the service value.
            selectStyle.Text = selectStyle.Items[0].ToString();
            _styleName = styleSplit[0];
        }
        // 更新意境
        private void UpdateVoiceMood(string mood)
        {
            // Works like UpdateVoiceStyle: the list is rebuilt for each voice, and an empty mood
            // string disables it.
            selectMood.Items.Clear();
            if (string.IsNullOrEmpty(mood))
            {
                selectMood.Text = string.Empty;
                selectMood.Enabled = false;
            }
            else
            {
                selectMood.Enabled = true;
            }
            // The same separator rule as for styles, so 、 and , both split mood values.
            mood = mood.Replace('、', ',');
            var medoSplit = mood.Split(',');
            for (var i = 0; i < medoSplit.Length; i++)
            {
                var name = medoSplit[i];
                if (_moodDicReverse.ContainsKey(name))
                {
                    name = _moodDicReverse[name];
                }
                selectMood.Items.Add(name);
            }
            // Split returns at least one entry, so Items[0] exists. For an empty mood it is an
            // empty string, which leaves _moodName empty and drops the prosody tag. The first
            // mood's service value is taken directly, not through _moodDic.
            selectMood.Text = selectMood.Items[0].ToString();
            _moodName = medoSplit[0];
        }
        // 滑块-值变化
        private void SliderSpeed_ValueChanged(object sender, IntEventArgs e)
        {
            // The slider runs from 50 to 200, as set in InitializeComponent, and ReplaceLanguage
            // turns the value into a rate offset. It is saved as text so Speech_Load can restore
            // it.
            _speedRate = sliderSpeed.Value;
            Ini.Sets(StringLookup.cdw(-2064133466), StringLookup.cdw(-2064130694), sliderSpeed.Value.ToString());
        }
        // 按钮-开始合成
        private async void BtnStar_Click(object sender, EventArgs e)
        {
            // 如果正在朗读，则停止
            if (_isFirstClick && SpeechSynthesizer != null)
            {
                // This is the stop half of a toggle, since _isFirstClick is true while a run is
                // active. Cancelling the token makes the reading loop leave at its next check, and
                // StopSpeakingAsync stops the audio that is playing now.
                _cancellationTokenSource.Cancel();
                await SpeechSynthesizer.StopSpeakingAsync();
                btnStart.Text = "开始朗读";
                _isFirstClick = false;
                return;
            }
            // 如果创建语音合成器失败
            if (!CreateSpeechSynthesizer())
            {
                // Creation fails when no key is set or the SDK throws; the button text then stays
                // unchanged.
                return;
            }
            // 开始朗读，更新按钮文字
            _isFirstClick = true;
            // The flag and the label are set before any text is fetched, so every early return
            // below must reset both.
            btnStart.Text = "正在朗读(点击停止)";
            // 获取要朗读的文本内容
            _wordRange = null;
            // GetReadText fills _text from the current Word or PowerPoint selection. Clearing
            // _wordRange just before makes SelectedWordText build a new search range for this run.
            GetReadText();
            if (string.IsNullOrEmpty(_text))
            {
                CToast.Alert("暂未获取到需要朗读的文本！", "LANSAREL-朗读");
                btnStart.Text = "开始朗读";
                _isFirstClick = false;
                return;
            }
            // 拆分文本
            SplitReadText();
            Trace.WriteLine(_readTextList.Count);
            // 更新进度值为0
            NewFormFunctions.UpdateProgress(progress, 0 / _readTextList.Count);
            // Each run gets a fresh source, so a token cancelled in an earlier run does not stop
            // this one.
            _cancellationTokenSource = new CancellationTokenSource();
            var token = _cancellationTokenSource.Token;
            try
            {
                // i counts finished chunks, and the progress after chunk i is i divided by the
                // chunk count. With 4 chunks the bar moves through 0.25, 0.5, 0.75 and 1.
                var i = 1;
                // 循环处理每段文本，使其可以点击暂停
                foreach (var item in _readTextList)
                {
                    // Checked before speaking, so a stop during the previous chunk skips all the
                    // chunks that remain.
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                    Trace.WriteLine(item);
                    if (Globals.WordApp != null)
                    {
                        // In Word each chunk is highlighted before it is spoken, so the selection
                        // follows the reading.
                        SelectedWordText(item);
                    }
                    // The SDK call runs on a pool thread and is awaited, which keeps the window
                    // responsive. The token only stops the task from starting once it is
                    // cancelled, and in that case the await throws OperationCanceledException.
                    await Task.Run(async () => await SpeechSynthesizer.SpeakSsmlAsync(ReplaceLanguage(item)), token);
                    // 点击了暂停的话，则退出
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                    Trace.WriteLine((double)i / (double)_readTextList.Count);
                    NewFormFunctions.UpdateProgress(progress, (double)i / (double)_readTextList.Count);
                    i += 1;
                    // A stop click sets _isFirstClick to false, which also ends the loop here
                    // after the chunk that was playing.
                    if (!_isFirstClick)
                    {
                        break;
                    }
                }
            }
            catch (OperationCanceledException cex)
            {
                // Reached when Task.Run receives an already cancelled token; the exception is
                // logged.
                Log.Err(cex, true);
            }
            finally
            {
                // Whether the run finished, was stopped or threw, the button returns to its start
                // state.
                btnStart.Text = "开始朗读";
                _isFirstClick = false;
            }
        }
        // Word选中区域文字
        private void SelectedWordText(string text)
        {
            // The search range is built once per run. If WordFunction.GetContent returns the
            // document's whole content object, the search runs from the cursor to the end of the
            // document, which matches what GetReadText reads when nothing is selected. Otherwise
            // the range that GetContent returns is searched.
            if (_wordRange == null)
            {
                if ((object)WordFunction.GetContent() == Globals.WordApp.ActiveDocument.Content)
                {
                    _wordRange = Globals.WordApp.Selection.Range;
                    _wordRange.SetRange(_wordRange.Start, Globals.WordApp.ActiveDocument.Content.End);
                }
                else
                {
                    _wordRange = WordFunction.GetContent();
                }
            }
            // These settings give a plain forward search that ignores case and wildcards, and
            // stops at the end of the range instead of wrapping, so a chunk never matches text
            // already passed.
            var find = _wordRange.Find;
            find.Text = text;
            find.Forward = true;
            find.Wrap = WdFindWrap.wdFindStop;
            find.Format = false;
            find.MatchCase = false;
            find.MatchWholeWord = false;
            find.MatchWildcards = false;
            find.MatchSoundsLike = false;
            find.MatchAllWordForms = false;
            var r = Type.Missing;
            // Every Execute argument is Type.Missing, so the properties set above apply. When the
            // search succeeds, Word narrows _wordRange to the found text.
            if (find.Execute(ref r, ref r, ref r, ref r, ref r, ref r, ref r, ref r, ref r, ref r, ref r, ref r, ref r, ref r, ref r))
            {
                // The match is selected, then the range is moved to start just after it, so the
                // next chunk is searched only from there. A chunk that is not found leaves both
                // the range and the selection unchanged.
                var start = _wordRange.Start;
                var end = _wordRange.End;
                _wordRange.SetRange(start, end);
                _wordRange.Select();
                _wordRange.SetRange(end, Globals.WordApp.ActiveDocument.Content.End);
            }
        }
        // 下拉-风格
        private void SelectStyle_SelectedIndexChanged(object sender, ObjectNEventArgs e)
        {
            // Only display names known to _styleDic are applied and saved. Empty text, or a raw
            // service value listed by UpdateVoiceStyle, keeps the _styleName set there.
            if (!string.IsNullOrEmpty(selectStyle.Text) && _styleDic.ContainsKey(selectStyle.Text))
            {
                _styleName = _styleDic[selectStyle.Text];
                Ini.Sets(StringLookup.cdw(-2064133466), StringLookup.cdw(-2064130925), selectStyle.Text);
            }
        }
        // 下拉-意境
        private void SelectType_SelectedIndexChanged(object sender, ObjectNEventArgs e)
        {
            // The same rule as for styles, using _moodDic.
            if (!string.IsNullOrEmpty(selectMood.Text) && _moodDic.ContainsKey(selectMood.Text))
            {
                _moodName = _moodDic[selectMood.Text];
                Ini.Sets(StringLookup.cdw(-2064133466), StringLookup.cdw(-2064130937), selectMood.Text);
            }
        }
        // 窗体-关闭
        private async void Speech_FormClosing(object sender, FormClosingEventArgs e)
        {
            // 如果已创建合成器，则停止播放
            if (SpeechSynthesizer != null)
            {
                // Stops any active reading when the window closes. The handler is async void, so
                // closing goes on without waiting for the stop to finish.
                _cancellationTokenSource.Cancel();
                await SpeechSynthesizer.StopSpeakingAsync();
            }
        }
        // 按钮-关闭
        private void BtnClose_Click(object sender, EventArgs e) => Close();
        // 获取要朗读的文本
        private void GetReadText()
        {
            // _text is cleared first, so callers see an empty string when no Office application is
            // present or the selection does not fit.
            _text = string.Empty;
            // Word comes first; PowerPoint is checked only when no Word application object is
            // present.
            if (Globals.WordApp != null)
            {
                var _selectionRange = Globals.WordApp.Selection.Range;
                // 如果有选中文本的话，则获取选中文字
                if (_selectionRange.Start != _selectionRange.End)
                {
                    _text = _selectionRange.Text;
                    return;
                }
                else
                {
                    // 否则从光标位置往后取文档所有文字
                    var _tempRange = Globals.WordApp.Selection.Range;
                    // MoveEnd with wdStory extends the collapsed range to the end of the story, so
                    // reading goes from the cursor to the end of the document.
                    _tempRange.MoveEnd(WdUnits.wdStory);
                    _text = _tempRange.Text;
                    return;
                }
            }
            if (Globals.PPTApp != null)
            {
                // 如果是形状，并且是文本框，则取形状中文字
                if (Globals.PPTApp.ActiveWindow.Selection.Type == PpSelectionType.ppSelectionShapes)
                {
                    // ShapeRange is 1-based, and only the first selected shape is read.
                    var shape = Globals.PPTApp.ActiveWindow.Selection.ShapeRange[1];
                    if (shape.HasTextFrame == MsoTriState.msoFalse)
                    {
                        // A shape without a text frame is turned down with a message, and _text
                        // stays empty.
                        CToast.Alert("请选中文本框或占位符！", "LANSAREL-朗读");
                        return;
                    }
                    var shapeText = shape.TextFrame.TextRange;
                    _text = shapeText.Text;
                    return;
                }
                else
                {
                    CToast.Alert("请选中形状！", "LANSAREL-朗读");
                    return;
                }
            }
        }
        // 拆分要朗读的文本
        private void SplitReadText()
        {
            // The list is cleared so chunks from an earlier run are not spoken again.
            _readTextList.Clear();
            var singleText = string.Empty;
            // 以下列表中字符为分隔符
            var delimitersChar = new char[] { '。', '?', '？', '!', '！', '\n', '\r', '：', ':' };
            var indexStart = 0;
            var indexEnd = 0;
            // Each chunk keeps its delimiter and is trimmed, so "A。B？C" gives "A。", "B？" and "C".
            // In "A\r\nB" the \n becomes its own chunk, which trimming leaves empty. Text that
            // ends in a delimiter adds a final empty chunk, because IndexOfAny at the end index
            // returns -1. Empty text gives no chunks.
            while (indexEnd < _text.Length)
            {
                indexEnd = _text.IndexOfAny(delimitersChar, indexStart);
                if (indexEnd == -1)
                {
                    singleText = _text.Substring(indexStart).Trim();
                    _readTextList.Add(singleText);
                    return;
                }
                else
                {
                    singleText = _text.Substring(indexStart, indexEnd - indexStart + 1).Trim();
                    _readTextList.Add(singleText);
                    indexStart = indexEnd + 1;
                }
            }
        }
        // 语言替换：将所有标签、效果替换
        private string ReplaceLanguage(string text)
        {
            var reStyle = string.Empty;
            var reMood = string.Empty;
            var reSpeed = string.Empty;
            // Style and mood tags are added only when a value is set; otherwise their placeholders
            // are replaced with empty strings.
            if (!string.IsNullOrEmpty(_styleName))
            {
                reStyle = "<mstts:express-as style=\"" + _styleName + "\">";
            }
            if (!string.IsNullOrEmpty(_moodName))
            {
                reMood = "<prosody rate=\"" + _moodName + "\">";
            }
            // An int always has non-empty text, so the speed string is always built as an offset
            // from 100 percent: 125 gives "25%", 50 gives "-50%" and 100 gives "0%".
            if (!string.IsNullOrEmpty(_speedRate.ToString()))
            {
                reSpeed = string.Format("{0}%", _speedRate - 100);
            }
            // The template placeholders are filled in turn, and the speed string goes into
            // {pitch}. The spoken text is escaped with SecurityElement.Escape so characters such
            // as & and < do not break the markup; "A&B" becomes "A&amp;B".
            return _ssml.Replace("{voice}", _voiceName)
                .Replace("{style}", reStyle)
                .Replace("{mood}", reMood)
                .Replace("{pitch}", reSpeed)
                .Replace("{speech}", System.Security.SecurityElement.Escape(text));
        }
        // PPT插入音频
        private async void SpeechPpt(object sender, EventArgs e)
        {
            // _text comes from GetReadText, so when a Word application object is also present the
            // text is taken from Word, while the audio still goes to PowerPoint.
            GetReadText();
            if (string.IsNullOrEmpty(_text.Trim()))
            {
                CToast.Alert("请选中包含表提取的内容！\n请选中文本框或占位符！", "LANSAREL-朗读");
                return;
            }
            // 如果有选中形状
            if (Globals.PPTApp.ActiveWindow.Selection.Type == PpSelectionType.ppSelectionShapes)
            {
                // The selection is checked again because the audio is placed on the active slide.
                // Passing a path in a new temporary folder makes TextSpeechSynthesizer write there
                // and open no Explorer window.
                var shape = Globals.PPTApp.ActiveWindow.Selection.ShapeRange[1];
                if (shape.HasTextFrame == MsoTriState.msoFalse)
                {
                    CToast.Alert("请选中文本框或占位符！", "LANSAREL-朗读");
                    return;
                }
                var shapeText = shape.TextFrame.TextRange.Text;
                var path = BKFile.CreateTempDir() + "\\temp.mp3";
                await TextSpeechSynthesizer(path);
                // AddMediaObject2 embeds the file rather than linking it, saves it with the
                // document, and places it at 100, 100 on the slide shown in the active window.
                Globals.PPTApp.ActiveWindow.View.Slide.Shapes.AddMediaObject2(path,
                    MsoTriState.msoFalse, MsoTriState.msoTrue, 100, 100);
                path = null;
            }
            else
            {
                CToast.Alert("请选中形状！", "LANSAREL-朗读");
            }
        }
        // 合成并保存为音频文件
        private async void Read(object sender, EventArgs e)
        {
            // Uses the same empty check as SpeechPpt. The null path tells TextSpeechSynthesizer to
            // create a timestamped temporary file and show it in Explorer.
            GetReadText();
            if (string.IsNullOrEmpty(_text.Trim()))
            {
                CToast.Alert("请选中包含表提取的内容！\n请选中文本框或占位符！", "LANSAREL-朗读");
                return;
            }
            await TextSpeechSynthesizer(null);
        }
        // 文转语音
        private async Task TextSpeechSynthesizer(string savePath)
        {
            // Repeats the key check of CreateSpeechSynthesizer but builds its own configuration
            // and synthesizer, so the shared SpeechSynthesizer field is left untouched.
            _subkey = Ini.Gets(StringLookup.cdw(-2064133466), StringLookup.cdw(-2064133480), string.Empty);
            if (string.IsNullOrEmpty(_subkey))
            {
                CToast.Alert("未设置朗读服务订阅密钥，请前往无界AI-设置-基础设置-进行设置！", "LANSAREL-朗读");
                return;
            }
            var config = SpeechConfig.FromSubscription(_subkey, _region);
            config.OutputFormat = (OutputFormat)8;
            // 如果保存为文件的话，设置输出流地址
            string audioFile;
            if (savePath == null)
            {
                // 临时文件名
                var time = DateTime.Now;
                // The name carries the current time to the second and sits in the folder returned
                // by BKFile.CreateTempDir.
                var fileName = "\\temp_" + time.ToString("yyyy_MM_dd_HH_mm_ss") + ".mp3";
                audioFile = BKFile.CreateTempDir() + fileName;
            }
            else
            {
                audioFile = savePath;
            }
            // Output goes to the file, not the speaker, and all of _text is synthesized in one
            // request rather than in chunks.
            var fileOutput = AudioConfig.FromWavFileOutput(audioFile);
            var synthesizer = new SpeechSynthesizer(config, fileOutput);
            // 转语音
            _ = await synthesizer.SpeakSsmlAsync(ReplaceLanguage(_text));
            if (savePath == null)
            {
                // Explorer opens with the new file selected by the /select switch, but only for
                // files this method named itself.
                Process.Start(@"C:\Windows\SysWOW64\explorer.exe", "/select," + audioFile);
            }
            // The local synthesizer is disposed once speaking completes.
            synthesizer.Dispose();
        }

        /// <summary>
        /// components is never assigned in InitializeComponent, so it stays null.
        /// </summary>
        private IContainer components = null;
        private Select selectVoice;
        private Select selectStyle;
        private Slider sliderSpeed;
        private System.Windows.Forms.Label labelVoice;
        private System.Windows.Forms.Label labelStyle;
        private System.Windows.Forms.Label labelSpeed;
        private Select selectMood;
        private System.Windows.Forms.Label labelMood;
        private AntdUI.Button btnStart;
        private AntdUI.Button btnRead;
        private Progress progress;
        private AntdUI.Button btnPPTC;
        private PageHeader pageHeader;
        private AntdUI.Button btnClose;

        /// <summary>
        /// Because components stays null, disposal passes straight to the base window.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed 400 by 300 layout. The speed slider spans 50 to 200, with marks every
        /// 25, and starts at 100. btnStart, btnPPTC and btnRead are wired to BtnStar_Click,
        /// SpeechPpt and Read. The progress control sits in almost the same place as btnStart.
        /// Speech_Load and Speech_FormClosing are hooked up here too.
        /// </summary>
        private void InitializeComponent()
        {
            var sliderMarkItem1 = new SliderMarkItem();
            var sliderMarkItem2 = new SliderMarkItem();
            var sliderMarkItem3 = new SliderMarkItem();
            var sliderMarkItem4 = new SliderMarkItem();
            var sliderMarkItem5 = new SliderMarkItem();
            var sliderMarkItem6 = new SliderMarkItem();
            var sliderMarkItem7 = new SliderMarkItem();
            selectVoice = new Select();
            selectStyle = new Select();
            sliderSpeed = new Slider();
            labelVoice = new System.Windows.Forms.Label();
            labelStyle = new System.Windows.Forms.Label();
            labelSpeed = new System.Windows.Forms.Label();
            selectMood = new Select();
            labelMood = new System.Windows.Forms.Label();
            btnStart = new AntdUI.Button();
            btnRead = new AntdUI.Button();
            progress = new Progress();
            btnPPTC = new AntdUI.Button();
            pageHeader = new PageHeader();
            btnClose = new AntdUI.Button();
            pageHeader.SuspendLayout();
            SuspendLayout();
            // 
            // selectVoice
            // 
            selectVoice.Location = new System.Drawing.Point(89, 56);
            selectVoice.Name = StringLookup.cdw(-2064144851);
            selectVoice.Radius = 2;
            selectVoice.Size = new System.Drawing.Size(250, 30);
            selectVoice.TabIndex = 1;
            selectVoice.Text = StringLookup.cdw(-2064131471);
            selectVoice.SelectedValueChanged += SelectVoice_SelectedValueChanged;
            // 
            // selectStyle
            // 
            selectStyle.Location = new System.Drawing.Point(89, 95);
            selectStyle.Name = StringLookup.cdw(-2064144861);
            selectStyle.Radius = 2;
            selectStyle.Size = new System.Drawing.Size(250, 30);
            selectStyle.TabIndex = 2;
            selectStyle.SelectedValueChanged += SelectStyle_SelectedIndexChanged;
            // 
            // sliderSpeed
            // 
            sliderSpeed.Dots = true;
            sliderSpeed.FillHover = System.Drawing.Color.FromArgb(22, 119, 255);
            sliderSpeed.LineSize = 2;
            sliderSpeed.Location = new System.Drawing.Point(89, 170);
            sliderMarkItem1.Value = 50;
            sliderMarkItem2.Value = 75;
            sliderMarkItem3.Value = 100;
            sliderMarkItem4.Value = 125;
            sliderMarkItem5.Value = 150;
            sliderMarkItem6.Value = 175;
            sliderMarkItem7.Value = 200;
            sliderSpeed.Marks.Add(sliderMarkItem1);
            sliderSpeed.Marks.Add(sliderMarkItem2);
            sliderSpeed.Marks.Add(sliderMarkItem3);
            sliderSpeed.Marks.Add(sliderMarkItem4);
            sliderSpeed.Marks.Add(sliderMarkItem5);
            sliderSpeed.Marks.Add(sliderMarkItem6);
            sliderSpeed.Marks.Add(sliderMarkItem7);
            sliderSpeed.MaxValue = 200;
            sliderSpeed.MinValue = 50;
            sliderSpeed.Name = StringLookup.cdw(-2064144879);
            sliderSpeed.ShowValue = true;
            sliderSpeed.Size = new System.Drawing.Size(250, 23);
            sliderSpeed.TabIndex = 3;
            sliderSpeed.Text = StringLookup.cdw(-2064144879);
            sliderSpeed.Value = 100;
            sliderSpeed.ValueChanged += SliderSpeed_ValueChanged;
            // 
            // labelVoice
            // 
            labelVoice.AutoSize = true;
            labelVoice.Location = new System.Drawing.Point(30, 65);
            labelVoice.Name = StringLookup.cdw(-2064135163);
            labelVoice.Size = new System.Drawing.Size(41, 12);
            labelVoice.TabIndex = 4;
            labelVoice.Text = StringLookup.cdw(-2064144889);
            // 
            // labelStyle
            // 
            labelStyle.AutoSize = true;
            labelStyle.Location = new System.Drawing.Point(42, 104);
            labelStyle.Name = StringLookup.cdw(-2064134987);
            labelStyle.Size = new System.Drawing.Size(29, 12);
            labelStyle.TabIndex = 5;
            labelStyle.Text = StringLookup.cdw(-2064144652);
            // 
            // labelSpeed
            // 
            labelSpeed.AutoSize = true;
            labelSpeed.Location = new System.Drawing.Point(42, 175);
            labelSpeed.Name = StringLookup.cdw(-2064135031);
            labelSpeed.Size = new System.Drawing.Size(29, 12);
            labelSpeed.TabIndex = 6;
            labelSpeed.Text = StringLookup.cdw(-2064144657);
            // 
            // selectMood
            // 
            selectMood.Location = new System.Drawing.Point(89, 134);
            selectMood.Name = StringLookup.cdw(-2064144670);
            selectMood.Radius = 2;
            selectMood.Size = new System.Drawing.Size(250, 30);
            selectMood.TabIndex = 7;
            selectMood.SelectedValueChanged += SelectType_SelectedIndexChanged;
            // 
            // labelMood
            // 
            labelMood.AutoSize = true;
            labelMood.Location = new System.Drawing.Point(42, 143);
            labelMood.Name = StringLookup.cdw(-2064133857);
            labelMood.Size = new System.Drawing.Size(29, 12);
            labelMood.TabIndex = 8;
            labelMood.Text = StringLookup.cdw(-2064144688);
            // 
            // btnStart
            // 
            btnStart.Location = new System.Drawing.Point(44, 218);
            btnStart.Margin = new Padding(0);
            btnStart.Name = StringLookup.cdw(-2064133685);
            btnStart.Radius = 2;
            btnStart.Size = new System.Drawing.Size(80, 30);
            btnStart.TabIndex = 9;
            btnStart.Text = "开始朗读";
            btnStart.WaveSize = 0;
            btnStart.Click += BtnStar_Click;
            // 
            // btnRead
            // 
            btnRead.Location = new System.Drawing.Point(258, 218);
            btnRead.Margin = new Padding(9);
            btnRead.Name = StringLookup.cdw(-2064144693);
            btnRead.Radius = 2;
            btnRead.Size = new System.Drawing.Size(80, 30);
            btnRead.TabIndex = 10;
            btnRead.Text = StringLookup.cdw(-2064144711);
            btnRead.WaveSize = 0;
            btnRead.Click += Read;
            // 
            // progress
            // 
            progress.Back = System.Drawing.Color.FromArgb(250, 250, 250);
            progress.ContainerControl = this;
            progress.Fill = System.Drawing.Color.FromArgb(33, 150, 243);
            progress.Location = new System.Drawing.Point(42, 216);
            progress.Name = StringLookup.cdw(-2064134800);
            progress.Radius = 2;
            progress.Shape = TShapeProgress.Round;
            progress.Size = new System.Drawing.Size(92, 34);
            progress.StepGap = 1;
            progress.Steps = 1;
            progress.TabIndex = 13;
            progress.Text = StringLookup.cdw(-2064173081);
            progress.TextUnit = StringLookup.cdw(-2064173081);
            progress.UseSystemText = true;
            progress.ValueRatio = 5F;
            // 
            // btnPPTC
            // 
            btnPPTC.Location = new System.Drawing.Point(151, 218);
            btnPPTC.Margin = new Padding(9);
            btnPPTC.Name = StringLookup.cdw(-2064144732);
            btnPPTC.Radius = 2;
            btnPPTC.Size = new System.Drawing.Size(80, 30);
            btnPPTC.TabIndex = 14;
            btnPPTC.Tag = StringLookup.cdw(-2064144742);
            btnPPTC.Text = StringLookup.cdw(-2064144767);
            btnPPTC.WaveSize = 0;
            btnPPTC.Click += SpeechPpt;
            // 
            // pageHeader
            // 
            pageHeader.CancelButton = true;
            pageHeader.CloseSize = 30;
            pageHeader.Controls.Add(btnClose);
            pageHeader.DividerShow = true;
            pageHeader.Dock = DockStyle.Top;
            pageHeader.Location = new System.Drawing.Point(0, 0);
            pageHeader.MaximizeBox = false;
            pageHeader.MinimizeBox = false;
            pageHeader.Name = StringLookup.cdw(-2064134816);
            pageHeader.Size = new System.Drawing.Size(400, 40);
            pageHeader.TabIndex = 24;
            pageHeader.Text = StringLookup.cdw(-2064144528);
            // 
            // btnClose
            // 
            btnClose.Anchor = AnchorStyles.Right;
            btnClose.ForeColor = System.Drawing.Color.FromArgb(255, 87, 34);
            btnClose.Ghost = true;
            btnClose.IconPosition = TAlignMini.None;
            btnClose.IconRatio = 1F;
            btnClose.IconSize = new System.Drawing.Size(20, 20);
            btnClose.IconSvg = StringLookup.cdw(-2064134849);
            btnClose.Location = new System.Drawing.Point(365, 5);
            btnClose.Name = StringLookup.cdw(-2064134874);
            btnClose.Radius = 15;
            btnClose.Size = new System.Drawing.Size(30, 30);
            btnClose.TabIndex = 22;
            btnClose.WaveSize = 0;
            btnClose.Click += BtnClose_Click;
            // 
            // Speech
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            ClientSize = new System.Drawing.Size(400, 300);
            ControlBox = false;
            Controls.Add(pageHeader);
            Controls.Add(btnPPTC);
            Controls.Add(btnStart);
            Controls.Add(progress);
            Controls.Add(btnRead);
            Controls.Add(labelMood);
            Controls.Add(selectMood);
            Controls.Add(labelSpeed);
            Controls.Add(labelStyle);
            Controls.Add(labelVoice);
            Controls.Add(sliderSpeed);
            Controls.Add(selectStyle);
            Controls.Add(selectVoice);
            Margin = new Padding(9);
            MaximizeBox = false;
            MaximumSize = new System.Drawing.Size(400, 300);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(400, 300);
            Name = StringLookup.cdw(-2064144551);
            Resizable = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = StringLookup.cdw(-2064144551);
            FormClosing += Speech_FormClosing;
            Load += Speech_Load;
            pageHeader.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
#pragma warning restore // 启用编译器警告
