/*
 * Declares queries for delivery durations in minutes: courier and self-service durations for one
 * DeliveryTerminal, and a batch lookup for many terminals at once, each in call-object, callback
 * and Task forms.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    public interface ITerminalDeliveryDurationService
    {
        /// <summary>
        /// The single-terminal results are long? rather than long, so a call can complete with no
        /// duration value.
        /// </summary>
        IServiceMethodCall<long?> GetCourierDeliveryDurationInMinutes(DeliveryTerminal deliveryTerminal);

        /// <summary>
        /// The batch form returns a dictionary keyed by Guid with one TerminalDeliveryDuration per
        /// entry, so a caller reads each result by key instead of making one call per terminal.
        /// </summary>
        IServiceMethodCall<Dictionary<Guid, TerminalDeliveryDuration>> GetDeliveryTerminalsDurationInMinutes(ICollection<DeliveryTerminal> deliveryTerminals);

        IServiceMethodCall<long?> GetSelfServiceDeliveryDurationInMinutes(DeliveryTerminal deliveryTerminal);

        void GetCourierDeliveryDurationInMinutes(DeliveryTerminal deliveryTerminal, AsyncErrorHandler errorHandler, Action<long?> resultHandler);

        void GetDeliveryTerminalsDurationInMinutes(ICollection<DeliveryTerminal> deliveryTerminals, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, TerminalDeliveryDuration>> resultHandler);

        void GetSelfServiceDeliveryDurationInMinutes(DeliveryTerminal deliveryTerminal, AsyncErrorHandler errorHandler, Action<long?> resultHandler);

        System.Threading.Tasks.Task<long?> GetCourierDeliveryDurationInMinutes(DeliveryTerminal deliveryTerminal, object asyncState, System.TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<Dictionary<Guid, TerminalDeliveryDuration>> GetDeliveryTerminalsDurationInMinutes(ICollection<DeliveryTerminal> deliveryTerminals, object asyncState, System.TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<long?> GetSelfServiceDeliveryDurationInMinutes(DeliveryTerminal deliveryTerminal, object asyncState, System.TimeSpan? requestTimeout = null);
    }
}
