namespace Brarovo.CashServer.Sync
{
    internal sealed partial class StateSynchronizationServer<TState, TRevision>
    {
        /// <summary>
        /// Marks a server behaviour whose state depends on the back-office (RMS) data: a request
        /// made with an older RMS revision than the server's is failed with a mismatch.
        /// </summary>
        public interface IRmsRevisionDependent
        {
        }
    }
}
