/*
 * Declares callback signatures that report a changed resolution, multiplier or rotation direction,
 * plus enums listing the resolution and multiplier values.
 */
namespace SDRSharp.TuningKnob
{
    public delegate void ResolutionChangedEventHandler(ResolutionType Resolution);
    public delegate void MultiplierChangedEventHandler(Multiplyer Multiplier);
    public delegate void RotationDirectionEventHandler(EncoderDirectionType Direction);

    public enum ResolutionType
    {
        Hz, kHz, MHz , GHz , CUSTOM
    }

    public enum Multiplyer
    {
        X1 , X10 , X100
    }
}
