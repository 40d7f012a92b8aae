/*
 * Enumerates the encoder rotation directions Zero, Positive and Negative, which
 * RotationDirectionEventHandler passes to its subscribers.
 */
using System.Windows.Forms;

namespace SDRSharp.TuningKnob
{
    public enum EncoderDirectionType
    {
        Zero,
        Positive,
        Negative
    }
}
