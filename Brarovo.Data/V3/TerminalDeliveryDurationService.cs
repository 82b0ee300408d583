#pragma warning disable 1591
namespace Brarovo.Data.V3
{
    using System;
    using System.Threading.Tasks;
    using System.ServiceModel;
    using System.Collections.Generic;
    /// <summary>
    /// Client proxy for terminal delivery durations: courier and self-service durations for one
    /// terminal, and durations for a set of terminals.
    /// </summary>
    internal class TerminalDeliveryDurationService : ITerminalDeliveryDurationService
    {
        private readonly RemoteMethodCaller getCourierDeliveryDurationInMinutesCaller;
        private readonly RemoteMethodCaller getDeliveryTerminalsDurationInMinutesCaller;
        private readonly RemoteMethodCaller getSelfServiceDeliveryDurationInMinutesCaller;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="TerminalDeliveryDurationService"/>
        /// </summary>
        internal TerminalDeliveryDurationService()
        {
            // The courier and self-service methods take the same single DeliveryTerminal argument,
            // but they map to different remote method names.
            this.getCourierDeliveryDurationInMinutesCaller = new RemoteMethodCaller("TerminalDeliveryDurationService", "getCourierDeliveryDurationInMinutes");
            this.getCourierDeliveryDurationInMinutesCaller.AddArg("deliveryTerminal", typeof(DeliveryTerminal));
            this.getDeliveryTerminalsDurationInMinutesCaller = new RemoteMethodCaller("TerminalDeliveryDurationService", "getDeliveryTerminalsDurationInMinutes");
            // Declared as ICollection, so any collection is accepted here. The result is keyed by
            // Guid.
            this.getDeliveryTerminalsDurationInMinutesCaller.AddArg("deliveryTerminals", typeof(ICollection<DeliveryTerminal>));
            this.getSelfServiceDeliveryDurationInMinutesCaller = new RemoteMethodCaller("TerminalDeliveryDurationService", "getSelfServiceDeliveryDurationInMinutes");
            this.getSelfServiceDeliveryDurationInMinutesCaller.AddArg("deliveryTerminal", typeof(DeliveryTerminal));
        }

        /// <summary>
        /// Calculates delivery time for courier for terminal
        /// </summary>
        /// <param name="deliveryTerminal">Delivery terminal</param>
        /// <returns>Watcher operation execute method call</returns>
        public IServiceMethodCall<System.Nullable<long>> GetCourierDeliveryDurationInMinutes(DeliveryTerminal deliveryTerminal)
        {
            // Result is long?, so callers must handle a null duration from the server.
            return this.getCourierDeliveryDurationInMinutesCaller.CreateCall<System.Nullable<long>>(deliveryTerminal);
        }
        
        /// <summary>
        /// Gets delivery durations for terminals
        /// </summary>
        /// <param name="deliveryTerminals">Delivery terminals</param>
        /// <returns>Watcher operation execute method call</returns>
        public IServiceMethodCall<Dictionary < Guid, TerminalDeliveryDuration >> GetDeliveryTerminalsDurationInMinutes(ICollection < DeliveryTerminal > deliveryTerminals)
        {
            // The dictionary comes back keyed by Guid, one entry per terminal, in the form
            // returned by the server.
            return this.getDeliveryTerminalsDurationInMinutesCaller.CreateCall<Dictionary < Guid, TerminalDeliveryDuration >>(deliveryTerminals);
        }
        
        /// <summary>
        /// Calculates delivery time for selfservice for terminal
        /// </summary>
        /// <param name="deliveryTerminal">Delivery terminal</param>
        /// <returns>Watcher operation execute method call</returns>
        public IServiceMethodCall<System.Nullable<long>> GetSelfServiceDeliveryDurationInMinutes(DeliveryTerminal deliveryTerminal)
        {
            return this.getSelfServiceDeliveryDurationInMinutesCaller.CreateCall<System.Nullable<long>>(deliveryTerminal);
        }
        
        /// <summary>
        /// Calculates delivery time for courier for terminal
        /// </summary>
        /// <param name="deliveryTerminal">Delivery terminal</param>
        public void GetCourierDeliveryDurationInMinutes(DeliveryTerminal deliveryTerminal, AsyncErrorHandler errorHandler, Action<System.Nullable<long>> resultHandler)
        {
            // resultHandler receives a long?, and the value may be null.
            this.getCourierDeliveryDurationInMinutesCaller.CallAsync<System.Nullable<long>>(new object[] { deliveryTerminal }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Gets delivery durations for terminals
        /// </summary>
        /// <param name="deliveryTerminals">Delivery terminals</param>
        public void GetDeliveryTerminalsDurationInMinutes(ICollection < DeliveryTerminal > deliveryTerminals, AsyncErrorHandler errorHandler, Action<Dictionary < Guid, TerminalDeliveryDuration >> resultHandler)
        {
            this.getDeliveryTerminalsDurationInMinutesCaller.CallAsync<Dictionary < Guid, TerminalDeliveryDuration >>(new object[] { deliveryTerminals }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Calculates delivery time for selfservice for terminal
        /// </summary>
        /// <param name="deliveryTerminal">Delivery terminal</param>
        public void GetSelfServiceDeliveryDurationInMinutes(DeliveryTerminal deliveryTerminal, AsyncErrorHandler errorHandler, Action<System.Nullable<long>> resultHandler)
        {
            this.getSelfServiceDeliveryDurationInMinutesCaller.CallAsync<System.Nullable<long>>(new object[] { deliveryTerminal }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Calculates delivery time for courier for terminal
        /// </summary>
        /// <param name="deliveryTerminal">Delivery terminal</param>
        /// <returns>Watcher operation execute method call</returns>
        public Task<System.Nullable<long>> GetCourierDeliveryDurationInMinutes(DeliveryTerminal deliveryTerminal, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getCourierDeliveryDurationInMinutesCaller.Call<System.Nullable<long>>(new object[] { deliveryTerminal }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Gets delivery durations for terminals
        /// </summary>
        /// <param name="deliveryTerminals">Delivery terminals</param>
        /// <returns>Watcher operation execute method call</returns>
        public Task<Dictionary < Guid, TerminalDeliveryDuration >> GetDeliveryTerminalsDurationInMinutes(ICollection < DeliveryTerminal > deliveryTerminals, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getDeliveryTerminalsDurationInMinutesCaller.Call<Dictionary < Guid, TerminalDeliveryDuration >>(new object[] { deliveryTerminals }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Calculates delivery time for selfservice for terminal
        /// </summary>
        /// <param name="deliveryTerminal">Delivery terminal</param>
        /// <returns>Watcher operation execute method call</returns>
        public Task<System.Nullable<long>> GetSelfServiceDeliveryDurationInMinutes(DeliveryTerminal deliveryTerminal, object asyncState, TimeSpan? requestTimeout = null)
        {
            // Uses a different remote method from the courier variant, even though its argument
            // list is the same.
            return this.getSelfServiceDeliveryDurationInMinutesCaller.Call<System.Nullable<long>>(new object[] { deliveryTerminal }, asyncState, requestTimeout);
        }
    }
}
#pragma warning restore 1591
