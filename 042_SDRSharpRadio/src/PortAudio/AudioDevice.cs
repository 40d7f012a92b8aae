/*
 * Lists the PortAudio devices that have channels in one direction, each with its device index, its
 * name and whether it is the system default for that direction.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SDRSharp.Radio.PortAudio
{
    public enum DeviceDirection
    {
        Input,
        Output
    }

    public unsafe class AudioDevice
    {
        public int Index { get; private set; }

        public string Name { get; private set; }

        public bool IsDefault { get; private set; }

        /// <summary>
        /// The devices that have channels in that direction; empty where there is no sound system.
        /// </summary>
        public static List<AudioDevice> GetDevices(DeviceDirection direction)
        {
            var result = new List<AudioDevice>();
            if (!PortAudioAPI.Initialize())
            {
                return result;
            }
            // The default index is compared with each device index below, so at most one listed
            // device is marked default.
            var defaultIndex = direction == DeviceDirection.Input ? PortAudioAPI.Pa_GetDefaultInputDevice() : PortAudioAPI.Pa_GetDefaultOutputDevice();
            var count = PortAudioAPI.Pa_GetDeviceCount();
            for (var i = 0; i < count; i++)
            {
                var info = PortAudioAPI.Pa_GetDeviceInfo(i);
                // Only the channel count of the asked direction matters, so a device with both
                // inputs and outputs appears in both lists.
                var channels = direction == DeviceDirection.Input ? info->maxInputChannels : info->maxOutputChannels;
                if (channels > 0)
                {
                    result.Add(new AudioDevice { Index = i, Name = Marshal.PtrToStringAnsi(info->name), IsDefault = i == defaultIndex });
                }
            }
            return result;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
