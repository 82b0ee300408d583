using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="ISynchronizedFrontEntity"/>.
    /// </summary>
    public static class SynchronizedFrontEntityExtensions
    {
        /// <summary>
        /// Whether the entity was last changed by another terminal.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public static bool IsLastChangedByOtherTerminal(this ISynchronizedFrontEntity entity)
        {
            // Compares against the terminal of this server's own local devices. The entity is
            // dereferenced without a null check.
            return entity.LastChangedTerminalId != ServiceFactory.Instance.LocalDevices.LocalTerminal.Id;
        }
    }
}
