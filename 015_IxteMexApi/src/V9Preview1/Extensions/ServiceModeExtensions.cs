/*
 * Converts the cash server's routine to the API service mode: CASH_SERVER becomes Standalone and
 * ORDER_SERVER becomes Server.
 */
using BrarovoAutomation = IxteMex.Api.Data.Organization;
using Brarovo.CashServer.Services.Core;
using System.ComponentModel;

namespace IxteMex.Api.V9Preview1.Extensions
{
    /// <summary>
    /// Расширения для типа <see cref="CashServerRoutine"/>.
    /// </summary>
    internal static class ServiceModeExtensions
    {
        /// <summary>
        /// Преобразует <see cref="CashServerRoutine"/> в <see cref="BrarovoAutomation.ServiceMode"/>.
        /// </summary>
        /// <param name="source">Значение для преобразования.</param>
        /// <returns>Результат преобразования.</returns>
        internal static BrarovoAutomation.ServiceMode ToApiServiceMode(this CashServerRoutine source)
        {
            switch (source)
            {
                case CashServerRoutine.CASH_SERVER:
                    return BrarovoAutomation.ServiceMode.Standalone;

                case CashServerRoutine.ORDER_SERVER:
                    return BrarovoAutomation.ServiceMode.Server;

                default:
                    // Any other routine value throws InvalidEnumArgumentException with the
                    // argument name, the raw integer value and the enum type. A new routine
                    // therefore needs its own case before it can be reported through the API.
                    throw new InvalidEnumArgumentException(nameof(source), (int)source, typeof(CashServerRoutine));
            }
        }
    }
}
