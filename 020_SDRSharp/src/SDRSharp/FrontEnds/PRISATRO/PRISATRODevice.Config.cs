using System;

namespace SDRSharp.FrontEnds.PRISATRO
{
    public unsafe partial class PRISATRODevice
    {
        private delegate int ListReader(IntPtr dev, uint* buf, uint len);

        /// <summary>
        /// Reads the antennas and preamp/attenuator values the device offers at the tuned
        /// frequency. A list the device does not give stays null, which lets any value through.
        /// </summary>
        private void ReadDeviceConfig()
        {
            _selectableAntennas = ReadList(NativeMethods.prisatro_get_antennas);
            _selectablePreampAttenuators = ReadList(NativeMethods.prisatro_get_amp_attenuators);
        }

        private uint[] ReadList(ListReader read)
        {
            uint length;
            if (read(_dev, &length, 0) != 0 || length == 0)
            {
                return null;
            }
            var list = new uint[length];
            fixed (uint* p = list)
            {
                read(_dev, p, length);
            }
            return list;
        }
    }
}
