/*
 * Registers a fixed set of keyboard shortcuts with one shared HotkeyListener and routes each press
 * to a formatting preset or to the writing helper. Register adds every string in Keys as a Hotkey
 * and subscribes HotkeyListener_Pressed. The handler switches on the pressed key's text and calls
 * Auto2Real.MenSetType with a preset index, several shortcuts sharing one index.
 */
using System.Collections.Generic;
using WK.Libraries.HotkeyListenerNS;

namespace Library.Word
{
    /// <summary>
    /// 快捷键
    /// </summary>
    public class HotKeys
    {

        /// <summary>
        /// One listener for the whole process; Register adds the keys to it and attaches the
        /// handler.
        /// </summary>
        public static HotkeyListener HotkeyListener = new HotkeyListener();
        /// <summary>
        /// The handler's case labels use these same strings, so a key is acted on only when its
        /// Hotkey text equals one of them exactly, spacing included.
        /// </summary>
        public static List<string> Keys = new List<string>()
        {
            "Ctrl + E",
            "Ctrl + M",
            "Ctrl + N",
            "Ctrl + P",

            "Ctrl + Shift + E",
            "Ctrl + Shift + M",
            "Ctrl + Alt + M",
            "Ctrl + Shift + N",
            "Ctrl + Shift + P",
            "Ctrl + Shift + J",
            "Ctrl + Shift + K",

            "Ctrl + Alt + N",
            "Ctrl + Alt + E",
        };

        /// <summary>
        /// 注册全部快捷键及其处理
        /// </summary>
        internal static void Register()
        {
            Keys.ForEach(key => HotkeyListener.Add(new Hotkey(key)));
            // Removing before adding keeps a single subscription when Register is called more than
            // once.
            HotkeyListener.HotkeyPressed -= HotkeyListener_Pressed;
            HotkeyListener.HotkeyPressed += HotkeyListener_Pressed;
        }

        /// <summary>
        /// async void so the event handler can await the writing helper; a key whose text matches
        /// no case does nothing.
        /// </summary>
        private static async void HotkeyListener_Pressed(object sender, HotkeyEventArgs e)
        {
            var key = e.Hotkey.ToString();
            switch (key)
            {
                case "Ctrl + E":
                    {
                        Auto2Real.MenSetType(0);
                        break;
                    }
                case "Ctrl + M":
                    {
                        Auto2Real.MenSetType(1);
                        break;
                    }
                case "Ctrl + N":
                    {
                        Auto2Real.MenSetType(2);
                        break;
                    }
                case "Ctrl + P":
                    {
                        Auto2Real.MenSetType(3);
                        break;
                    }
                case "Ctrl + Shift + E":
                    {
                        Auto2Real.MenSetType(4);
                        break;
                    }
                case "Ctrl + Shift + M":
                    {
                        Auto2Real.MenSetType(5);
                        break;
                    }
                // These Shift variants reuse indexes 2 and 3 of Ctrl + N and Ctrl + P, and the J
                // and K variants below repeat 4 and 5.
                case "Ctrl + Shift + N":
                    {
                        Auto2Real.MenSetType(2);
                        break;
                    }
                case "Ctrl + Shift + P":
                    {
                        Auto2Real.MenSetType(3);
                        break;
                    }
                case "Ctrl + Shift + J":
                    {
                        Auto2Real.MenSetType(4);
                        break;
                    }
                case "Ctrl + Shift + K":
                    {
                        Auto2Real.MenSetType(5);
                        break;
                    }
                case "Ctrl + Alt + E":
                    {
                        await ZhiNengXieZuo.XieZuo(string.Empty);
                        break;
                    }
            }


        }
    }
}
