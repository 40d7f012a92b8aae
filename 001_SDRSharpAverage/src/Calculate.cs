/*
 * Defines a subclass of FFT that adds nothing beyond a constructor calling the base one.
 */
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.Average
{
    public class Calculate : FFT
    {
        public Calculate() : base()
        {
        }
    }
}
