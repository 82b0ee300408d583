/*
 * Fetches a fixed set of named settings from the RMS server one at a time. Each setting is a typed
 * property that returns a default until it is loaded. The constructor puts every property into a
 * queue, and Init starts a chain in which each successful read, run as a thread-pool task, starts
 * the next one. If the connection is down or the request throws BrarovoServiceException, the same
 * property waits for the next Connected state and is tried again, so queue order is kept. syncObj
 * guards the queue, the pending connection wait and the disposed flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common.Services.DeliveryServices.DeliveryDelayPrediction;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Config
{
    internal sealed class RmsConfigService : ServiceBase, IRmsConfigService
    {
        private readonly object syncObj = new object();
        private readonly Queue<IRmsConfigProperty> uninitializedProperties = new Queue<IRmsConfigProperty>();
        /// <summary>
        /// Holds at most one pending wait for reconnection, and assigning a new one disposes the
        /// old one.
        /// </summary>
        private readonly SerialDisposable connectionSubscription = new SerialDisposable();
        private readonly IRmsConnectionService rmsConnectionService;
        private readonly IServiceClientFactory serviceClientFactory;

        private volatile bool disposed;

        public IRmsConfigProperty<string> GeocodeAddressFormat { get; }
        public IRmsConfigProperty<bool> CanBindMultipleCustomersToOrder { get; }
        public IRmsConfigProperty<bool> EnableToCreateDeliveryWithoutCustomer { get; }
        public IRmsConfigProperty<DeliveryDelayPredictionServiceMode> DeliveryDelayPredictionEnabled { get; }
        public IRmsConfigProperty<string> TransportServerUrl { get; }

        /// <summary>
        /// Passes null instead of the empty default while the URL has not been fetched yet.
        /// </summary>
        public ITransportSettings GetTransportSettings()
        {
            return new TransportSettings(TransportServerUrl.HasValue ? TransportServerUrl.Value : null);
        }

        public IRmsConfigProperty<bool> TelemetryEnabled { get; }
        public IRmsConfigProperty<string> TelemetryCollectorEndpoint { get; }
        public IRmsConfigProperty<string> TelemetryAuthToken { get; }

        /// <summary>
        /// True only after all three telemetry settings have been fetched. They are queued last and
        /// reads run strictly in order, so this also means every earlier property has been read.
        /// </summary>
        public bool TelemetrySettingsLoaded =>
            TelemetryEnabled.HasValue
            && TelemetryCollectorEndpoint.HasValue
            && TelemetryAuthToken.HasValue;

        public RmsConfigService([NotNull] IRmsConnectionService rmsConnectionService, [NotNull] IServiceClientFactory serviceClientFactory, [NotNull] IServiceProvider serviceProvider)
            : base(serviceProvider, LogFactory.Instance.GetLogger<DBVersion>())
        {
            this.rmsConnectionService = rmsConnectionService;
            this.serviceClientFactory = serviceClientFactory;

            // The order of these registrations is the order in which the values are fetched.
            GeocodeAddressFormat = Add("delivery-restrictions-address-format", string.Empty);
            CanBindMultipleCustomersToOrder = Add("allow-multi-binding-customers-to-order", false, BoolParseOrDefault);
            DeliveryDelayPredictionEnabled = Add(
                "delivery-prediction-delay-mode",
                DeliveryDelayPredictionServiceMode.Inaccurate,
                CommonDeliveryDelayPredictionService.ParseOrDefault);
            TransportServerUrl = Add("transport-server-uri", string.Empty);
            EnableToCreateDeliveryWithoutCustomer = Add("enable-create-delivery-without-customer", false, BoolParseOrDefault);

            TelemetryEnabled = Add("telemetry-enabled", false, BoolParseOrDefault);
            TelemetryCollectorEndpoint = Add("telemetry-prime-service-collector-endpoint", string.Empty);
            TelemetryAuthToken = Add("telemetry-auth-token", string.Empty);
        }

        /// <summary>
        /// Whatever bool.TryParse rejects, such as null, an empty string or "yes", becomes false,
        /// while "true" in any letter case becomes true.
        /// </summary>
        private static bool BoolParseOrDefault(string raw)
        {
            return bool.TryParse(raw, out var result) && result;
        }

        public void Init()
        {
            // Only one property is read at a time, and later ones are taken from the queue as
            // earlier ones succeed.
            ReadNextProperty();
        }

        public void Dispose()
        {
            lock (syncObj)
            {
                connectionSubscription.Dispose();
                // Once this flag is set, no new read or reconnection wait starts, but a request
                // that is already awaiting may still set its property.
                disposed = true;
            }
        }

        private void ReadNextProperty()
        {
            IRmsConfigProperty property;
            lock (syncObj)
            {
                if (disposed)
                {
                    return;
                }

                if (uninitializedProperties.IsEmpty())
                {
                    return;
                }

                property = uninitializedProperties.Dequeue();

                // The read runs on the thread pool, so the remote call is not made on the caller's
                // thread while it holds syncObj.
                Task.Run(() => ReadProperty(property));
            }
        }

        private async void ReadProperty(IRmsConfigProperty property)
        {
            if (property is null)
            {
                throw new ArgumentNullException(nameof(property));
            }

            // While disconnected, the property waits for the connection to return instead of
            // trying a request that cannot succeed.
            if (rmsConnectionService.ConnectionStatus != ConnectionStatus.Connected)
            {
                ScheduleProperty(property);
                return;
            }

            try
            {
                var rawProperty = await serviceClientFactory.BrarovoSetupService.GetServerProperty(property.Name, null);

                // convert is applied to the raw string, so a null raw value becomes null for
                // string properties and false for bool properties.
                property.Set(rawProperty);
                Log.DebugFormat("Set rms property {0} = {1}", property.Name, rawProperty);
            }
            catch (BrarovoServiceException)
            {
                // The failed property is retried after the next Connected state, ahead of
                // everything still in the queue.
                ScheduleProperty(property);
                return;
            }

            // Only a successful read moves the queue forward.
            ReadNextProperty();
        }

        private void ScheduleProperty(IRmsConfigProperty property)
        {
            lock (syncObj)
            {
                if (disposed)
                {
                    return;
                }

                // Take(1) makes the wait fire once. Only one property is ever outstanding, so
                // replacing what the SerialDisposable holds never drops another waiting property.
                connectionSubscription.Disposable = rmsConnectionService
                    .CurrentState
                    .Where(x => x.Item1 == ConnectionStatus.Connected)
                    .Take(1)
                    .Subscribe(_ =>
                    {
                        lock (syncObj)
                        {
                            if (disposed)
                            {
                                return;
                            }

                            // This call runs while syncObj is held. Monitor locks are reentrant,
                            // so ScheduleProperty can take the same lock again from here.
                            ReadProperty(property);
                        }
                    });
            }
        }

        /// <summary>
        /// String settings are stored as received, with an identity conversion.
        /// </summary>
        private IRmsConfigProperty<string> Add(string name, string defaultValue)
        {
            return Add(name, defaultValue, a => a);
        }

        private IRmsConfigProperty<T> Add<T>(
            string name,
            T defaultValue,
            Func<string, T> convert)
        {
            // Properties are queued only from the constructor, before Init starts reading.
            var property = new RmsConfigProperty<T>(name, defaultValue, convert);
            uninitializedProperties.Enqueue(property);
            return property;
        }

        /// <summary>
        /// A non-generic view, so that one queue can hold properties of any value type.
        /// </summary>
        private interface IRmsConfigProperty
        {
            string Name { get; }
            void Set([CanBeNull] string rawValue);
        }

        private sealed class RmsConfigProperty<T> : IRmsConfigProperty<T>, IRmsConfigProperty
        {
            private readonly T defaultValue;
            private readonly Func<string, T> convert;

            /// <summary>
            /// An empty array means the value has not been fetched. Set swaps in a one-element
            /// array with a single volatile reference write, so readers see either no value or a
            /// complete one.
            /// </summary>
            private volatile T[] cachedValue = Array.Empty<T>();

            public RmsConfigProperty(
                string name,
                T defaultValue,
                Func<string, T> convert)
            {
                Name = name ?? throw new ArgumentNullException(nameof(name));
                this.defaultValue = defaultValue;
                this.convert = convert ?? throw new ArgumentNullException(nameof(convert));
            }

            /// <summary>
            /// Example: before Set, DefaultIfEmpty supplies the default value, and after
            /// Set("true") on a bool property, Single returns true.
            /// </summary>
            public T Value => cachedValue.DefaultIfEmpty(defaultValue).Single();

            /// <summary>
            /// Becomes true at the first Set and stays true, even if the converted value equals the
            /// default.
            /// </summary>
            public bool HasValue => !cachedValue.IsEmpty();

            public string Name { get; }

            public void Set([CanBeNull] string rawValue)
            {
                cachedValue = new[] {convert(rawValue)};
            }
        }
    }
}
