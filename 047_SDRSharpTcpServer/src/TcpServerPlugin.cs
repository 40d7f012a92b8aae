/*
 * Plugs the TCP server into the host by registering an audio processor on the demodulator output
 * and giving that processor to the server panel. On close, the panel saves its settings and then
 * stops the server.
 */
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;
	
namespace SDRSharp.TcpServer
{
	public unsafe class TcpServerPlugin : ISharpPlugin
	{
		private const string _displayName = "TCP Server";
		
		private ISharpControl _control;
		private AudioProcessor _audioProcessor;
		private ServerPanel _guiControl;
		
		public string DisplayName
		{
			get
			{
				return _displayName;
			}
		}
		
		public UserControl Gui
		{
			get
			{
				return _guiControl;
			}
		}
		
		public void Initialize(ISharpControl control)
		{
			_control = control;
			_audioProcessor = new AudioProcessor();
			// Hooking the demodulator output means the processor receives demodulated audio
			// samples.
			_control.RegisterStreamHook(_audioProcessor, ProcessorType.DemodulatorOutput);
			_guiControl = new ServerPanel(_audioProcessor, _control);
		}
		
		public void Close()
		{
			_guiControl.StoreSettings();
			_guiControl.StopServer();
		}
	}
}
