namespace SDRSharp.Radio
{
    /// <summary>
    /// Stored as an int by plug-ins (018, 038): keep this order.
    /// </summary>
    public enum DetectorType
    {
        NFM,
        WFM,
        AM,
        DSB,
        LSB,
        USB,
        CW,
        RAW,
        SAM
    }

    /// <summary>
    /// Stored as an int by 018: keep this order.
    /// </summary>
    public enum WindowType
    {
        BlackmanHarris4,
        BlackmanHarris7,
        Youssef
    }

    /// <summary>
    /// The stages of the host's stream where a hook can be registered, in the order a block passes
    /// them. 012 registers its recorder as (ProcessorType)11: the audio at the end of the chain.
    /// </summary>
    public enum ProcessorType
    {
        RawIQ,
        DecimatedAndFilteredIQ,
        FMMPX,
        DemodulatorOutput,
        FilteredAudioOutput = 11
    }

    public enum BlockMode
    {
        None,
        BlockingRead
    }
}
