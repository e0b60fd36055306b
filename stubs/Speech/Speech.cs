// Stand-in for the Microsoft.CognitiveServices.Speech SDK and its speech service, which cannot be
// had here: a synthesizer speaks the text of the SSML it is given with Debian's espeak-ng (voice
// language and prosody rate taken from the SSML), to a WAV file or to the sound device.
using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.CognitiveServices.Speech.Audio;

namespace Microsoft.CognitiveServices.Speech
{
    public enum OutputFormat { Simple = 0, Detailed = 1 }
    public enum ResultReason { Canceled = 1, SynthesizingAudioCompleted = 10 }

    public class SpeechConfig
    {
        public string SubscriptionKey { get; private set; }
        public string Region { get; private set; }
        public OutputFormat OutputFormat { get; set; }

        public static SpeechConfig FromSubscription(string subscriptionKey, string region)
        {
            if (string.IsNullOrEmpty(subscriptionKey)) throw new ArgumentNullException(nameof(subscriptionKey));
            return new SpeechConfig { SubscriptionKey = subscriptionKey, Region = region };
        }
    }

    public class SpeechSynthesisResult
    {
        public ResultReason Reason { get; internal set; }
        /// <summary>What espeak-ng said when it failed.</summary>
        public string ErrorDetails { get; internal set; }
    }

    public class SpeechSynthesizer : IDisposable
    {
        private readonly AudioConfig output;
        private Process speaking;

        public SpeechSynthesizer(SpeechConfig config, AudioConfig audioConfig = null)
        {
            // The config is ignored. No key or region is used, whereas the SDK connects to the
            // speech service with them.
            output = audioConfig;
        }

        /// <summary>Speaks the SSML's text: espeak-ng with the voice's language and the prosody rate.</summary>
        public Task<SpeechSynthesisResult> SpeakSsmlAsync(string ssml) => Task.Run(() =>
        {
            var (text, language, rate) = Read(ssml);
            // Only the language in the voice name picks the espeak-ng voice, so "zh-CN-…Neural"
            // gives cmn and a missing voice gives en. The service speaks with the named voice
            // itself.
            string voice = language.StartsWith("zh") ? "cmn" : language.Length > 0 ? language : "en";
            var info = new ProcessStartInfo("espeak-ng", $"-v {voice} -s {(int)(175 * (1 + rate / 100))}" + (output != null ? $" -w \"{output.FileName}\"" : "") + " --stdin")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardError = true,
            };
            using (var process = speaking = Process.Start(info))
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
                process.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
                process.StandardInput.Close();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                bool done = process.ExitCode == 0;
                return new SpeechSynthesisResult { Reason = done ? ResultReason.SynthesizingAudioCompleted : ResultReason.Canceled, ErrorDetails = done ? null : error };
            }
        });

        /// <summary>The text, the voice's language ("zh-CN" from "zh-CN-…Neural") and the rate in percent.</summary>
        internal static (string text, string language, double rate) Read(string ssml)
        {
            try
            {
                XElement root = XElement.Parse(ssml);
                string voice = (string)root.DescendantsAndSelf().FirstOrDefault(e => e.Name.LocalName == "voice")?.Attribute("name") ?? "";
                string rate = (string)root.DescendantsAndSelf().FirstOrDefault(e => e.Name.LocalName == "prosody")?.Attribute("rate") ?? "0%";
                // SSML also allows rate words such as "fast". These do not parse here and leave
                // the rate at 0, the normal 175 words a minute.
                double.TryParse(rate.TrimEnd('%'), out double percent);
                return (root.Value, string.Join("-", voice.Split('-').Take(2)).ToLowerInvariant(), percent);
            }
            catch (System.Xml.XmlException)
            {
                return (Regex.Replace(ssml, "<[^>]*>", ""), "", 0);
            }
        }

        public Task StopSpeakingAsync() => Task.Run(() =>
        {
            try { if (speaking != null && !speaking.HasExited) speaking.Kill(); }
            catch (InvalidOperationException) { }
        });

        public void Dispose() => StopSpeakingAsync().Wait();
    }
}

namespace Microsoft.CognitiveServices.Speech.Audio
{
    public class AudioConfig
    {
        public string FileName { get; private set; }
        public static AudioConfig FromWavFileOutput(string fileName) => new AudioConfig { FileName = fileName };
    }
}
