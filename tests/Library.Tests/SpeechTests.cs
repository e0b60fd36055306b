/*
 * Opens the speech window from a Word host, reads its voice list and start button, and checks that
 * nothing is synthesized.
 */
using System.Linq;
using Library.Forms;
using Xunit;

namespace Library.Tests
{
    public class SpeechTests
    {
        [Fact]
        public void The_speech_window_opens_with_its_voices_and_reads_nothing_without_a_key()
        {
            using (var host = new Host("第一句。第二句！\n", word: true))
            {
                Speech speech = null;
                (int voices, string started) = (0, null);
                Host.OnWindow<Speech>(window =>
                {
                    speech = window;
                    // The topmost select lists the voices, 31 of them here.
                    voices = Host.Controls(window).OfType<AntdUI.Select>().OrderBy(s => s.Top).First().Items.Count;
                    AntdUI.Button start = Host.Controls(window).OfType<AntdUI.Button>().First(b => b.Text == "开始朗读");
                    start.PerformClick();
                    // The button keeps its start text after the click, since reading never begins.
                    started = start.Text;
                    window.Close();
                });
                host.Click("Button_Speech");
                Assert.Equal((31, "开始朗读"), (voices, started));
                // No subscription key (its settings names are hidden strings): nothing is synthesized.
                Assert.Null(speech.SpeechSynthesizer);
            }
        }
    }
}
