/*
 * Plays prerecorded WAV announcements of order numbers from a folder beside the plugin assembly,
 * named by settings. The constructor checks once that the folder exists and throws if it does not.
 * Each PlaySound call checks the number range and the file, then plays synchronously, so the
 * caller waits until playback ends.
 */
using System;
using System.IO;
using System.Media;
using System.Reflection;
using Get.Plugin.VoiceOrdersNumber.Properties;

namespace Get.Plugin.VoiceOrdersNumber
{
    public class SoundPlayerProvider : IDisposable
    {
        private readonly string _soundsDirectory;
        private readonly SoundPlayer _soundPlayer;

        public SoundPlayerProvider()
        {
            // The folder is resolved relative to the assembly's directory, not the working
            // directory.
            _soundsDirectory = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Settings.Default.CustomSoundFolderName);
            if (!Directory.Exists(_soundsDirectory))
            {
                throw new DirectoryNotFoundException($"Directory '{_soundsDirectory}' with sound voice not found!");
            }
            _soundPlayer = new SoundPlayer();
        }

        public void PlaySound(int orderNumber)
        {
            if (orderNumber < 1 || orderNumber > 100)
            {
                throw new ArgumentOutOfRangeException(nameof(orderNumber), "Unsupported order number, must be between 1 and 100.");
            }

            // Files are named by order number, so order 7 maps to 7.wav in that folder.
            var soundfileName = Path.Combine(_soundsDirectory, orderNumber + ".wav");
            if(!File.Exists(soundfileName))
            {
                throw new FileNotFoundException($"Sound file '{soundfileName}' not found.");
            }

            _soundPlayer.SoundLocation = soundfileName;
            _soundPlayer.Load();
            _soundPlayer.PlaySync();
        }

        public void Dispose()
        {
            _soundPlayer?.Dispose();
        }
    }
}
