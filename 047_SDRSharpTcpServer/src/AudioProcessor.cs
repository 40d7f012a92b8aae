namespace SDRSharp.TcpServer
{
    /// <summary>
    /// The stream hook of the MPX output plug-in, under this plug-in's namespace: it hands each
    /// block of demodulated audio to the Player.
    /// </summary>
    public class AudioProcessor : SDRSharp.OutMPX.AudioProcessor
    {
    }
}
