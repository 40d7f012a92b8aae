/*
 * Wraps an AutoResetEvent behind Set and WaitOne, and forwards work items to the shared .NET
 * thread pool.
 */
using System.Threading;

namespace SDRSharp.Radio
{
    /// <summary>
    /// An auto-reset event: WaitOne returns once per Set.
    /// </summary>
    public sealed class SharpEvent
    {
        private readonly AutoResetEvent _event;

        public SharpEvent(bool initialState)
        {
            _event = new AutoResetEvent(initialState);
        }

        public void Set()
        {
            _event.Set();
        }

        /// <summary>
        /// Blocks with no timeout until a Set, so it returns true.
        /// </summary>
        public bool WaitOne()
        {
            return _event.WaitOne();
        }
    }

    public static class DSPThreadPool
    {
        public static void QueueUserWorkItem(WaitCallback callback)
        {
            ThreadPool.QueueUserWorkItem(callback);
        }
    }
}
