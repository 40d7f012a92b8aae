/*
 * Acts as the SDR# plugin entry point: it builds the panel and hooks four stream consumers into
 * the host. A CW audio processor and a virtual cable feeder take filtered audio, a CW IQ processor
 * takes decimated filtered IQ, and a direct recorder takes demodulator output. Each hook is set up
 * inside its own try, so a failing component is left null without stopping the others. Close
 * unhooks each component before it disposes of the panel.
 */
using System;
using System.Drawing.Drawing2D;
using System.Management;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.TortaNix
{
    public sealed class TortaNixPlugin : ISharpPlugin
    {
        private ISharpControl _control;
        private TortaNixPanel _panel;
        private CwAudioProcessor _cwProcessor;
        private CwIqProcessor _cwIqProcessor;
        private DirectAudioRecorder _directRecorder;
        private VirtualCableAudioFeeder _virtualCableFeeder;

        public TortaNixPlugin() { }

        public string DisplayName { get { return "Mes favoris"; } }
        /// <summary>
        /// Null until Initialize has run, and again after Close.
        /// </summary>
        public UserControl Gui { get { return _panel; } }

        public void Initialize(ISharpControl control)
        {
            _control = control;
            _panel = new TortaNixPanel(_control);

            try
            {
                _cwProcessor = new CwAudioProcessor(_panel);
                _control.RegisterStreamHook(_cwProcessor, ProcessorType.FilteredAudioOutput);
            }
            catch { _cwProcessor = null; }

            try
            {
                _cwIqProcessor = new CwIqProcessor(_panel);
                _control.RegisterStreamHook(_cwIqProcessor, ProcessorType.DecimatedAndFilteredIQ);
            }
            catch (Exception ex)
            {
                _cwIqProcessor = null;
                // Only the IQ hook reports its failure to the panel; the other hooks fail
                // silently.
                _panel.CwInputFailure = "Branchement IQ impossible : " + ex.Message;
            }

            try
            {
                _virtualCableFeeder = new VirtualCableAudioFeeder();
                _control.RegisterStreamHook(_virtualCableFeeder, ProcessorType.FilteredAudioOutput);
                // The panel gets the feeder only after the host has accepted its hook.
                _panel.AttachVirtualCableFeeder(_virtualCableFeeder);
            }
            catch { _virtualCableFeeder = null; }

            try
            {
                _directRecorder = new DirectAudioRecorder();
                ProcessorType directType = ProcessorType.FilteredAudioOutput;
                // Looks up the member by name, ignoring case. If the host's ProcessorType has no
                // such member, Parse throws, and the recorder stays on FilteredAudioOutput.
                try { directType = (ProcessorType)Enum.Parse(typeof(ProcessorType), "DemodulatorOutput", true); }
                catch { }
                _control.RegisterStreamHook(_directRecorder, directType);
                _panel.AttachDirectRecorder(_directRecorder);
            }
            catch { _directRecorder = null; }
        }

        public void Close()
        {
            // Every teardown step has its own try, so one failure does not skip the steps after
            // it. Recording stops before the hook is removed.
            try { if (_directRecorder != null) _directRecorder.StopRecording(); } catch { }
            try { if (_control != null && _directRecorder != null) _control.UnregisterStreamHook(_directRecorder); } catch { }
            _directRecorder = null;
            try { if (_control != null && _cwIqProcessor != null) _control.UnregisterStreamHook(_cwIqProcessor); } catch { }
            try { if (_cwIqProcessor != null) _cwIqProcessor.Reset(); } catch { }
            _cwIqProcessor = null;
            try { if (_control != null && _cwProcessor != null) _control.UnregisterStreamHook(_cwProcessor); } catch { }
            try { if (_cwProcessor != null) _cwProcessor.Shutdown(); } catch { }
            _cwProcessor = null;
            // The feeder is disabled first, then unhooked.
            try { if (_virtualCableFeeder != null) _virtualCableFeeder.Enabled = false; } catch { }
            try { if (_control != null && _virtualCableFeeder != null) _control.UnregisterStreamHook(_virtualCableFeeder); } catch { }
            _virtualCableFeeder = null;
            // The panel is shut down last, after every hook that was built with it has been
            // unregistered.
            if (_panel != null)
            {
                _panel.Shutdown();
                _panel.Dispose();
                _panel = null;
            }
            _control = null;
        }
    }
}
