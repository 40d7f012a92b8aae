/*
 * Exposes the assembly holding this class through one static field.
 */
using System.Reflection;


namespace SDRSharp.Common
{
    public static class CommonUtils
    {

        /// <summary>
        /// Set once at type initialization; callers can still reassign it.
        /// </summary>
        public static Assembly UnmanagedDLLAssemblyVer = Assembly.GetExecutingAssembly();
    }
}
