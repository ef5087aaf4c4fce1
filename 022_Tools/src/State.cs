namespace Tools
{
    /// <summary>
    /// Whether a timed <see cref="Sequence"/> is still running or has been stopped.
    /// </summary>
    public enum State
    {
        Start,
        Stop,
    }
}
