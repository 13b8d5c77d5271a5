/*
 * Speaks text through the system speech synthesizer, which the plugin uses when it is set not to
 * play sound files. One synthesizer is shared by all instances. It is set up once in the static
 * constructor with the default audio device, full volume and the configured rate.
 */
using System;
using System.Speech.Synthesis;
using Get.Plugin.VoiceOrdersNumber.Properties;
using Resto.Front.Api;

namespace Get.Plugin.VoiceOrdersNumber
{
    public class SpeakerProvider : IDisposable
    {
        private static readonly SpeechSynthesizer SpeechSynthesizer;

        static SpeakerProvider()
        {
            SpeechSynthesizer = new SpeechSynthesizer();
            SpeechSynthesizer.SetOutputToDefaultAudioDevice();
            SpeechSynthesizer.SelectVoice("Microsoft Irina Desktop");
            SpeechSynthesizer.Volume = 100;
            SpeechSynthesizer.Rate = Settings.Default.SpeechRate;
            
        }
        public static void Speak(string phraseToSay)
        {
            try
            {
                // Speak blocks until the phrase finishes. Failures are logged and shown to the
                // user instead of propagating into the caller's notification handler.
                SpeechSynthesizer.Speak(phraseToSay);
            }
            catch (Exception exception)
            {
                PluginContext.Log.Error($"Got {exception.GetType()} in {nameof(Speak)}", exception);
                PluginContext.Operations.AddErrorMessage("Ошибка, при попытке озвучить заказ.", VoiceOrdersNumberPlugin.Sender);
            }
        }

        public void Dispose()
        {
            SpeechSynthesizer?.Dispose();
        }
    }
}
