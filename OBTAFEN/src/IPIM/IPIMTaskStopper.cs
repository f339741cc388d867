namespace IPIM
{
    /// <summary>
    /// Stops the task that a session started, without handing out the task itself.
    /// </summary>
    public interface IPIMTaskStopper
    {
        void Stop();
    }
}
