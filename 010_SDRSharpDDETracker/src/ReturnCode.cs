namespace SDRSharp.DDETracker
{
    /// <summary>
    /// What DdeClient.TryConnect returns: 0 when the conversation is established, else an error
    /// code.
    /// </summary>
    public enum ReturnCode
    {
        Ok = 0
    }
}
