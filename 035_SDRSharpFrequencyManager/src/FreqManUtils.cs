/*
 * Keeps one shared reference to the assembly that contains this code.
 */
using System.Reflection;

namespace SDRSharp.FrequencyManager
{
    public static class FreqManUtils
    {
        /// <summary>
        /// Set when the class is first used, and callers can reassign it.
        /// </summary>
        public static Assembly UnmanagedDLLAssemblyVer = Assembly.GetExecutingAssembly();
    }
}
