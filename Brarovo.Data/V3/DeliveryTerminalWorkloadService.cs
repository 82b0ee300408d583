/*
 * Requests workload figures for delivery terminals from the remote
 * DeliveryTerminalWorkloadService, either for one DeliveryTerminal or for a collection of them in
 * a single call. The constructor sets up one caller per operation. Each operation has three
 * overloads that reuse it: a returned IServiceMethodCall, a callback pair, and a Task.
 */
#pragma warning disable 1591

namespace Brarovo.Data.V3 {
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using System;
    using System.Threading.Tasks;
    using System.Collections.Generic;

    internal class DeliveryTerminalWorkloadService : IDeliveryTerminalWorkloadService {

        private readonly RemoteMethodCaller getDeliveryTerminalWorkloadCaller;
        private readonly RemoteMethodCaller getDeliveryTerminalsWorkloadCaller;

        internal DeliveryTerminalWorkloadService() {
            getDeliveryTerminalWorkloadCaller = new RemoteMethodCaller("DeliveryTerminalWorkloadService", "getDeliveryTerminalWorkload");
            getDeliveryTerminalWorkloadCaller.AddArg("deliveryTerminal", typeof(DeliveryTerminal));
            getDeliveryTerminalsWorkloadCaller = new RemoteMethodCaller("DeliveryTerminalWorkloadService", "getDeliveryTerminalsWorkload");
            // The batch argument is registered as ICollection<DeliveryTerminal>, the same type the
            // overloads accept. It is placed whole into a one-element argument array rather than
            // spread out.
            getDeliveryTerminalsWorkloadCaller.AddArg("deliveryTerminals", typeof(System.Collections.Generic.ICollection<DeliveryTerminal>));
        }

        public IServiceMethodCall<DeliveryTerminalWorkload> GetDeliveryTerminalWorkload(DeliveryTerminal deliveryTerminal) {
            return getDeliveryTerminalWorkloadCaller.CreateCall<DeliveryTerminalWorkload>(new object[] { deliveryTerminal });
        }

        /// <summary>
        /// The batch result is a Dictionary keyed by Guid, holding DeliveryTerminalWorkload values.
        /// For several terminals, this makes a single remote call, where
        /// GetDeliveryTerminalWorkload would need one call per terminal.
        /// </summary>
        public IServiceMethodCall<Dictionary<Guid, DeliveryTerminalWorkload>> GetDeliveryTerminalsWorkload(ICollection<DeliveryTerminal> deliveryTerminals) {
            return getDeliveryTerminalsWorkloadCaller.CreateCall<Dictionary<Guid, DeliveryTerminalWorkload>>(new object[] { deliveryTerminals });
        }

        public void GetDeliveryTerminalWorkload(DeliveryTerminal deliveryTerminal, AsyncErrorHandler errorHandler, System.Action<DeliveryTerminalWorkload> resultHandler) {
            getDeliveryTerminalWorkloadCaller.CallAsync<DeliveryTerminalWorkload>(new object[] { deliveryTerminal }, resultHandler, errorHandler);
        }

        /// <summary>
        /// errorHandler comes before resultHandler in this signature but after it in the CallAsync
        /// call.
        /// </summary>
        public void GetDeliveryTerminalsWorkload(ICollection<DeliveryTerminal> deliveryTerminals, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, DeliveryTerminalWorkload>> resultHandler) {
            getDeliveryTerminalsWorkloadCaller.CallAsync<Dictionary<Guid, DeliveryTerminalWorkload>>(new object[] { deliveryTerminals }, resultHandler, errorHandler);
        }

        public Task<DeliveryTerminalWorkload> GetDeliveryTerminalWorkload(DeliveryTerminal deliveryTerminal, object asyncState, TimeSpan? requestTimeout = default) {
            return getDeliveryTerminalWorkloadCaller.Call<DeliveryTerminalWorkload>(new object[] { deliveryTerminal }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Task form of the batch request; requestTimeout defaults to null when omitted.
        /// </summary>
        public Task<Dictionary<Guid, DeliveryTerminalWorkload>> GetDeliveryTerminalsWorkload(ICollection<DeliveryTerminal> deliveryTerminals, object asyncState, TimeSpan? requestTimeout = default) {
            return getDeliveryTerminalsWorkloadCaller.Call<Dictionary<Guid, DeliveryTerminalWorkload>>(new object[] { deliveryTerminals }, asyncState, requestTimeout);
        }
    }
}

#pragma warning restore 1591
