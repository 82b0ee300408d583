/*
 * Declares workload lookups for delivery terminals, either one terminal at a time or a collection
 * at once, in Task, IServiceMethodCall and callback forms.
 */
using Brarovo.Data;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface IDeliveryTerminalWorkloadService
    {
        System.Threading.Tasks.Task<DeliveryTerminalWorkload> GetDeliveryTerminalWorkload(DeliveryTerminal deliveryTerminal, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<DeliveryTerminalWorkload> GetDeliveryTerminalWorkload(DeliveryTerminal deliveryTerminal);

        void GetDeliveryTerminalWorkload(DeliveryTerminal deliveryTerminal, AsyncErrorHandler errorHandler, Action<DeliveryTerminalWorkload> resultHandler);


        /// <summary>
        /// The batch form returns a Dictionary keyed by Guid, so results are matched to the input
        /// terminals by key rather than by position. Duplicate keys cannot appear in the result.
        /// </summary>
        System.Threading.Tasks.Task<Dictionary<System.Guid, DeliveryTerminalWorkload>> GetDeliveryTerminalsWorkload(System.Collections.Generic.ICollection<DeliveryTerminal> deliveryTerminals, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<Dictionary<System.Guid, DeliveryTerminalWorkload>> GetDeliveryTerminalsWorkload(System.Collections.Generic.ICollection<DeliveryTerminal> deliveryTerminals);

        void GetDeliveryTerminalsWorkload(System.Collections.Generic.ICollection<DeliveryTerminal> deliveryTerminals, AsyncErrorHandler errorHandler, Action<Dictionary<System.Guid, DeliveryTerminalWorkload>> resultHandler);
    }
}
