using SDRSharp.Radio;

namespace SDRSharp.CoChannelCanceller
{
    /// <summary>
    /// A co-channel canceller on the host's IQ stream, as the plug-in and its panel drive it.
    /// </summary>
    public interface ICoChannelProcessor : IIQProcessor
    {
        double CoChannelOffset { get; set; }

        double CoChannelBandwidth { get; set; }

        double IFOffset { get; set; }

        float Sensitivity { get; set; }

        bool IsLocked { get; }

        void Reset();
    }

    /// <summary>
    /// A canceller with carrier removal, integration and anti-fading (AM).
    /// </summary>
    public interface IExtendedCoChannelProcessor : ICoChannelProcessor
    {
        bool RemoveCarrier { get; set; }

        float AntiFading { get; set; }

        float Integration { get; set; }
    }
}
