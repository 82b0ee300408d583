namespace Brarovo.CashServer.Sync
{
    internal sealed partial class StateSynchronizationClient<TService, TState, TRevision>
        where TService : class
    {
        /// <summary>
        /// Marks a client behaviour whose state depends on the back-office (RMS) data: its requests
        /// carry the RMS revision the client has.
        /// </summary>
        public interface IRmsRevisionDependent
        {
        }
    }
}
