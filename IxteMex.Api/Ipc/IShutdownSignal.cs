namespace IxteMex.Api.Ipc
{
    /// <summary>
    /// Asks a plugin host process to shut down; served by the host process over its shutdown channel.
    /// </summary>
    public interface IShutdownSignal
    {
        void Shutdown();
    }
}
