namespace SDRSharp.ModePresets
{
    /// <summary>
    /// One named preset. Each Use flag decides whether the values after it are applied, so a preset
    /// can change only some receiver settings.
    /// </summary>
    public class SDRSharpSettings
    {
        /// <summary>
        /// Public fields with initializers are what XmlSerializer writes and reads; a field missing
        /// from the file keeps the default shown here.
        /// </summary>
        public int presetNumber;
        public string Name = "";

        /// <summary>
        /// Detector type
        /// </summary>
        public bool UseDetector;
        public int Detector;

        /// <summary>
        /// Filter bandwidth
        /// </summary>
        public bool UseFilterBandwidth;
        public int FilterBandwidth = 12500;

        /// <summary>
        /// Squelch settings
        /// </summary>
        public bool UseSquelch;
        public bool SquelchEnable;
        public int SquelchThreshold = 50;

        /// <summary>
        /// Stepsize
        /// </summary>
        public bool UseStepSize;
        public int Stepsize = 12500;

        /// <summary>
        /// Frequency changes
        /// </summary>
        public bool UseFrequency;
        /// <summary>
        /// In hertz, so 415000000 is 415 MHz; long is needed because frequencies above about 2.1
        /// GHz overflow int.
        /// </summary>
        public long Frequency = 415000000;
        /// <summary>
        /// When true the frequency is taken as the centre rather than the tuned frequency.
        /// </summary>
        public bool FrequencyAsCenter;

        /// <summary>
        /// Snap changes
        /// </summary>
        public bool UseSnap;
        public bool SnapEnabled;

        /// <summary>
        /// FmStereo changes
        /// </summary>
        public bool UseFmStereo;
        public bool FmStereoEnabled;

        /// <summary>
        /// Cw changes
        /// </summary>
        public bool UseCwShift;
        public int CwShift = 1000;

        /// <summary>
        /// Filter order changes
        /// </summary>
        public bool UseFilterOrder;
        public int FilterOrder = 1000;

        /// <summary>
        /// Agc changes
        /// </summary>
        public bool UseAgc;
        public bool AgcEnabled;
        public int AgcThreshold = -65;
        public int AgcDecay = 500;
        public bool AgcHang;
        public int AgcSlope;

        /// <summary>
        /// Zoom changes
        /// </summary>
        public bool UseZoom;
        public int Zoom;
    }
}
