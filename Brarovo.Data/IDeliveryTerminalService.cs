/*
 * Declares server calls for delivery terminal records: fetching all terminals for a given
 * revision, saving one wrapped in ByValue, and setting its deleted and registered flags by id.
 * Each appears in a Task form with asyncState and optional requestTimeout, an IServiceMethodCall
 * form and a callback form with AsyncErrorHandler and result Action.
 */
using Brarovo.Data;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface IDeliveryTerminalService
    {
        /// <summary>
        /// The revision is a plain int supplied on every call, so the caller has to hold the
        /// revision value it passes. Terminals come back as an ICollection&lt;DeliveryTerminal&gt;.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<DeliveryTerminal>> GetAllDeliveryTerminals(int revision, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<System.Collections.Generic.ICollection<DeliveryTerminal>> GetAllDeliveryTerminals(int revision);

        void GetAllDeliveryTerminals(int revision, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<DeliveryTerminal>> resultHandler);


        System.Threading.Tasks.Task<object> SaveDeliveryTerminal(ByValue<DeliveryTerminal> terminal, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<object> SaveDeliveryTerminal(ByValue<DeliveryTerminal> terminal);

        void SaveDeliveryTerminal(ByValue<DeliveryTerminal> terminal, AsyncErrorHandler errorHandler, Action resultHandler);


        /// <summary>
        /// Deleted and registered are separate bool flags, each set by its own call with the same
        /// id-plus-bool shape.
        /// </summary>
        System.Threading.Tasks.Task<object> SetDeliveryTerminalDeleted(Nullable<System.Guid> deliveryTerminalId, bool deleted, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<object> SetDeliveryTerminalDeleted(Nullable<System.Guid> deliveryTerminalId, bool deleted);

        void SetDeliveryTerminalDeleted(Nullable<System.Guid> deliveryTerminalId, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler);


        System.Threading.Tasks.Task<object> SetDeliveryTerminalRegistered(Nullable<System.Guid> deliveryTerminalId, bool registered, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<object> SetDeliveryTerminalRegistered(Nullable<System.Guid> deliveryTerminalId, bool registered);

        void SetDeliveryTerminalRegistered(Nullable<System.Guid> deliveryTerminalId, bool registered, AsyncErrorHandler errorHandler, Action resultHandler);
    }
}
