// Stand-in for the HotkeyListener library (global hotkeys through Windows): a keyboard device.
// Hotkeys are registered by their text ("Ctrl + Shift + E"); Press plays a key chord and raises
// HotkeyPressed when the chord is registered. A hotkey's text is "Ctrl + Alt + Shift + key".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace WK.Libraries.HotkeyListenerNS
{
    public class Hotkey
    {
        public Keys Modifiers { get; }
        public Keys KeyCode { get; }

        /// <summary>A chord as "Ctrl + Shift + E" (Control, Alt, Shift and any key name).</summary>
        public Hotkey(string keys)
        {
            foreach (string part in keys.Split('+').Select(p => p.Trim()))
            {
                switch (part.ToLowerInvariant())
                {
                    case "ctrl": case "control": Modifiers |= Keys.Control; break;
                    case "alt": Modifiers |= Keys.Alt; break;
                    case "shift": Modifiers |= Keys.Shift; break;
                    default: KeyCode = (Keys)Enum.Parse(typeof(Keys), part, true); break;
                }
            }
        }

        public override string ToString() => string.Join(" + ", new[] { Keys.Control, Keys.Alt, Keys.Shift }
            .Where(m => Modifiers.HasFlag(m)).Select(m => m == Keys.Control ? "Ctrl" : m.ToString()).Concat(new[] { KeyCode.ToString() }));
        public override bool Equals(object obj) => obj is Hotkey other && other.Modifiers == Modifiers && other.KeyCode == KeyCode;
        public override int GetHashCode() => (int)(Modifiers | KeyCode);
    }

    public class HotkeyEventArgs : EventArgs
    {
        public Hotkey Hotkey { get; internal set; }
    }

    public class HotkeyListener
    {
        private readonly List<Hotkey> hotkeys = new List<Hotkey>();
        public event EventHandler<HotkeyEventArgs> HotkeyPressed;

        public void Add(Hotkey hotkey)
        {
            if (!hotkeys.Contains(hotkey)) hotkeys.Add(hotkey);
        }

        /// <summary>The keyboard: a chord pressed; a registered one raises HotkeyPressed.</summary>
        public bool Press(string keys)
        {
            var hotkey = new Hotkey(keys);
            if (!hotkeys.Contains(hotkey)) return false;
            HotkeyPressed?.Invoke(this, new HotkeyEventArgs { Hotkey = hotkey });
            return true;
        }
    }
}
