// Stand-in for the host program's "open IQ file" step: hands a file to the WAV player front-end;
// a file it can't open throws the player's own exception.
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace SDRSharp.Host
{
    internal static class IQFile
    {
        public static void Open(object source, string fileName)
        {
            var open = source.GetType().GetMethod("OpenFile", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
            try
            {
                open?.Invoke(source, new object[] { fileName });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
