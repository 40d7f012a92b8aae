using System;
using System.Windows.Forms;
using SDRSharp.Radio;

namespace SDRSharp.Common
{
    public enum PluginPosition
    {
        Top,
        Bottom,
        Left,
        Right,
        ToolBar
    }

    /// <summary>
    /// Generic so one delegate shape serves each sample event-args type.
    /// </summary>
    public delegate void SamplesAvailableDelegate<ArgsType>(object sender, ArgsType e);

    public sealed class ComplexSamplesEventArgs : EventArgs
    {
        public int Length { get; set; }

        /// <summary>
        /// Count of samples lost before this buffer, kept unsigned so it is never negative.
        /// </summary>
        public ulong DroppedSamples { get; set; }

        /// <summary>
        /// Raw pointer into the producer's buffer holding Length complex samples; it is unmanaged,
        /// so a handler must not keep it past the callback or read beyond Length.
        /// </summary>
        public unsafe Complex* Buffer { get; set; }
    }

    public sealed class ByteSamplesEventArgs : EventArgs
    {
        public int Length { get; set; }

        /// <summary>
        /// Raw byte pointer valid only during the callback, holding Length bytes.
        /// </summary>
        public unsafe byte* Buffer { get; set; }
    }

    public sealed class TimeSpanEventArgs : EventArgs
    {
        public TimeSpan Span { get; set; }
    }

    public interface IExtendedNameProvider
    {
        String Category { get; }
        String MenuItemName { get; }
    }

    public interface ISharpPlugin
    {
        void Initialize(ISharpControl control);
        void Close();

        UserControl Gui { get; }
        String DisplayName { get; }

    }

    // When the plugin has a big GUI, or many submenus, it may have to take time to load them only when
    // the plugin is accessed. In this case the plugin implements this interface
    public interface ICanLazyLoadGui
    {
        // This is the call the main application must make when the plugin is selected
        void LoadGui();
    }

    public interface IMustLoadGui
    {
        /// <summary>
        /// When true, the host must load the panel rather than defer it.
        /// </summary>
        bool LoadNeeded { get; }
    }

    public interface ISupportSettings
    {
        void LoadSettings();
        void SaveSettings();
    }
    
    public interface ISupportStatus
    {
        public bool IsActive { get; }
    }

    public interface IVFOTracker
    {
        public Double RelativeVFOFrequency { get; set; }
    }

    public interface IPreferedDockPosition
    {
        public DockStyle DockPosition { get; }
    }
}
