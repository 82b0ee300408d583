/*
 * Client-side proxy for the remote DeliveryTerminalService. The constructor binds four operations
 * to RemoteMethodCaller instances with ordered argument names and types: fetching all terminals
 * for a revision, saving one terminal, and setting a terminal's deleted or registered flag. Each
 * operation is exposed as a CreateCall form, a callback form with error and result handlers, and a
 * Task form with async state and an optional timeout. All three forms reuse the same caller and
 * argument order, and the readonly callers are the only state.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using System.Runtime.Serialization; using System.Xml;

using System.Threading.Tasks;
using Brarovo.Framework.Common.Streams;namespace Brarovo.Data.V3
{
    /// <summary>
    /// Internal, like its constructor, so outside this assembly the class is reachable only as
    /// IDeliveryTerminalService.
    /// </summary>
    internal class DeliveryTerminalService : IDeliveryTerminalService
    {
        private readonly RemoteMethodCaller getAllDeliveryTerminalsCaller;
        private readonly RemoteMethodCaller saveDeliveryTerminalCaller;
        private readonly RemoteMethodCaller setDeliveryTerminalDeletedCaller;
        private readonly RemoteMethodCaller setDeliveryTerminalRegisteredCaller;

        internal DeliveryTerminalService()
        {
            this.getAllDeliveryTerminalsCaller = new RemoteMethodCaller("DeliveryTerminalService", "getAllDeliveryTerminals");
            // The revision is a non-nullable Int32, unlike the nullable Guid ids of the other
            // operations, so a value is always supplied.
            this.getAllDeliveryTerminalsCaller.AddArg("revision", typeof(Int32)); 
            this.saveDeliveryTerminalCaller = new RemoteMethodCaller("DeliveryTerminalService", "saveDeliveryTerminal");
            // The terminal is registered as ByValue<DeliveryTerminal>, and every
            // SaveDeliveryTerminal overload takes that wrapper type, not a bare DeliveryTerminal.
            this.saveDeliveryTerminalCaller.AddArg("terminal", typeof(ByValue<DeliveryTerminal>)); 
            // The deleted and registered setters share one shape, a nullable Guid id followed by
            // one Boolean. Sending a flag through the wrong one of the two would still compile.
            this.setDeliveryTerminalDeletedCaller = new RemoteMethodCaller("DeliveryTerminalService", "setDeliveryTerminalDeleted");
            this.setDeliveryTerminalDeletedCaller.AddArg("deliveryTerminalId", typeof(Nullable<Guid>)); 
            this.setDeliveryTerminalDeletedCaller.AddArg("deleted", typeof(Boolean)); 
            this.setDeliveryTerminalRegisteredCaller = new RemoteMethodCaller("DeliveryTerminalService", "setDeliveryTerminalRegistered");
            this.setDeliveryTerminalRegisteredCaller.AddArg("deliveryTerminalId", typeof(Nullable<Guid>)); 
            this.setDeliveryTerminalRegisteredCaller.AddArg("registered", typeof(Boolean)); 
        }

        /// <summary>
        /// The revision is the only value sent, and the result is typed as an ICollection of
        /// DeliveryTerminal.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.ICollection<DeliveryTerminal>> GetAllDeliveryTerminals(Int32 revision)
        {
            return this.getAllDeliveryTerminalsCaller.CreateCall<System.Collections.Generic.ICollection<DeliveryTerminal>>(revision);
        }

        public IServiceMethodCall<object> SaveDeliveryTerminal(ByValue<DeliveryTerminal> terminal)
        {
            return this.saveDeliveryTerminalCaller.CreateCall<object>(terminal);
        }

        public IServiceMethodCall<object> SetDeliveryTerminalDeleted(Nullable<Guid> deliveryTerminalId, Boolean deleted)
        {
            return this.setDeliveryTerminalDeletedCaller.CreateCall<object>(deliveryTerminalId, deleted);
        }

        public IServiceMethodCall<object> SetDeliveryTerminalRegistered(Nullable<Guid> deliveryTerminalId, Boolean registered)
        {
            return this.setDeliveryTerminalRegisteredCaller.CreateCall<object>(deliveryTerminalId, registered);
        }

        /// <summary>
        /// The null deserialization context is passed here without the cast used in the other
        /// services, leaving its type to overload resolution.
        /// </summary>
        public void GetAllDeliveryTerminals(int revision, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<DeliveryTerminal>> resultHandler)
        {
            getAllDeliveryTerminalsCaller.CallAsync<System.Collections.Generic.ICollection<DeliveryTerminal>>(new object[] { revision }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Save, delete and register yield no value, so they use the non-generic CallAsync with a
        /// parameterless Action.
        /// </summary>
        public void SaveDeliveryTerminal(ByValue<DeliveryTerminal> terminal, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            saveDeliveryTerminalCaller.CallAsync(new object[] { terminal }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The id goes first and the deleted flag second, matching the constructor.
        /// </summary>
        public void SetDeliveryTerminalDeleted(Nullable<Guid> deliveryTerminalId, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            setDeliveryTerminalDeletedCaller.CallAsync(new object[] { deliveryTerminalId, deleted }, resultHandler, errorHandler, null);
        }

        public void SetDeliveryTerminalRegistered(Nullable<Guid> deliveryTerminalId, bool registered, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            setDeliveryTerminalRegisteredCaller.CallAsync(new object[] { deliveryTerminalId, registered }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The requestTimeout defaults to null when omitted, and the Task from Call is returned
        /// without being awaited.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<DeliveryTerminal>> GetAllDeliveryTerminals(int revision, object asyncState, TimeSpan? requestTimeout = default)
        {
            return getAllDeliveryTerminalsCaller.Call<System.Collections.Generic.ICollection<DeliveryTerminal>>(new object[] { revision }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Result-less operations return Task&lt;object&gt; in this form.
        /// </summary>
        public System.Threading.Tasks.Task<object> SaveDeliveryTerminal(ByValue<DeliveryTerminal> terminal, object asyncState, TimeSpan? requestTimeout = default)
        {
            return saveDeliveryTerminalCaller.Call<object>(new object[] { terminal }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> SetDeliveryTerminalDeleted(Nullable<Guid> deliveryTerminalId, bool deleted, object asyncState, TimeSpan? requestTimeout = default)
        {
            return setDeliveryTerminalDeletedCaller.Call<object>(new object[] { deliveryTerminalId, deleted }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Keeps the id-then-flag order shared with the other two register overloads.
        /// </summary>
        public System.Threading.Tasks.Task<object> SetDeliveryTerminalRegistered(Nullable<Guid> deliveryTerminalId, bool registered, object asyncState, TimeSpan? requestTimeout = default)
        {
            return setDeliveryTerminalRegisteredCaller.Call<object>(new object[] { deliveryTerminalId, registered }, asyncState, requestTimeout);
        }


    }
}
