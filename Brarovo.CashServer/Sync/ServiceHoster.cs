/*
 * Hosts local WCF services, each as a ServiceHost on ServiceCallerLegacy.BaseAddress. The
 * constructor starts one host per remote contract from the sync facade's service locator, plus
 * IFrontAgentService, resolving each instance from the container by name. Started hosts are kept
 * in a list guarded by syncObj. A faulted host is aborted and restarted with the same instance,
 * and Dispose unhooks and closes every host and stops further restarts.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ServiceModel;
using IpcServiceFramework.Interfaces;
using log4net;
using ProtoBuf.Meta;
using IxteMex.Common;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;

namespace Brarovo.CashServer.Sync
{
    internal sealed class ServiceHoster : IDisposable
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger<ServiceHoster>();

        #region Constructors

        public ServiceHoster()
        {
            Log.Info("Starting services");
            // Makes protobuf-net infer member tags from names on types without explicit tags, set
            // before any host opens.
            RuntimeTypeModel.Default.InferTagFromNameDefault = true;

            lock (syncObj)
            {
                SyncFacade.Instance.ServiceLocator.RemoteContracts.ForEach(StartService);
                if (disposed)
                    return;
                StartService("IFrontAgentService");
            }

            Log.Info("Services started");
        }

        #endregion

        #region Privates

        private bool disposed;
        private readonly List<ServiceHost> serviceHosts = new List<ServiceHost>();
        private readonly object syncObj = new object();

        private void StartService(string contractName)
        {
            StartService(contractName, DiHelper.Container.Resolve<IIpcService>(contractName));
        }

        /// <summary>
        /// A host that opens without reaching Opened is only logged and never added to
        /// serviceHosts, so Dispose won't close it and a fault won't restart it. A rethrown
        /// exception during construction stops the remaining contracts from starting.
        /// </summary>
        internal void StartService(string contractName, object serviceInstance)
        {
            if (contractName == null)
                throw new ArgumentNullException(nameof(contractName));
            if (serviceInstance == null)
                throw new ArgumentNullException(nameof(serviceInstance));

            Log.InfoFormat("Starting service {0}", contractName);

            try
            {
                var serviceHost = new ServiceHost(
                    serviceInstance,
                    new[] { ServiceCallerLegacy.BaseAddress }
                );
                ConfigureServiceBehavior(serviceHost.Description.Behaviors.Find<ServiceBehaviorAttribute>());

                // Subscribed before Open so any later fault reaches OnServiceHostFaulted.
                serviceHost.Faulted += OnServiceHostFaulted;
                serviceHost.Open();

                var state = serviceHost.State;
                if (state != CommunicationState.Opened)
                {
                    Log.ErrorFormat("Couldn't start service of type {0} ({1})", contractName, state);
                    return;
                }

                serviceHosts.Add(serviceHost);

                Log.InfoFormat("Started service of type {0}", contractName);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Couldn't start service of type {0}: {1}", contractName, e);
                throw;
            }
        }

        public void Dispose()
        {
            lock (syncObj)
            {
                if (disposed)
                    return;

                Log.Info("Stopping services");

                foreach (var serviceHost in serviceHosts)
                {
                    var name = serviceHost.Description.ServiceType.Name;
                    // Unhooked first so a fault raised while closing doesn't start a replacement
                    // host.
                    serviceHost.Faulted -= OnServiceHostFaulted;
                    try
                    {
                        // A zero timeout leaves no time to wait. Fault or timeout falls back to
                        // Abort, while another exception is rethrown before disposed is set.
                        serviceHost.Close(TimeSpan.Zero);
                        Log.InfoFormat("Service of type {0} stopped", name);
                    }
                    catch (CommunicationObjectFaultedException e)
                    {
                        serviceHost.Abort();
                        Log.InfoFormat("Service of type {0} aborted due to fault: {1}", name, e.Message);
                    }
                    catch (TimeoutException e)
                    {
                        serviceHost.Abort();
                        Log.InfoFormat("Service of type {0} aborted due to timeout: {1}", name, e.Message);
                    }
                    catch (Exception e)
                    {
                        Log.ErrorFormat("Couldn't stop service of type {0}: {1}", name, e);
                        throw;
                    }
                }

                Log.Info("Services stopped");

                disposed = true;
            }
        }

        /// <summary>
        /// Only hosts still in serviceHosts are restarted, so a host that never opened or was
        /// already replaced isn't started again. The service type name passed on only labels the
        /// log lines.
        /// </summary>
        private void OnServiceHostFaulted(object sender, EventArgs e)
        {
            lock (syncObj)
            {
                if (disposed)
                    return;

                var serviceHost = (ServiceHost)sender;
                var serviceType = serviceHost.Description.ServiceType;
                var serviceInstance = serviceHost.SingletonInstance;
                Log.ErrorFormat("Service host of type {0} faulted", serviceType.Name);
                serviceHost.Faulted -= OnServiceHostFaulted;
                serviceHost.Abort();

                if (!serviceHosts.Remove(serviceHost))
                    return;

                StartService(serviceType.Name, serviceInstance);
            }
        }

        /// <summary>
        /// Passing an instance to ServiceHost requires InstanceContextMode.Single. With
        /// ConcurrencyMode.Multiple that one instance serves concurrent calls without marshalling
        /// to a synchronization context, and exception details go to clients in faults.
        /// </summary>
        private static void ConfigureServiceBehavior(ServiceBehaviorAttribute serviceBehavior)
        {
            serviceBehavior.IncludeExceptionDetailInFaults = true;
            serviceBehavior.InstanceContextMode = InstanceContextMode.Single;
            serviceBehavior.UseSynchronizationContext = false;
            serviceBehavior.ConcurrencyMode = ConcurrencyMode.Multiple;
        }

        #endregion
    }
}
