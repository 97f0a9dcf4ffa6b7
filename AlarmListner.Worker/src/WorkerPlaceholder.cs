namespace AlarmListner.Worker
{
    /// <summary>
    /// Empty type with only a default constructor; nothing in the shown code depends on it.
    /// </summary>
    public class WorkerPlaceholder
    {
        public WorkerPlaceholder() { }
    }
}
