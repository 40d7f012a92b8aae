using System;
using System.Collections.Generic;
using System.Threading;

namespace SDRSharp.PluginsCom
{
    /// <summary>
    /// The command channel between the plug-ins of one program. Each plug-in makes a proxy with
    /// its command callback and names the commands it answers; a command set through any proxy
    /// reaches the callback of every proxy (the setter's own too, so a plug-in can run its own
    /// commands, as 010's scheduler does). A command is its name, with an argument written as
    /// "name&lt;argument&gt;".
    /// </summary>
    public class PluginsComProxy
    {
        public delegate void NewCommandAvailable(string command);

        private static readonly object Sync = new object();

        /// <summary>
        /// Held weakly: a proxy lives as long as the plug-in that keeps it.
        /// </summary>
        private static readonly List<WeakReference> Proxies = new List<WeakReference>();

        private static readonly List<string> Commands = new List<string>();

        private readonly NewCommandAvailable _callback;
        private readonly SynchronizationContext _context;
        private readonly Thread _thread;

        public PluginsComProxy(NewCommandAvailable callback)
        {
            _callback = callback;
            // A command set on another thread reaches the callback on the thread that made the
            // proxy (a panel's own), where it may touch its controls.
            _context = SynchronizationContext.Current;
            _thread = Thread.CurrentThread;
            lock (Sync)
            {
                Proxies.RemoveAll(p => !p.IsAlive);
                Proxies.Add(new WeakReference(this));
            }
        }

        /// <summary>
        /// Names one command this plug-in answers; the list is offered to the others.
        /// </summary>
        public void AddAvailableCommands(string command)
        {
            lock (Sync)
            {
                if (!Commands.Contains(command))
                {
                    Commands.Add(command);
                }
            }
        }

        /// <summary>
        /// Every command the plug-ins of this program answer.
        /// </summary>
        public List<string> GetAvailableCommands()
        {
            lock (Sync)
            {
                return new List<string>(Commands);
            }
        }

        /// <summary>
        /// Sends the command to every plug-in's callback.
        /// </summary>
        public void SetCommand(string command)
        {
            List<PluginsComProxy> targets = new List<PluginsComProxy>();
            lock (Sync)
            {
                foreach (var reference in Proxies)
                {
                    if (reference.Target is PluginsComProxy proxy)
                    {
                        targets.Add(proxy);
                    }
                }
            }
            foreach (var proxy in targets)
            {
                proxy.Deliver(command);
            }
        }

        private void Deliver(string command)
        {
            if (_callback == null)
            {
                return;
            }
            if (_context != null && Thread.CurrentThread != _thread)
            {
                _context.Post(state => _callback(command), null);
            }
            else
            {
                _callback(command);
            }
        }
    }
}
