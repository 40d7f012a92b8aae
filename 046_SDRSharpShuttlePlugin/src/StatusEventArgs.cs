namespace SDRSharp.ShuttlePlugin
{
    /// <summary>
    /// Simple (weak) EventArgs derrived descendent for the custom status string ShuttlePlugin raises when
    /// one of the pluging event handlers is asked to do something
    /// It does no type or range checking
    /// </summary>
    public class StatusEventArgs : System.EventArgs
    {
        /// <summary>
        /// Constructor that takes the user-desired value to indicate something happened
        /// </summary>
        /// <param name="newStatus">The value the event can set as a custom status string</param>
        public StatusEventArgs(string newStatus)
        {
            // Stored as given, so null or empty passes straight to handlers. The setter is
            // private, so the value cannot change after construction.
            Status = newStatus;
        }

        /// <summary>
        /// Gets the string containing the custom message
        /// </summary>
        public string Status { get; private set; }
    }
}
