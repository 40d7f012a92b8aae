/*
 * Checks the command channel that plug-ins of one program share through PluginsComProxy. A command
 * set on any proxy reaches every proxy's callback, the sender's own included, and reaches them in
 * the order the commands were set. Available commands are listed without duplicates. A command set
 * on a worker thread is delivered on the thread that created a proxy, once that thread pumps its
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.PluginsCom;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The command channel between the plug-ins of one program.
    /// </summary>
    public class PluginsComTests
    {
        [Fact]
        public void CommandSetThroughOneProxyReachesEveryProxyAndTheCommandsAreListed()
        {
            var tracker = new List<string>();
            var recorder = new List<string>();
            var trackerProxy = new PluginsComProxy(tracker.Add);
            // The same callback is built from an explicit delegate of the proxy's own type, so
            // both constructor forms are exercised.
            var recorderProxy = new PluginsComProxy(new PluginsComProxy.NewCommandAvailable(recorder.Add));
            trackerProxy.AddAvailableCommands("radio_frequency_Hz<");
            recorderProxy.AddAvailableCommands("test_recorder_Start");
            // Adding the same command twice must leave it listed once, as the Single check below
            // requires.
            recorderProxy.AddAvailableCommands("test_recorder_Start");

            trackerProxy.SetCommand("test_recorder_Start");
            recorderProxy.SetCommand("radio_frequency_Hz<100500000>");

            Assert.Equal(new[] { "test_recorder_Start", "radio_frequency_Hz<100500000>" }, recorder);
            // The tracker proxy receives its own command too, not only those set through the
            // recorder proxy.
            Assert.Equal(new[] { "test_recorder_Start", "radio_frequency_Hz<100500000>" }, tracker);
            var commands = trackerProxy.GetAvailableCommands();
            Assert.Contains("radio_frequency_Hz<", commands);
            Assert.Single(commands, c => c == "test_recorder_Start");
        }

        [Fact]
        public void CommandSetOnAnotherThreadArrivesOnTheThreadOfThePanel()
        {
            // Creating a control installs the Windows Forms synchronization context on this
            // thread, and the proxy made after it is expected to deliver here.
            using (new Control())
            {
                var thread = Thread.CurrentThread;
                Thread arrived = null;
                var proxy = new PluginsComProxy(command => arrived = Thread.CurrentThread);
                var sender = new Thread(() => new PluginsComProxy(command => { }).SetCommand("test_command"));
                sender.Start();
                sender.Join();
                // Nothing has arrived even after the sender finished, so delivery is posted to
                // this thread and not made on the sender's.
                Assert.Null(arrived);
                for (var i = 0; i < 50 && arrived == null; i++)
                {
                    // Pumping for up to 50 × 10 ms = 0.5 s lets the posted delivery run.
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                Assert.Same(thread, arrived);
                // Keeps the receiving proxy reachable until the check, so it cannot be collected
                // before delivery.
                GC.KeepAlive(proxy);
            }
        }
    }
}
