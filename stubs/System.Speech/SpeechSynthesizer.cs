// Stand-in for the framework's System.Speech, whose speech engine and sound device are not on
// Mono: it holds the members the plugin calls and writes each phrase out instead of speaking it.
namespace System.Speech.Synthesis
{
    public sealed class SpeechSynthesizer : IDisposable
    {
        public int Volume { get; set; }
        public int Rate { get; set; }

        public void SetOutputToDefaultAudioDevice()
        {
        }

        public void SelectVoice(string name)
        {
        }

        public void Speak(string textToSpeak)
        {
            Console.WriteLine(textToSpeak);
        }

        public void Dispose()
        {
        }
    }
}
