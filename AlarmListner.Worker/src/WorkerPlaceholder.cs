namespace AlarmListner.Worker
{
    /// <summary>
    /// Empty type with only a default constructor; nothing in the code depends on it.
    /// </summary>
    public class WorkerPlaceholder
    {
        public WorkerPlaceholder() { }
    }
}
