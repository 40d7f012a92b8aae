namespace SDRSharp.ShortWaveInfo
{
    /// <summary>
    /// A schedule line of the panel's Schedules list, which nothing fills yet.
    /// </summary>
    public class ScheduleEntry
    {
    }
}
