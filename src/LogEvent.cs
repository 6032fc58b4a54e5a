/// <summary>
/// Log event class
/// </summary>
class LogEvent
{
    public string eventName;
    public string params1;

    /// <summary>
    /// Stores the event name and parameter string exactly as given, with no encoding.
    /// </summary>
    public LogEvent(string eventName, string params1)
    {
        this.eventName = eventName;
        this.params1 = params1;
    }
}
