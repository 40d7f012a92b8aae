using SDRSharp.APCO;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The APCO plug-in joined to the host's control, with the plain decoder stand-in (no voice).
    /// </summary>
    public class APCOTests : DigitalVoiceTests<APCOPlugin>
    {
        public APCOTests() : base("apco", "isApcoLabel", "SDRSharp.APCO.dll", "apco_full.dll")
        {
        }
    }
}
