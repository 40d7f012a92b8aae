using System.Configuration;

namespace SDRSharp.TuningKnob.My
{
    /// <summary>
    /// The user settings the legacy MainPanel and Tuner_Knob_Remote keep (the project settings a
    /// VB project generates as My.Settings): the knob's resolution and the remote's resolution,
    /// both as the ResolutionType number, saved in the user's settings file by Save().
    /// </summary>
    internal sealed class MySettings : ApplicationSettingsBase
    {
        private static readonly MySettings defaultInstance = (MySettings)Synchronized(new MySettings());

        public static MySettings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int Resolution
        {
            get { return (int)this["Resolution"]; }
            set { this["Resolution"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public string RemoteResolution
        {
            get { return (string)this["RemoteResolution"]; }
            set { this["RemoteResolution"] = value; }
        }
    }

    internal static class MySettingsProperty
    {
        public static MySettings Settings
        {
            get { return MySettings.Default; }
        }
    }
}
