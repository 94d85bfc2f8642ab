/*
 * Wraps a Symbol audio controller to play fixed beep tones. The constructor runs InitializeAudio,
 * which shows a device-selection form and builds a standard or simulated controller from the
 * chosen device. Each play method then sets the beeper volume before calling PlayAudio with a
 * duration and frequency. Every method swallows exceptions, so if no controller was created, later
 * calls quietly do nothing. Dispose releases the controller.
 */
using System;

using Symbol.Audio;
using Symbol.StandardForms;

namespace DorroTix
{
    public class Audio:IDisposable
    {
        private const int ErrorBeepDuration = 200;
        private const int BeepDuration = 1000;
        private const int SuccessDuration = 1000;

        private const int ErroFrequency = 7000;
        private const int BeepFrequency = 2670;
        private const int SuccessFrequency = 5000;

        private const int BeepVolume = 2;
        private const int ErrorBeepVolume = 3;
        private const int SuccessBeepVolume = 1;

        /// <summary>
        /// Stays null until InitializeAudio picks a device, and also stays null when that device's
        /// audio type matches neither case in the switch.
        /// </summary>
        Symbol.Audio.Controller MyAudioController = null;
        
        /// <summary>
        /// Constructor called when form created from MainForm
        /// </summary>
        public Audio()
        {
            try
            {
                InitializeAudio();
            }
            catch (Exception e)
            {	
            }			
        }

        internal void InitializeAudio()
        {
            try
            {
                // Create the SelectDevice form to allow the user to select a device.
                Device device = (Device)SelectDevice.Select(Controller.Title, Device.AvailableDevices);

                // If no devices are available, no dialog will be displayed.
                if ( device == null ) 
                    return;

                // Only the STANDARD and SIMULATED types produce a controller; any other type
                // leaves the field null.
                switch (device.AudioType)
            {
                case AudioType.STANDARD: 
                    // Create a Standard Audio Controller
                    MyAudioController = new StandardAudio(device);
                    break;
                case AudioType.SIMULATED:
                    // Create a Simulated Audio Controller
                    MyAudioController = new SimulatedAudio(device);
                    break;
            }
            }
            catch (Exception e)
            {
            }
	    }

        public void PlayRFIDBeep()
        {
            try
            {
                MyAudioController.BeeperVolume = BeepVolume;
                MyAudioController.PlayAudio(BeepDuration, BeepFrequency);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// The volume, duration and frequency go straight to the controller without any range
        /// check.
        /// </summary>
        public void PlayBeepEx(int Volume, int Duration, int Frequency)
        {
            try
            {
                MyAudioController.BeeperVolume = Volume;
                MyAudioController.PlayAudio(Duration, Frequency);
            }
            catch (Exception e)
            {
            }
        }

        public void PlayErrorBeep()
        {
            try
            {
                // The volume is set once before the loop, so all three error tones play at this
                // level.
                MyAudioController.BeeperVolume = ErrorBeepVolume;

                // Repeat the error sound 3 times
                for (int i = 0; i < 3; i++)
                    MyAudioController.PlayAudio(ErrorBeepDuration, ErroFrequency);
            }
            catch (Exception e)
            {
            }
	    }

        public void PlaySuccessBeep()
        {
            try
            {
                MyAudioController.BeeperVolume = SuccessBeepVolume;
                MyAudioController.PlayAudio(SuccessDuration, SuccessFrequency);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// If no controller was ever created, the call throws inside the try and is ignored.
        /// </summary>
        public void Dispose()
        {
            try
            {
                MyAudioController.Dispose();
            }
            catch (Exception e)
            {
            }
        }
    }
}
