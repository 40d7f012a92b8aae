/*
 * Provides static logging entry points that take a zone name, or an on/off flag, and a message.
 * Every method body is empty, so no message is written and ZoneEnebled returns false for any zone.
 */
using System.Collections.Generic;

namespace CS.RLog
{
    internal static class RLog
    {
        private static readonly List<string> LogZones = [ZONE_AORIQ, ZONE_DEV, ZONE_PANEL];
        private const string ModuleName = "SDRSharp.PRISATRO";
        private const string PipeName = "prisatro_iq_receiver_LogMessage_pipe";
        public const string ZONE_AORIQ = "ZONE_AORIQ";
        public const string ZONE_DEV = "ZONE_DEV";
        public const string ZONE_PANEL = "ZONE_PANEL";


        static public void WriteLog(bool enables, string message)
        {
        }
        static public void WriteLog(string zone_name, string message)
        {
        }

        static public bool ZoneEnebled(string zone_name)
        {
            return (false);
        }
        static public void InitRLog()
        {
        }
    }
}
