namespace ZentaTia.Views
{
    /// <summary>
    /// Whether the monitoring page has built its charts yet.
    /// </summary>
    public enum MonitoringPageStatus
    {
        Unselect = 0,
        Initialize,
    }
}
