// Stand-in for the host program's "open IQ file" step: hands a file to the WAV player front-end.
using System.Reflection;

namespace SDRSharp.Host
{
    internal static class IQFile
    {
        public static void Open(object source, string fileName)
        {
            var open = source.GetType().GetMethod("OpenFile", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
            open?.Invoke(source, new object[] { fileName });
        }
    }
}
