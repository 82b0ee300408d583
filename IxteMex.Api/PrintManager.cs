/*
 * Exposes the print manager core resolved from the DI container. The resolving lambda is handed to
 * LazyObject, so the container is not consulted at type initialization.
 */
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;

namespace IxteMex.Api
{
    /// <summary>
    /// Печать данных
    /// </summary>
    public static class PrintManager
    {
        private static readonly LazyObject<IPrintManagerCore> cachedInstance = new(() => DiHelper.Container.Resolve<IPrintManagerCore>());

        /// <summary>
        /// Печать данных
        /// </summary>
        public static IPrintManagerCore Instance => cachedInstance.Value;
    }
}
