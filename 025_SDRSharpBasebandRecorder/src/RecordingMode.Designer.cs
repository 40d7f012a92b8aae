namespace SDRSharp.BasebandRecorder
{
    using System.Windows.Forms;

    public enum RecordingMode
    {
        Baseband,
        Audio,
    }
}
