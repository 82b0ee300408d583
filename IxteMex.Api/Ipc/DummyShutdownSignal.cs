namespace IxteMex.Api.Ipc
{
    /// <summary>
    /// Stands for a host whose shutdown channel could not be reached: the request is dropped and the
    /// caller's timeout then kills the process.
    /// </summary>
    internal sealed class DummyShutdownSignal : IShutdownSignal
    {
        public void Shutdown()
        {
            // Nothing to signal: no channel was connected.
        }
    }
}
