// Stand-in for the Symbol device SDK's beeper and sound API (Symbol.Audio): Device, AudioType,
// Controller and its StandardAudio / SimulatedAudio kinds. There is no speaker: each beep and
// each wave file is written as one line to standard error, e.g.
//   beep 200 ms 7000 Hz volume 3
//   wave DRAGDROP.WAV
using System;

namespace Symbol.Audio
{
    public enum AudioType
    {
        STANDARD = 0,
        SIMULATED
    }

    /// <summary>
    /// An audio device, as listed by Device.AvailableDevices.
    /// </summary>
    public class Device
    {
        private static readonly Device[] mAvailable = { new Device(AudioType.STANDARD) };

        private AudioType mAudioType;

        internal Device(AudioType audioType)
        {
            mAudioType = audioType;
        }

        public static Device[] AvailableDevices
        {
            get { return (Device[])mAvailable.Clone(); }
        }

        public AudioType AudioType
        {
            get { return mAudioType; }
        }
    }

    public abstract class Controller : IDisposable
    {
        private Device mDevice;

        protected Controller(Device device)
        {
            mDevice = device;
        }

        /// <summary>
        /// Title for the device selection dialog.
        /// </summary>
        public static string Title
        {
            get { return "Audio"; }
        }

        public int BeeperVolume { get; set; }

        /// <summary>
        /// One beep of duration milliseconds at frequency hertz, at BeeperVolume.
        /// </summary>
        public void PlayAudio(int duration, int frequency)
        {
            WriteLine("beep " + duration + " ms " + frequency + " Hz volume " + BeeperVolume);
        }

        public void PlayWaveFile(string fileName)
        {
            WriteLine("wave " + fileName);
        }

        private static void WriteLine(string line)
        {
            try
            {
                Console.Error.WriteLine(line);
                Console.Error.Flush();
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
        }
    }

    public class StandardAudio : Controller
    {
        public StandardAudio(Device device) : base(device)
        {
        }
    }

    public class SimulatedAudio : Controller
    {
        public SimulatedAudio(Device device) : base(device)
        {
        }
    }
}
