using System.ComponentModel;
using System.Windows.Forms;
using SDRSharp.PanView;
using SDRSharp.Radio;

namespace SDRSharp.Common
{
    /// <summary>
    /// The host as the plug-ins see it: its tuning, demodulator, audio and display state, the
    /// stream hooks, and PropertyChanged with the member's name on every change ("StartRadio" and
    /// "StopRadio" when the radio starts and stops).
    /// </summary>
    public interface ISharpControl : INotifyPropertyChanged
    {
        long Frequency { get; set; }
        long CenterFrequency { get; set; }
        bool CenterFrequencyIsLocked { get; set; }
        long FrequencyShift { get; set; }
        bool FrequencyShiftEnabled { get; set; }
        int StepSize { get; set; }
        bool SnapToGrid { get; set; }
        bool SourceIsTunable { get; }
        bool SourceIsComplex { get; }
        int IFOffset { get; }
        int RFBandwidth { get; }
        int RFDisplayBandwidth { get; }

        DetectorType DetectorType { get; set; }
        int FilterBandwidth { get; set; }
        int FilterOrder { get; set; }
        WindowType FilterType { get; set; }
        int CWShift { get; set; }
        bool FmStereo { get; set; }
        bool BypassDemodulation { get; }
        bool FilterAudio { get; set; }
        bool UnityGain { get; set; }
        bool UseAgc { get; set; }
        bool AgcHang { get; set; }
        int AgcThreshold { get; set; }
        int AgcDecay { get; set; }
        int AgcSlope { get; set; }
        bool SquelchEnabled { get; set; }
        int SquelchThreshold { get; set; }
        bool IsSquelchOpen { get; }

        int AudioGain { get; set; }
        bool AudioIsMuted { get; set; }
        double AudioSampleRate { get; }
        bool SwapIq { get; set; }
        bool IsPlaying { get; }

        int Zoom { get; set; }
        bool MarkPeaks { get; set; }
        bool UseTimeMarkers { get; set; }
        int FFTResolution { get; }
        float WAttack { get; }
        float WDecay { get; }
        float SAttack { get; }
        float SDecay { get; }
        float VisualSNR { get; }
        bool ThemeIsDark { get; }
        bool TuningStyleFreezed { get; set; }

        void StartRadio();
        void StopRadio();
        void SetFrequency(long frequency, bool onlyMoveCenterFrequency);
        void Perform();
        void InvalidateSpectrumGraphics();

        /// <summary>
        /// hook is an IIQProcessor on the IQ stages and an IRealProcessor on the audio stages.
        /// </summary>
        void RegisterStreamHook(object hook, ProcessorType processorType);
        void UnregisterStreamHook(object hook);
        void RegisterFrontControl(UserControl control, PluginPosition position);

        event CustomPaintEventHandler SpectrumAnalyzerCustomPaint;
        event CustomPaintEventHandler SpectrumAnalyzerBackgroundCustomPaint;
    }
}
