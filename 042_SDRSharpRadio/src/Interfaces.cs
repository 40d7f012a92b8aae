using System;
using System.Windows.Forms;

namespace SDRSharp.Radio
{
    public interface IBaseProcessor
    {
        bool Enabled { get; set; }
    }

    public interface IStreamProcessor : IBaseProcessor
    {
        double SampleRate { get; set; }
    }

    /// <summary>
    /// A hook on an audio stage: processes the block in place.
    /// </summary>
    public unsafe interface IRealProcessor : IStreamProcessor
    {
        void Process(float* buffer, int length);
    }

    /// <summary>
    /// A hook on an IQ stage: processes the block in place.
    /// </summary>
    public unsafe interface IIQProcessor : IStreamProcessor
    {
        void Process(Complex* buffer, int length);
    }

    /// <summary>
    /// The front-end's IQ blocks, handed to the host as they arrive.
    /// </summary>
    public unsafe delegate void SamplesAvailableDelegate(IFrontendController sender, Complex* data, int length);

    public interface IFrontendController
    {
        void Open();
        void Close();
        void Start(SamplesAvailableDelegate callback);
        void Stop();
    }

    public interface IIQStreamController
    {
        double Samplerate { get; }
    }

    public interface ITunableSource
    {
        long Frequency { get; set; }
    }

    public interface IFrontendOffset
    {
        int Offset { get; }
    }

    public interface IControlAwareObject
    {
        void SetControl(object control);
    }

    public interface ISpectrumProvider
    {
        float UsableSpectrumRatio { get; }
    }

    public interface IConfigurationPanelProvider
    {
        UserControl Gui { get; }
    }

    public interface ISampleRateChangeSource
    {
        event EventHandler SampleRateChanged;
    }
}
