/*
 * Hosts plugin-supplied device drivers and plugin hooks for a cash server agent, and routes device
 * tasks to the right driver. Factories registered by plugins are checked, stored in
 * deviceFactories and used to build wrappers for this agent's saved devices, which go into the
 * devices map by id; disposing the returned handle drops the factory and its devices again. Each
 * task method takes a request id from an atomic counter, logs the task as XML and passes through
 * ExecuteWithResult, which looks up the wrapper, may start it and turns exceptions into error
 * results. Cheque task processors, identifier code handlers and document formatting handlers sit
 * in lists guarded by their own static locks and are called one by one around cash register
 * operations and printing. Load failures and missing factories are tracked so that device listings
 * can show broken devices next to the live ones.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Common.Devices;
using IxteMex.Api.Devices.ChequeTaskProcessor;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;
using Result = Brarovo.Data.AgentPostResult;
using ZReportTask = Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask;
using XReportTask = Brarovo.CashServer.Services.Data.AgentTasks.XReportTask;
using PrintTextTask = Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask;
using PayInTask = Brarovo.CashServer.Services.Data.AgentTasks.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask;
using CustomerDisplayTextTask = Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Api.Devices
{
    /// <summary>
    /// A single instance carries the maps and lists. The three lock objects are static while the
    /// lists they guard belong to the instance, so separate instances would share locks but not
    /// lists.
    /// </summary>
    internal sealed class DevicesService : IDevicesService, IDevicesIntegrationsService
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger<DevicesService>();

        /// <summary>
        /// Registered cheque task processors. The list is read and changed only inside
        /// lock(SyncChequeTask), and each hook method below holds that lock for its whole pass, so
        /// the hook passes of different operations never interleave.
        /// </summary>
        private readonly List<IChequeTaskProcessorWrapper> chequeTaskProcessors = new List<IChequeTaskProcessorWrapper>();
        private static readonly object SyncChequeTask = new object();

        /// <summary>
        /// Live devices by id, each paired with the factory wrapper that built it.
        /// RemoveFactoryAndDevices compares the factory half to find the entries that belong to a
        /// factory being dropped.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, (IDeviceFactoryWrapper deviceFactory, IDeviceWrapper device)> devices = new ConcurrentDictionary<Guid, (IDeviceFactoryWrapper deviceFactory, IDeviceWrapper device)>();
        /// <summary>
        /// Device ids whose wrapper creation threw TypeLoadException, mapped to the localized
        /// plugin-not-loaded text. GetDevicesInfos reports these ids as not installed; entries are
        /// only written and read in this class, never removed.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, string> loadErrorDevice = new ConcurrentDictionary<Guid, string>();
        /// <summary>
        /// Per-device flag served by GetIsAgentDevice and SetIsAgentDevice. AddDevice writes false
        /// for every device it adds, and an id that was never set reads back as null.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, bool> cachedDevices = new ConcurrentDictionary<Guid, bool>();
        /// <summary>
        /// Registered factories keyed by Factory built from code and description.
        /// GetExistingFactory builds a new Factory from a device's saved code and description, so a
        /// device finds its factory only when that pair matches the one used at registration under
        /// Factory's equality.
        /// </summary>
        private readonly ConcurrentDictionary<Factory, IDeviceFactoryWrapper> deviceFactories = new ConcurrentDictionary<Factory, IDeviceFactoryWrapper>();

        /// <summary>
        /// Registered identifier code handlers. Readers copy the list under
        /// SyncIdentifierCodeHandler and then call the handlers outside the lock, so a handler may
        /// register or unregister others without deadlocking.
        /// </summary>
        private readonly List<IIdentifierCodeHandlerWrapper> identifierCodeHandlers = new List<IIdentifierCodeHandlerWrapper>();
        private static readonly object SyncIdentifierCodeHandler = new object();

        /// <summary>
        /// Backs GenerateRequestId. It starts at zero and is incremented atomically, so the first
        /// request gets id 1 and the request and response log lines of one call share the same id.
        /// </summary>
        private long requestCounter;

        /// <summary>
        /// Appends the processor, so it runs after every processor registered earlier. The returned
        /// handle removes it under the same lock; List.Remove drops only the first matching entry,
        /// so an instance registered twice needs two disposals.
        /// </summary>
        public IDisposable RegisterChequeTaskProcessor(IChequeTaskProcessorWrapper chequeTaskProcessorWrapper)
        {
            if (chequeTaskProcessorWrapper == null)
            {
                throw new ArgumentNullException(nameof(chequeTaskProcessorWrapper));
            }

            lock (SyncChequeTask)
            {
                chequeTaskProcessors.Add(chequeTaskProcessorWrapper);
            }

            Log.Info($"Cheque task processor from {chequeTaskProcessorWrapper.PluginName} plugin added.");

            return System.Reactive.Disposables.Disposable.Create(() =>
            {
                lock (SyncChequeTask)
                {
                    chequeTaskProcessors.Remove(chequeTaskProcessorWrapper);
                }
            });
        }

        /// <summary>
        /// Lets every processor edit the cheque task in place and returns whether any of them
        /// changed it. Change is detected by serializing the task to XML before and after each call
        /// and comparing ordinally: with processor A changing a price and B doing nothing, A logs
        /// modified, B unchanged, and the result is true. A throw from any processor ends the loop
        /// as ChequeTaskProcessorException, so later processors are not called.
        /// </summary>
        public bool BeforeDoChequeAction(
            ChequeTask chequeTask,
            Brarovo.CashServer.Services.Data.ICashRegister device,
            CashRegisterChequeExtensions chequeExtensions,
            Action<string> changeProgressBarMessage)
        {
            lock (SyncChequeTask)
            {
                var isModified = false;
                var serialization = ServiceFactory.Instance.Serialization;

                foreach (var procesor in chequeTaskProcessors)
                {
                    // Serialized per processor instead of once, so each processor's change is
                    // judged against the state left by the processor before it.
                    var chequeTaskXmlBefore = serialization.ToXml(chequeTask);

                    Log.Info("Begin calling BeforeDoChequeAction for plugin " + procesor.PluginName +
                        " with ChequeTask=" + chequeTaskXmlBefore);
                    // Execute logs a failure and rethrows it as ChequeTaskProcessorException,
                    // which leaves the foreach and releases the lock.
                    Execute(() => procesor.BeforeDoCheckAction(chequeTask, device, chequeExtensions, changeProgressBarMessage));

                    var chequeTaskXmlAfter = serialization.ToXml(chequeTask);
                    var actionModified = !string.Equals(chequeTaskXmlBefore, chequeTaskXmlAfter, StringComparison.Ordinal);
                    if (actionModified)
                    {
                        isModified = true;
                    }

                    var modifedStatus = actionModified ? "modified" : "unchanged";
                    Log.Info($"End calling BeforeDoChequeAction for plugin {procesor.PluginName} {modifedStatus} " +
                        $"ChequeTask=" + chequeTaskXmlAfter);
                }

                return isModified;
            }
        }

        /// <summary>
        /// Notifies each processor of the cheque result in list order. The first failure, rethrown
        /// by Execute, aborts the rest and reaches the caller.
        /// </summary>
        public void AfterDoChequeAction(
            ChequeTask chequeTask,
            Result result,
            Brarovo.CashServer.Services.Data.ICashRegister device,
            ILockedObjectsToken token,
            Action<string> changeProgressBarMessage)
        {
            lock (SyncChequeTask)
            {
                chequeTaskProcessors.ForEach(p =>
                {
                    Log.Info("Begin calling AfterDoChequeAction for plugin " + p.PluginName);
                    Execute(() => p.AfterDoCheckAction(chequeTask, result, device, token, changeProgressBarMessage));
                    Log.Info("End calling AfterDoChequeAction for plugin " + p.PluginName);
                });
            }
        }

        /// <summary>
        /// Runs every processor's BeforeXReport in list order under the cheque lock; a failing
        /// processor stops the pass with ChequeTaskProcessorException.
        /// </summary>
        public void BeforeXReport(
            Brarovo.CashServer.Services.Data.ICashRegister device,
            IUser authUser,
            Action<string> changeProgressBarMessage)
        {
            lock (SyncChequeTask)
            {
                chequeTaskProcessors.ForEach(p =>
                {
                    Log.Info("Begin calling BeforeXReport for plugin " + p.PluginName);
                    Execute(() => p.BeforeXReport(device, authUser, changeProgressBarMessage));
                    Log.Info("End calling BeforeXReport for plugin " + p.PluginName);
                });
            }
        }

        /// <summary>
        /// Passes the X report result to each processor in list order; the first failure stops the
        /// pass.
        /// </summary>
        public void AfterXReport(
            Brarovo.CashServer.Services.Data.ICashRegister device,
            Result result,
            Action<string> changeProgressBarMessage)
        {
            lock (SyncChequeTask)
            {
                chequeTaskProcessors.ForEach(p =>
                {
                    Log.Info("Begin calling AfterXReport for plugin " + p.PluginName);
                    Execute(() => p.AfterXReport(device, result, changeProgressBarMessage));
                    Log.Info("End calling AfterXReport for plugin " + p.PluginName);
                });
            }
        }

        /// <summary>
        /// Runs each processor's BeforeOpenSession in list order with the authorizing user; the
        /// first failure stops the pass.
        /// </summary>
        public void BeforeOpenSession(
            Brarovo.CashServer.Services.Data.ICashRegister device,
            IUser authUser,
            Action<string> changeProgressBarMessage)
        {
            lock (SyncChequeTask)
            {
                chequeTaskProcessors.ForEach(p =>
                {
                    Log.Info("Begin calling BeforeOpenSession for plugin " + p.PluginName);
                    Execute(() => p.BeforeOpenSession(device, authUser, changeProgressBarMessage));
                    Log.Info("End calling BeforeOpenSession for plugin " + p.PluginName);
                });
            }
        }

        /// <summary>
        /// Passes the open session result to each processor in list order; the first failure stops
        /// the pass.
        /// </summary>
        public void AfterOpenSession(
            Brarovo.CashServer.Services.Data.ICashRegister device,
            Result result,
            Action<string> changeProgressBarMessage)
        {
            lock (SyncChequeTask)
            {
                chequeTaskProcessors.ForEach(p =>
                {
                    Log.Info("Begin calling AfterOpenSession for plugin " + p.PluginName);
                    Execute(() => p.AfterOpenSession(device, result, changeProgressBarMessage));
                    Log.Info("End calling AfterOpenSession for plugin " + p.PluginName);
                });
            }
        }

        /// <summary>
        /// Same pass as the other hooks, with the remaining cash amount passed along. Any
        /// exception, including the ChequeTaskProcessorException that Execute already throws, is
        /// wrapped once more, so callers get a ChequeTaskProcessorException whose inner exception
        /// is the one Execute built.
        /// </summary>
        public void BeforeZReport(
            Brarovo.CashServer.Services.Data.ICashRegister device,
            decimal cashRest,
            IUser authUser,
            Action<string> changeProgressBarMessage)
        {
            lock (SyncChequeTask)
            {
                try
                {
                    chequeTaskProcessors.ForEach(p =>
                    {
                        Log.Info("Begin calling BeforeZReport for plugin " + p.PluginName);
                        Execute(() => p.BeforeZReport(device, cashRest, authUser, changeProgressBarMessage));
                        Log.Info("End calling BeforeZReport for plugin " + p.PluginName);
                    });
                }
                catch (Exception ex)
                {
                    // Wrapping here also covers anything thrown by ForEach or logging outside
                    // Execute.
                    throw new ChequeTaskProcessorException(ex);
                }
            }
        }

        /// <summary>
        /// Passes the Z report result and user to each processor in list order; as in
        /// BeforeZReport, any failure reaches the caller wrapped again in
        /// ChequeTaskProcessorException.
        /// </summary>
        public void AfterZReport(
          Brarovo.CashServer.Services.Data.ICashRegister device,
          Result result,
          IUser authUser,
          Action<string> changeProgressBarMessage)
        {
            lock (SyncChequeTask)
            {
                try
                {
                    chequeTaskProcessors.ForEach(p =>
                    {
                        Log.Info("Begin calling AfterZReport for plugin " + p.PluginName);
                        Execute(() => p.AfterZReport(device, result, authUser, changeProgressBarMessage));
                        Log.Info("End calling AfterZReport for plugin " + p.PluginName);
                    });
                }
                catch (Exception ex)
                {
                    throw new ChequeTaskProcessorException(ex);
                }
            }
        }

        /// <summary>
        /// Calls each processor's BeforePayIn with primary processors first. These calls do not go
        /// through Execute, so a failure is not logged here and reaches the caller wrapped once in
        /// ChequeTaskProcessorException.
        /// </summary>
        public void BeforePayIn(
            Brarovo.CashServer.Services.Data.ICashRegister device,
            ref decimal sum,
            bool isCloseSession,
            IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            lock (SyncChequeTask)
            {
                try
                {
                    // OrderByDescending on a bool puts true before false, and LINQ ordering is
                    // stable, so registration order is kept within the primary and the secondary
                    // group.
                    foreach (var p in chequeTaskProcessors.OrderByDescending(p => p.IsPrimary))
                    {
                        Log.Info("Begin calling BeforePayIn for plugin " + p.PluginName);
                        p.BeforePayIn(device, sum, isCloseSession, cashier, changeProgressBarMessage);
                        Log.Info("End calling BeforePayIn for plugin " + p.PluginName);
                    }
                }
                catch (Exception ex)
                {
                    throw new ChequeTaskProcessorException(ex);
                }
            }
        }

        /// <summary>
        /// Passes the pay-in sum and result to each processor in list order; the first failure
        /// stops the pass.
        /// </summary>
        public void AfterPayIn(
            Brarovo.CashServer.Services.Data.ICashRegister device,
            decimal sum,
            Result result,
            Action<string> changeProgressBarMessage)
        {
            lock (SyncChequeTask)
            {
                chequeTaskProcessors.ForEach(p =>
                {
                    Log.Info("Begin calling AfterPayIn for plugin " + p.PluginName);
                    Execute(() => p.AfterPayIn(device, sum, result, changeProgressBarMessage));
                    Log.Info("End calling AfterPayIn for plugin " + p.PluginName);
                });
            }
        }

        /// <summary>
        /// Threads the pay-out sum through the processors, primary first; each one gets the sum
        /// left by the previous one and may change it by ref. Example: sum 1000, the primary lowers
        /// it to 800 and a secondary to 750; both changes are logged and 750 is returned. If any
        /// processor throws, nothing is returned and the caller gets ChequeTaskProcessorException.
        /// </summary>
        public decimal BeforePayOut(
            Brarovo.CashServer.Services.Data.ICashRegister device,
            decimal cashSum,
            decimal sum,
            bool isCloseSession,
            IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            lock (SyncChequeTask)
            {
                try
                {
                    foreach (var p in chequeTaskProcessors.OrderByDescending(p => p.IsPrimary))
                    {
                        Log.Info("Begin calling BeforePayOut for " + (p.IsPrimary ? "primary" : "secondary") +
                            " processor from plugin " + p.PluginName);

                        // A copy, so the processor's change can be compared with the incoming
                        // value and logged before it replaces sum.
                        var currentSum = sum;
                        p.BeforePayOut(device, cashSum, ref currentSum, isCloseSession, cashier, changeProgressBarMessage);

                        if (currentSum != sum)
                        {
                            Log.Info($"Cheque task processor from plugin {p.PluginName} has changed pay out sum from {sum} to {currentSum}");
                        }

                        // Assigned even when unchanged, so the next processor always starts from
                        // the latest sum.
                        sum = currentSum;
                        Log.Info("End calling BeforePayOut for plugin " + p.PluginName);
                    }
                }
                catch (Exception ex)
                {
                    throw new ChequeTaskProcessorException(ex);
                }
                return sum;
            }
        }

        public void AfterPayOut(
            Brarovo.CashServer.Services.Data.ICashRegister device,
            decimal sum,
            Result result,
            Action<string> changeProgressBarMessage)
        {
            lock (SyncChequeTask)
            {
                chequeTaskProcessors.ForEach(p =>
                {
                    Log.Info("Begin calling AfterPayOut for plugin " + p.PluginName);
                    Execute(() => p.AfterPayOut(device, sum, result, changeProgressBarMessage));
                    Log.Info("End calling AfterPayOut for plugin " + p.PluginName);
                });
            }
        }

        /// <summary>
        /// Works like BeforeDoChequeAction for an FFD 1.1 correction task: XML snapshots around
        /// each processor call detect in-place edits, and the result is true if any processor
        /// changed the task. Unlike the cheque variant, a null chequeExtensions is rejected before
        /// the lock is taken.
        /// </summary>
        public bool BeforeDoFfd11CorrectionAction(
            Ffd11CorrectionTask correctionTask,
            Brarovo.CashServer.Services.Data.ICashRegister device,
            CashRegisterChequeExtensions chequeExtensions,
            Action<string> changeProgressBarMessage)
        {
            if (chequeExtensions == null)
            {
                throw new ArgumentNullException(nameof(chequeExtensions));
            }

            lock (SyncChequeTask)
            {
                var isModified = false;
                var serialization = ServiceFactory.Instance.Serialization;

                foreach (var processor in chequeTaskProcessors)
                {
                    var correctionTaskXmlBefore = serialization.ToXml(correctionTask);

                    Log.Info("Begin calling BeforeDoFfd11CorrectionAction for plugin " + processor.PluginName +
                        " with Ffd11CorrectionTask=" + correctionTaskXmlBefore);
                    Execute(() => processor.BeforeDoFfd11CorrectionAction(correctionTask, device, chequeExtensions, changeProgressBarMessage));

                    var correctionTaskXmlAfter = serialization.ToXml(correctionTask);
                    var actionModified = !string.Equals(correctionTaskXmlBefore, correctionTaskXmlAfter, StringComparison.Ordinal);
                    if (actionModified)
                    {
                        isModified = true;
                    }

                    var modifedStatus = actionModified ? "modified" : "unchanged";
                    Log.Info($"End calling BeforeDoFfd11CorrectionAction for plugin {processor.PluginName} {modifedStatus} " +
                        $"Ffd11CorrectionTask=" + correctionTaskXmlAfter);
                }

                return isModified;
            }
        }

        /// <summary>
        /// Passes the correction result and locked objects token to each processor in list order;
        /// the first failure stops the pass.
        /// </summary>
        public void AfterDoFfd11CorrectionAction(
            Ffd11CorrectionTask correctionTask,
            Result result,
            Brarovo.CashServer.Services.Data.ICashRegister device,
            ILockedObjectsToken token,
            Action<string> changeProgressBarMessage)
        {
            lock (SyncChequeTask)
            {
                chequeTaskProcessors.ForEach(p =>
                {
                    Log.Info("Begin calling AfterDoFfd11CorrectionAction for plugin " + p.PluginName);
                    Execute(() => p.AfterDoFfd11CorrectionAction(correctionTask, result, device, token, changeProgressBarMessage));
                    Log.Info("End calling AfterDoFfd11CorrectionAction for plugin " + p.PluginName);
                });
            }
        }

        /// <summary>
        /// Runs one processor callback and turns any exception into ChequeTaskProcessorException
        /// after logging its message. CallerMemberName resolves to the enclosing member even inside
        /// the ForEach lambdas, so the log names the hook method, such as AfterPayIn. Only the
        /// message is logged here, not the stack trace.
        /// </summary>
        private static void Execute(Action action, [CallerMemberName] string callerName = null)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            try
            {
                action.Invoke();
            }
            catch (Exception e)
            {
                Log.Error($"An error occurred during {callerName}: {e.Message}");
                throw new ChequeTaskProcessorException(e);
            }
        }

        /// <summary>
        /// Lets callers skip building hook arguments when no processor is registered; it reads the
        /// count under the same lock the hooks use.
        /// </summary>
        public bool HasChequeTaskProcessors()
        {
            lock (SyncChequeTask)
            {
                return chequeTaskProcessors.Any();
            }
        }

        /// <summary>
        /// Raised through ProcessDevicesChanged after a factory registers, after Add, after Remove
        /// and after Setup adds a device that was not yet loaded. Disposing a factory handle does
        /// not raise it.
        /// </summary>
        public event EventHandler DevicesChanged;

        /// <summary>
        /// Checks a plugin's factory, registers it under its code and description, then loads every
        /// saved device of this agent that the factory claims and adds it. Bad default settings or
        /// a duplicate key are reported by throwing whatever failCallback builds from the message,
        /// so the caller picks the exception type. The returned handle only removes the factory and
        /// its devices from the maps.
        /// </summary>
        public IDisposable RegisterDeviceFactory(string factoryCode, string description, IDeviceFactoryWrapper deviceFactoryWrapper, Func<string, Exception> failCallback)
        {
            // Only one of the two identifiers needs content; both blank is rejected because the
            // pair is the factory key.
            if (string.IsNullOrWhiteSpace(factoryCode) && string.IsNullOrWhiteSpace(description))
            {
                throw new ArgumentException("Both factoryCode and description cannot be empty");
            }

            if (deviceFactoryWrapper == null)
            {
                throw new ArgumentNullException(nameof(deviceFactoryWrapper));
            }

            // Read once and reused for every check below. The messages from here on use
            // defaultSettings.FactoryCode, which can differ from the factoryCode argument.
            var defaultSettings = deviceFactoryWrapper.DefaultDeviceSettings;

            if (defaultSettings == null)
            {
                var nullDefaultDeviceSettingsPropertyErrorMessage = $"The device factory (factoryCode='{factoryCode}', description='{description}') has nullDefaultDeviceSettings property.";
                Log.Warn(nullDefaultDeviceSettingsPropertyErrorMessage);

                throw failCallback.Invoke(nullDefaultDeviceSettingsPropertyErrorMessage);
            }

            if (string.IsNullOrWhiteSpace(defaultSettings.Description))
            {
                var nullDescriptionPropertyErrorMessage = $"The device factory (factoryCode='{defaultSettings.FactoryCode}') has null Description) property";
                Log.Warn(nullDescriptionPropertyErrorMessage);

                throw failCallback.Invoke(nullDescriptionPropertyErrorMessage);
            }

            if (defaultSettings.Settings == null)
            {
                var nullSettingsPropertyErrorMessage = $"The device factory (factoryCode='{defaultSettings.FactoryCode}') has null Settings) property";
                Log.Warn(nullSettingsPropertyErrorMessage);

                throw failCallback.Invoke(nullSettingsPropertyErrorMessage);
            }

            // The distinct count is compared with the full count: names A, B, A give 2 against 3,
            // so registration fails. The message lists every setting name, duplicates included,
            // not only the repeated ones.
            if (defaultSettings.Settings.Distinct(s => s.Name).ToList().Count != defaultSettings.Settings.Count)
            {
                var duplicateSettingsNameErrorMessage = $"The device factory (factoryCode='{defaultSettings.FactoryCode}', description='{defaultSettings.Description}') has duplicate settings name: {defaultSettings.Settings.Select(s => s.Name).Join("; ")}.";
                Log.Warn(duplicateSettingsNameErrorMessage);

                throw failCallback.Invoke(duplicateSettingsNameErrorMessage);
            }

            // The key is built from the arguments, not from defaultSettings, so devices are later
            // matched on these two values.
            var factory = new Factory(factoryCode, description);

            // A second factory with the same code and description is refused and the first
            // registration keeps serving its devices.
            if (!TryAddDeviceFactory(factory, deviceFactoryWrapper))
            {
                var message = $"The device factory was not registered due to duplicate identifier: factoryCode='{factoryCode}', description='{description}'";
                Log.Info(message);
                throw failCallback.Invoke(message);
            }

            Log.Info($"The device factory registered: factoryCode='{factoryCode}', description='{description}'");

            // GetDevices logs its own errors and returns an empty list, so a failed load still
            // leaves the factory registered with no devices.
            var factoryDevices = GetDevices(deviceFactoryWrapper);
            // Runs before the devices are added. It edits the same settings objects held in
            // factoryDevices; the wrappers were already built from deep-cloned settings inside
            // GetDevices, so they do not see this edit.
            RMS54847UpdateDeviceSettings(factoryDevices.Select(item => item.device).ToList(), deviceFactoryWrapper);

            // Each device goes through AddDevice, which starts its autorun and runtime updates in
            // the background, so this loop does not wait for devices to start.
            factoryDevices.ForEach(item =>
            {
                AddDevice(item.device, deviceFactoryWrapper, item.wrapper);
            });

            // Raised once for the whole factory after all of its devices are added, not once per
            // device.
            ProcessDevicesChanged();

            return System.Reactive.Disposables.Disposable.Create(() => RemoveFactoryAndDevices(deviceFactoryWrapper));
        }

        /// <summary>
        /// Dispatches on the wrapper type of the factory: cash register factories receive the
        /// merged settings cast to ExternalDeviceSettings, scale factories receive them as they
        /// are. Any other factory type, or an exception from the query, gives an empty array;
        /// exceptions are logged and not rethrown.
        /// </summary>
        private IReadOnlyCollection<(IAgentDevice device, IDeviceWrapper wrapper)> GetDevices(
            IDeviceFactoryWrapper deviceFactoryWrapper)
        {
            if (deviceFactoryWrapper == null)
            {
                throw new ArgumentNullException(nameof(deviceFactoryWrapper));
            }

            try
            {
                switch (deviceFactoryWrapper)
                {
                    case ICashRegisterFactoryWrapper cashRegisterFactoryWrapper:
                        return GetDevices<ICashRegisterFactoryWrapper, ICashRegisterWrapper, Brarovo.CashServer.Services.Data.ICashRegister>(cashRegisterFactoryWrapper, (device, settings) => cashRegisterFactoryWrapper.Create(device.Id, (ExternalDeviceSettings)settings));

                    case IScaleFactoryWrapper scaleFactoryWrapper:
                        return GetDevices<IScaleFactoryWrapper, IScaleWrapper, IScaleDevice>(scaleFactoryWrapper, (device, settings) => scaleFactoryWrapper.Create(device.Id, settings));
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }

            return Array.Empty<(IAgentDevice device, IDeviceWrapper wrapper)>();
        }

        /// <summary>
        /// Loads this agent's saved, not deleted devices of TDeviceType whose external settings
        /// name this factory, merges each with the factory defaults and lets createDevice build its
        /// wrapper. A device that fails is logged and skipped, so one bad record does not block the
        /// rest; only TypeLoadException marks the id in loadErrorDevice for the listing.
        /// </summary>
        private IReadOnlyCollection<(IAgentDevice device, IDeviceWrapper wrapper)> GetDevices<TDeviceFactoryWrapper, TDeviceWrapper, TDeviceType>(
            TDeviceFactoryWrapper deviceFactoryWrapper,
            Func<IAgentDevice, DeviceSettings, TDeviceWrapper> createDevice)
            where TDeviceFactoryWrapper : IDeviceFactoryWrapper
            where TDeviceWrapper : IDeviceWrapper
            where TDeviceType : class, IAgentDevice
        {
            // The predicate keeps devices of this agent only, and only those whose settings are
            // ExternalDeviceSettings with a code and description the factory accepts through
            // FactoryInfo.Equals.
            var savedDevices = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<TDeviceType>(agentDevice =>
                agentDevice.AgentId == ServiceFactory.Instance.Config.CashServerConfig.AgentId &&
                agentDevice.Settings is ExternalDeviceSettings settings &&
                deviceFactoryWrapper.FactoryInfo.Equals(settings.FactoryCode, settings.Description));

            var devices = new List<(IAgentDevice device, IDeviceWrapper wrapper)>();

            // No saved devices gives an empty list, which the caller treats like a factory without
            // devices.
            if (!savedDevices.Any())
            {
                return devices;
            }

            foreach (var savedDevice in savedDevices)
            {
                try
                {
                    // Merging clones the saved settings, so the stored record is not changed by
                    // the defaults.
                    var settings = MergeWithDefaultSettings(savedDevice, deviceFactoryWrapper);

                    var wrapper = createDevice(savedDevice, settings);
                    devices.Add((savedDevice, wrapper));
                }
                catch (Exception e)
                {
                    // A missing type usually means the plugin's driver could not be loaded, so the
                    // id is remembered and GetDevicesInfos lists it as plugin not loaded.
                    if (e is TypeLoadException)
                    {
                        if (savedDevice.Settings is ExternalDeviceSettings settings)
                        {
                            AddLoadErrorDevice(savedDevice.Id, settings);
                        }
                    }

                    Log.Error(e);
                    Log.Error($"Device {savedDevice.Id} wasn't loaded.");
                }
            }

            return devices;
        }

        /// <summary>
        /// Puts a built wrapper into devices and, on a pool thread, runs autorun and, for cash
        /// registers, refreshes runtime info and driver parameters. If the id is already present
        /// the new wrapper is dropped and nothing else happens, so the first wrapper for an id
        /// wins.
        /// </summary>
        private void AddDevice(IAgentDevice device, IDeviceFactoryWrapper deviceFactory, IDeviceWrapper deviceWrapper)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            if (deviceFactory == null)
            {
                throw new ArgumentNullException(nameof(deviceFactory));
            }

            if (deviceWrapper == null)
            {
                throw new ArgumentNullException(nameof(deviceWrapper));
            }

            var factory = deviceFactory.FactoryInfo;

            if (!devices.TryAdd(device.Id, (deviceFactory, deviceWrapper)))
            {
                Log.Info($"Device: {device.Id} (factoryCode={factory.FactoryCode}, description={factory.Description}) was not added.");
                return;
            }

            // Resets the flag for this id to false each time a wrapper is added.
            SetIsAgentDevice(device.Id, false);

            // Runs in the background so that adding many devices is not held up by device
            // start-up. The task is not awaited; the two cash register updates look the wrapper up
            // again by id and only log if the device was removed meanwhile.
            Task.Run(() =>
            {
                // Autorun comes from the device record's settings, not from the merged settings
                // held by the wrapper.
                AutorunIfRequired(deviceWrapper, device.Id, device.Settings.Autorun);

                if (device is Brarovo.CashServer.Services.Data.ICashRegister)
                {
                    UpdateCashRegisterRuntimeInfoIfRequired(device.Id, device.FriendlyName);
                    UpdateCashRegisterDriverParameters(device.Id, device.FriendlyName);
                }
            });

            Log.Info($"Device added: {device.Id} (factoryCode={factory.FactoryCode}, description={factory.Description})");
        }

        /// <summary>
        /// The indexer overwrites, so a repeated failure for one id keeps a single entry with the
        /// latest description.
        /// </summary>
        private void AddLoadErrorDevice(Guid deviceId, ExternalDeviceSettings settings)
        {
            loadErrorDevice[deviceId] = string.Format(CashServerLocalResources.ErrorPluginNotLoadedFormat, settings.Description);
        }

        /// <summary>
        /// Builds the device list for users in three parts: entries for broken saved devices, one
        /// entry per registered factory, then live info for each loaded device. Broken entries come
        /// from this agent's saved external devices: missing settings or model gives corrupted, a
        /// recorded load error or an unregistered factory gives plugin not loaded, and a blank code
        /// and description gives corrupted.
        /// </summary>
        public IReadOnlyCollection<AgentDeviceInfo> GetDevicesInfos()
        {
            var allDevices = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IAgentDevice>(agentDevice =>
                agentDevice.AgentId == ServiceFactory.Instance.Config.CashServerConfig.AgentId);

            var corruptedDevices = new List<AgentDeviceInfo>();
            // Only external devices are checked here; the full list is still kept for
            // UseSavedListsIfNotRunning below.
            foreach (var device in allDevices.Where(s => s.IsExternal))
            {
                if (device.Settings == null || string.IsNullOrEmpty(device.AgentModel))
                {
                    corruptedDevices.Add(CreateCorruptedDeviceInfo(device.Id, null));
                    continue;
                }

                // External devices whose settings are some other type are passed over without an
                // entry.
                if (!(device.Settings is ExternalDeviceSettings externalDeviceSettings))
                {
                    continue;
                }

                // There is no continue here, so the identifier and factory checks below still run
                // for this device.
                if (loadErrorDevice.TryGetValue(device.Id, out _))
                {
                    corruptedDevices.Add(CreatePluginNotLoadedDeviceInfo(device.Id, externalDeviceSettings));
                }

                if (string.IsNullOrWhiteSpace(externalDeviceSettings.FactoryCode) && string.IsNullOrWhiteSpace(externalDeviceSettings.Description))
                {
                    corruptedDevices.Add(CreateCorruptedDeviceInfo(device.Id, externalDeviceSettings));

                    continue;
                }

                // A registered factory means the device is served or at least servable, so it is
                // not listed as broken.
                var factoryWrapper = GetExistingFactory(externalDeviceSettings.FactoryCode, externalDeviceSettings.Description);

                if (factoryWrapper != null)
                {
                    continue;
                }

                corruptedDevices.Add(CreatePluginNotLoadedDeviceInfo(device.Id, externalDeviceSettings));
            }

            // Each registered factory adds an entry with no device id, its description, empty
            // status texts, state 0 and its default settings.
            foreach (var factoryItem in deviceFactories)
            {
                var factoryCode = factoryItem.Key.FactoryCode;
                var description = factoryItem.Key.Description;
                DeviceSettings defaultDeviceSettings = null;
                try
                {
                    defaultDeviceSettings = factoryItem.Value.DefaultDeviceSettings;
                }
                catch (SystemException)
                {
                    Log.Error("Factory has remoting problems and will be removed: factoryCode=" + factoryCode +
                              ", description=" + description);
                    RemoveFactoryAndDevices(factoryItem.Value);
                }

                if (defaultDeviceSettings != null)
                {
                    corruptedDevices.Add(new AgentDeviceInfo(null, description, string.Empty, string.Empty, 0,
                        defaultDeviceSettings));
                }
            }

            var corruptedDevicesArray = corruptedDevices.ToArray();

            // GetDeviceInfo also updates each wrapper's State as a side effect, so listing devices
            // refreshes their states.
            var devicesArray = devices
                .Select(device => GetDeviceInfo(device.Key, device.Value.device))
                .Where(deviceInfo => deviceInfo != null)
                .Select(deviceInfo => UseSavedListsIfNotRunning(deviceInfo, allDevices))
                .ToArray();

            // Broken and factory entries come first, then the live devices.
            return corruptedDevicesArray.Concat(devicesArray).ToArray();
        }

        /// <summary>
        /// When a cash register is not running, copies the saved payment and tax item lists onto
        /// the reported settings, each only if the saved list has items; a running device keeps its
        /// own lists. The settings object inside deviceInfo is changed and the same instance is
        /// returned.
        /// </summary>
        private static AgentDeviceInfo UseSavedListsIfNotRunning(
            AgentDeviceInfo deviceInfo,
            IEnumerable<IAgentDevice> savedDevices)
        {
            // Scales and other non cash register settings pass through unchanged.
            if (deviceInfo.StateCode == (int)DeviceStateCode.Running ||
                !(deviceInfo.Settings is ExternalCashRegisterSettings externalCashRegisterInfo))
            {
                return deviceInfo;
            }

            var externalCashRegisterSettings = savedDevices
                .FirstOrDefault(device => device.Id == deviceInfo.Id)?.Settings as ExternalCashRegisterSettings;

            if (externalCashRegisterSettings == null)
            {
                return deviceInfo;
            }

            var savedPaymentItems = externalCashRegisterSettings.FiscalRegisterPaymentItems;
            if (savedPaymentItems != null && savedPaymentItems.Count > 0)
            {
                externalCashRegisterInfo.FiscalRegisterPaymentItems = externalCashRegisterSettings.FiscalRegisterPaymentItems;
            }

            var savedTaxItems = externalCashRegisterSettings.FiscalRegisterTaxItems;
            if (savedTaxItems != null && savedTaxItems.Count > 0)
            {
                externalCashRegisterInfo.FiscalRegisterTaxItems = externalCashRegisterSettings.FiscalRegisterTaxItems;
            }

            return deviceInfo;
        }

        /// <summary>
        /// Asks the wrapper for its info, writes the reported state back to the wrapper's State and
        /// repackages it with the given id. Any exception marks the wrapper Failed and returns a
        /// failed info holding the exception message, so this method both reads and refreshes
        /// state; Start, Stop, AutorunIfRequired and ExecuteWithResult rely on that refresh.
        /// </summary>
        private static AgentDeviceInfo GetDeviceInfo(Guid deviceId, IDeviceWrapper device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            try
            {
                var deviceInfo = device.GetDeviceInfo();
                var settings = deviceInfo.Settings as ExternalDeviceSettings;

                // Keeps the wrapper's State in step with the driver's report, so later checks of
                // State need no new call to the driver.
                device.State = deviceInfo.StateCode;
                return new AgentDeviceInfo(deviceId, settings.Description, deviceInfo.Status,
                    deviceInfo.StateDescription, (int)deviceInfo.StateCode, deviceInfo.Settings);
            }
            catch (Exception e)
            {
                Log.Error($"Device {deviceId} wasn't get device info.", e);
                device.State = DeviceStateCode.Failed;
                return CreateFailedDeviceInfo(deviceId, e.Message, null);
            }
        }

        /// <summary>
        /// Every cash register task below casts the wrapper inside ExecuteWithResult's try, so an
        /// id that belongs to a scale gives an error result with the cast's message instead of an
        /// exception.
        /// </summary>
        public Result DoCheque(Guid deviceId, ChequeTask chequeTask, ILockedObjectsToken token,
            Action<string> changeProgressBarMessage)
        {
            if (chequeTask == null)
            {
                throw new ArgumentNullException(nameof(chequeTask));
            }

            // The id ties this request's log line to the response line written by
            // ExecuteWithResult.
            var requestId = GenerateRequestId();
            LogTaskRequest(requestId, deviceId, chequeTask);

            return ExecuteWithResult(requestId, deviceId,
                device => ((ICashRegisterWrapper)device).DoCheque(chequeTask, token, changeProgressBarMessage));
        }

        /// <summary>
        /// Reads the cash register's data; no task object exists to serialize, so the request line
        /// is written directly.
        /// </summary>
        public Result GetCashRegisterData(Guid deviceId)
        {
            var requestId = GenerateRequestId();
            Log.Info($"Task request ({requestId}): GetCashRegisterData for device: {deviceId}.");

            return ExecuteWithResult(requestId, deviceId,
                device => ((ICashRegisterWrapper)device).GetCashRegisterData());
        }

        /// <summary>
        /// Takes the device id from the session's cash register and passes the session through to
        /// the driver.
        /// </summary>
        public Result DoZReport(ICafeSession cafeSession, ZReportTask task, IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            var requestId = GenerateRequestId();
            LogTaskRequest(requestId, cafeSession.CashRegister.Id, task);

            return ExecuteWithResult(
                requestId,
                cafeSession.CashRegister.Id,
                device => ((ICashRegisterWrapper)device).DoZReport(cafeSession, task, cashier, changeProgressBarMessage));
        }

        /// <summary>
        /// The same Z report by device id alone; the driver receives a null session.
        /// </summary>
        public Result DoZReport(Guid deviceId, ZReportTask task, IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            var requestId = GenerateRequestId();
            LogTaskRequest(requestId, deviceId, task);

            return ExecuteWithResult(
                requestId,
                deviceId,
                device => ((ICashRegisterWrapper)device).DoZReport(null, task, cashier, changeProgressBarMessage));
        }

        /// <summary>
        /// With skipAutorun true a stopped device is not started, so the call fails with the
        /// hardware-not-started error unless the device is already running.
        /// </summary>
        public Result GetCashRegisterStatus(Guid deviceId, GetCashRegisterStatusTask task, bool skipAutorun)
        {
            var requestId = GenerateRequestId();
            LogTaskRequest(requestId, deviceId, task);
            return ExecuteWithResult(requestId, deviceId, device =>
                ((ICashRegisterWrapper)device).GetCashRegisterStatus(task), skipAutorun);
        }

        public Result DoXReport(Guid deviceId, XReportTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            var requestId = GenerateRequestId();
            LogTaskRequest(requestId, deviceId, task);

            return ExecuteWithResult(
                requestId,
                deviceId,
                device => ((ICashRegisterWrapper)device).DoXReport(task, cashier, changeProgressBarMessage));
        }

        /// <summary>
        /// The text check runs synchronously, so empty text throws before any task starts; the
        /// parameter name given is "Text", from nameof(task.Text). The device call itself runs on
        /// the thread pool and the returned task carries its result.
        /// </summary>
        public Task<Result> PrintText(
            Guid deviceId,
            PrintTextTask task,
            IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            if (string.IsNullOrEmpty(task.Text))
            {
                throw new ArgumentNullException(nameof(task.Text));
            }

            var requestId = GenerateRequestId();
            LogTaskRequest(requestId, deviceId, task);

            return Task.Run(() => ExecuteWithSuccess(requestId, deviceId,
                device => ((ICashRegisterWrapper)device).PrintText(task, cashier, changeProgressBarMessage)));
        }

        /// <summary>
        /// The driver call returns nothing here; ExecuteWithSuccess reports a plain success result
        /// for the device once it completes.
        /// </summary>
        public Result DoOpenSession(Guid deviceId, OpenSessionTask task, IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            var requestId = GenerateRequestId();
            LogTaskRequest(requestId, deviceId, task);

            return ExecuteWithSuccess(
                requestId,
                deviceId,
                device => ((ICashRegisterWrapper)device).DoOpenSession(task, cashier, changeProgressBarMessage));
        }

        public Result DoPayIn(Guid deviceId, PayInTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            var requestId = GenerateRequestId();
            LogTaskRequest(requestId, deviceId, task);

            return ExecuteWithResult(requestId, deviceId,
                device => ((ICashRegisterWrapper)device).DoPayIn(task, cashier, changeProgressBarMessage));
        }

        public Result DoPayOut(
            Guid deviceId,
            PayOutTask task,
            IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            var requestId = GenerateRequestId();
            LogTaskRequest(requestId, deviceId, task);

            return ExecuteWithResult(requestId, deviceId,
                device => ((ICashRegisterWrapper)device).DoPayOut(task, cashier, changeProgressBarMessage));
        }

        /// <summary>
        /// Passes skipAutorun true, so opening the drawer never starts a stopped device and fails
        /// unless it is running.
        /// </summary>
        public Result OpenDrawer(Guid deviceId, IUser cashier, Action<string> changeProgressBarMessage)
        {
            var requestId = GenerateRequestId();
            Log.Info($"Task request ({requestId}): OpenDrawer for device: {deviceId}. CashierName = {cashier?.Name}, CashierTaxpayerId = {cashier?.TaxpayerIdNumber}.");

            return ExecuteWithSuccess(
                requestId,
                deviceId,
                device =>
                {
                    Log.Info($"IsDrawerOpened for device: {deviceId}.");

                    ((ICashRegisterWrapper)device).OpenDrawer(cashier, changeProgressBarMessage);
                },
                true);
        }

        /// <summary>
        /// Returns the driver's own result, which carries the drawer state.
        /// </summary>
        public Result IsDrawerOpened(Guid deviceId)
        {
            var requestId = GenerateRequestId();
            Log.Info($"Task request ({requestId}): IsDrawerOpened for device: {deviceId}.");

            return ExecuteWithResult(requestId, deviceId, device => ((ICashRegisterWrapper) device).IsDrawerOpened());
        }

        /// <summary>
        /// Skips autorun, so idling the customer display never starts a stopped cash register.
        /// </summary>
        public Result CustomerDisplayIdle(Guid deviceId, TimeSpan timeToIdle)
        {
            var requestId = GenerateRequestId();
            Log.Info($"Task request ({requestId}): CustomerDisplayIdle for device: {deviceId}. TimeToIdle = {timeToIdle}.");

            return ExecuteWithSuccess(
                requestId,
                deviceId,
                device => ((ICashRegisterWrapper)device).CustomerDisplayIdle(timeToIdle),
                true);
        }

        /// <summary>
        /// Skips autorun like CustomerDisplayIdle; a null task throws before a request id is taken.
        /// </summary>
        public Result CustomerDisplayText(Guid deviceId, CustomerDisplayTextTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            var requestId = GenerateRequestId();
            Log.Info($"Task request ({requestId}): CustomerDisplayText for device: {deviceId}.");

            return ExecuteWithSuccess(
                requestId,
                deviceId,
                device => ((ICashRegisterWrapper)device).CustomerDisplayText(task),
                true);
        }

        /// <summary>
        /// Prints a bill through the cash register and returns the driver's result.
        /// </summary>
        public Result DoBillCheque(Guid deviceId, BillTask billTask, Action<string> changeProgressBarMessage)
        {
            if (billTask == null)
            {
                throw new ArgumentNullException(nameof(billTask));
            }

            var requestId = GenerateRequestId();
            LogTaskRequest(requestId, deviceId, billTask);

            return ExecuteWithResult(requestId, deviceId,
                device => ((ICashRegisterWrapper)device).DoBillCheque(billTask, changeProgressBarMessage));
        }

        /// <summary>
        /// Passes a raw driver command through to the cash register and returns the driver's
        /// result.
        /// </summary>
        public Result DirectIo(Guid deviceId, DirectIoTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            var requestId = GenerateRequestId();
            LogTaskRequest(requestId, deviceId, task);

            return ExecuteWithResult(requestId, deviceId,
                device => ((ICashRegisterWrapper)device).DirectIo(task, cashier, changeProgressBarMessage));
        }

        /// <summary>
        /// No cast: SearchSettings belongs to IDeviceWrapper, so settings search works for scales
        /// as well as cash registers.
        /// </summary>
        public Result AutosearchSettings(Guid deviceId, AutosearchDeviceSettingsTask task, IUser cashier)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            var requestId = GenerateRequestId();
            LogTaskRequest(requestId, deviceId, task);

            return ExecuteWithResult(requestId, deviceId, device => device.SearchSettings(task));
        }

        /// <summary>
        /// Also uses the base wrapper, so any device type can be configured this way.
        /// </summary>
        public Result ConfigureSettings(Guid deviceId, ConfigureDeviceSettingsTask task, IUser cashier)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            var requestId = GenerateRequestId();
            LogTaskRequest(requestId, deviceId, task);

            return ExecuteWithResult(requestId, deviceId, device => device.ConfigureSettings(task));
        }

        /// <summary>
        /// Checks an FFD 1.2 marking code on the cash register; the task is not serialized into the
        /// log, only the method and device are.
        /// </summary>
        public Result CheckFfd12Marking(Guid deviceId, CheckFfd12MarkingTask task, IUser cashier)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            var requestId = GenerateRequestId();
            Log.Info($"Task request ({requestId}): CheckFfd12Marking for device: {deviceId}");

            return ExecuteWithResult(requestId, deviceId,
                device => ((ICashRegisterWrapper)device).CheckFfd12Marking(task, cashier));
        }

        /// <summary>
        /// Reads query info from the cash register and returns the driver's result.
        /// </summary>
        public Result GetQueryInfo(Guid deviceId)
        {
            var requestId = GenerateRequestId();
            Log.Info($"Task request ({requestId}): GetQueryInfo for device: {deviceId}.");

            return ExecuteWithResult(requestId, deviceId,
                device => ((ICashRegisterWrapper)device).GetQueryInfo());
        }

        /// <summary>
        /// Goes through ExecuteWithSuccess, so the caller gets a plain success result, unlike
        /// DoFfd11Correction, which returns the driver's result.
        /// </summary>
        public Result DoFfd10Correction(Guid deviceId, Ffd10CorrectionTask task, IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            var requestId = GenerateRequestId();
            LogTaskRequest(requestId, deviceId, task);

            return ExecuteWithSuccess(requestId, deviceId,
                device => ((ICashRegisterWrapper)device).DoFfd10Correction(task, cashier, changeProgressBarMessage));
        }

        /// <summary>
        /// Returns the driver's own result for the FFD 1.1 correction.
        /// </summary>
        public Result DoFfd11Correction(Guid deviceId, Ffd11CorrectionTask task, IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            var requestId = GenerateRequestId();
            LogTaskRequest(requestId, deviceId, task);

            return ExecuteWithResult(requestId, deviceId,
                device => ((ICashRegisterWrapper)device).DoFfd11Correction(task, cashier, changeProgressBarMessage));
        }

        /// <summary>
        /// Reads fiscal tags of a document; like CheckFfd12Marking, the task itself is not logged.
        /// </summary>
        public Result GetDocumentFiscalTags(Guid deviceId, GetFiscalTagsTask task, IUser cashier)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            var requestId = GenerateRequestId();
            Log.Info($"Task request ({requestId}): GetDocumentFiscalTags for device: {deviceId}");

            return ExecuteWithResult(requestId, deviceId,
                device => ((ICashRegisterWrapper)device).GetDocumentFiscalTags(task, cashier));
        }

        /// <summary>
        /// Adds a newly configured device at runtime: it needs external settings and a registered
        /// factory, then builds the wrapper and adds it as a device loaded at start-up would be,
        /// and raises DevicesChanged. Problems come back as error results; only a null device
        /// throws.
        /// </summary>
        public Result Add(IAgentDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            if (!(device.Settings is ExternalDeviceSettings externalDeviceSettings))
            {
                // Only devices with external settings can be served by a plugin factory.
                return CreateErrorResult(string.Format(AgentLocalResources.ErrorConfigureAgentDevicesFormat, device.FriendlyName));
            }

            try
            {
                var factory = GetExistingFactory(externalDeviceSettings.FactoryCode, externalDeviceSettings.Description);

                if (factory == null)
                {
                    return CreateErrorResult(string.Format(CashServerLocalResources.ErrorPluginNotLoadedFormat, externalDeviceSettings.Description));
                }

                var deviceWrapper = CreateDevice(factory, device);

                if (deviceWrapper == null)
                {
                    // A null wrapper means the factory's wrapper type is not one CreateDevice
                    // handles.
                    return CreateErrorResult(AgentLocalResources.ErrorBadCommand);
                }

                AddDevice(device, factory, deviceWrapper);

                ProcessDevicesChanged();
                return new AgentOkNeedStartDeviceResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId, 0, string.Empty, null, true, AgentLocalResources.DeviceAdded, false, device.Id, true);
            }
            catch (TypeLoadException)
            {
                AddLoadErrorDevice(device.Id, externalDeviceSettings);
                return CreateErrorResult(string.Format(CashServerLocalResources.ErrorPluginNotLoadedFormat, externalDeviceSettings.Description));
            }
            catch (Exception e)
            {
                Log.Error(e);
                return new AgentErrorResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId, 0, string.Empty, null, false, AgentLocalResources.ErrorDevice, 0, 0, e.Message);
            }
        }

        /// <summary>
        /// Uses skipAutorun and isRemoving, so the wrapper is neither started nor required to be
        /// running before RemoveDevice. After that the entry leaves devices and any stored driver
        /// parameters for the id are deleted; if the entry is already gone, cleanup is skipped.
        /// DevicesChanged is raised whatever the outcome, and an unknown id gives
        /// device-not-connected.
        /// </summary>
        public Result Remove(Guid deviceId)
        {
            Log.Info($"Remove(deviceId={deviceId})");

            var requestId = GenerateRequestId();
            var result = ExecuteWithSuccess(requestId, deviceId, device =>
            {
                device.RemoveDevice();

                if (!devices.TryRemove(deviceId, out var _))
                {
                    return;
                }

                // SingleOrDefault expects at most one stored driver parameters record per device.
                var driverParameters = ServiceFactory.Instance.FrontEntities.GetAll<ICashRegisterDriverParameters>(setting => setting.DeviceId == deviceId).SingleOrDefault();
                var frontEntitiesToDelete = new List<IFrontEntity>();

                if (driverParameters != null)
                {
                    frontEntitiesToDelete.Add(driverParameters);
                }

                // Delete is called even when the list is empty, with no parameters found.
                ServiceFactory.Instance.FrontEntities.Delete(frontEntitiesToDelete);

                Log.Info($"Device: {deviceId} removed.");
            }, true, true);

            ProcessDevicesChanged();
            return result;
        }

        /// <summary>
        /// Refreshes state first and returns success at once for a running device. A start failure
        /// is logged and, unless allowExceptions is set, still reported as success; the state is
        /// refreshed in finally either way, so callers read the real outcome from device info.
        /// </summary>
        public Result Start(Guid deviceId, bool allowExceptions = false)
        {
            Log.Info($"Start(deviceId={deviceId})");

            // ReSharper disable once InconsistentlySynchronizedField
            if (!devices.TryGetValue(deviceId, out var deviceTuple))
            {
                Log.Error($"Device start error: can 't get device for id: {deviceId}");
                return CreateErrorResult(CashServerLocalResources.GetSettingsError);
            }

            var device = deviceTuple.device;

            // update device state
            GetDeviceInfo(deviceId, device);

            if (device.State == DeviceStateCode.Running)
            {
                return CreateSuccessResult(deviceId);
            }

            try
            {
                device.Start();

                if (device is ICashRegisterWrapper)
                {
                    // Runtime info and driver parameters are refreshed only after a start that did
                    // not throw.
                    UpdateCashRegisterRuntimeInfoIfRequired(deviceId);
                    UpdateCashRegisterDriverParameters(deviceId);
                }

                Log.Info($"Device: {deviceId} started.");
            }
            catch (Exception e)
            {
                Log.Error(e);

                if (allowExceptions)
                {
                    return CreateErrorResult(e.Message);
                }
            }
            finally
            {
                // there might be exceptions during access to device (i.e. cheque printing fail)
                // so update device info markers after attempt to start device
                GetDeviceInfo(deviceId, device);
            }

            return CreateSuccessResult(deviceId);
        }

        /// <summary>
        /// Mirrors Start: a device already in Failed state counts as stopped and returns success
        /// without calling Stop; any other state calls Stop.
        /// </summary>
        public Result Stop(Guid deviceId, bool allowExceptions = false)
        {
            Log.Info($"Stop(deviceId={deviceId}");

            // ReSharper disable once InconsistentlySynchronizedField
            if (!devices.TryGetValue(deviceId, out var deviceTuple))
            {
                Log.Error($"Device stop error: can 't get device for id: {deviceId}");
                return CreateErrorResult(CashServerLocalResources.GetSettingsError);
            }

            var device = deviceTuple.device;

            // update device state
            GetDeviceInfo(deviceId, device);

            if (device.State == DeviceStateCode.Failed)
            {
                return CreateSuccessResult(deviceId);
            }

            try
            {
                device.Stop();

                Log.Info($"Device: {deviceId} stopped.");
            }
            catch (Exception e)
            {
                Log.Error(e);

                if (allowExceptions)
                {
                    return CreateErrorResult(e.Message);
                }
            }
            finally
            {
                // there might be exceptions during access methods of device (i.e. FC connection error)
                // so update device info markers after attempt to stop device
                GetDeviceInfo(deviceId, device);
            }

            return CreateSuccessResult(deviceId);
        }

        /// <summary>
        /// Applies configuration to a device: an id not yet loaded is created and added as in Add,
        /// a loaded one gets new settings. For a loaded device the incoming settings are cloned and
        /// merged with the factory defaults and with the settings the wrapper reports, or the
        /// incoming ones if it reports none. Cash registers then refresh driver parameters; errors
        /// come back as error results.
        /// </summary>
        public Result Setup(IAgentDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            Log.Info($"Setup(deviceId={device.Id})");

            try
            {
                // ReSharper disable once InconsistentlySynchronizedField
                if (!devices.ContainsKey(device.Id))
                {
                    if (!(device.Settings is ExternalDeviceSettings externalDeviceSettings))
                    {
                        return CreateErrorResult(string.Format(AgentLocalResources.ErrorConfigureAgentDevicesFormat, device.FriendlyName));
                    }

                    var factory = GetExistingFactory(externalDeviceSettings.FactoryCode, externalDeviceSettings.Description);

                    if (factory == null)
                    {
                        return CreateErrorResult(string.Format(CashServerLocalResources.ErrorPluginNotLoadedFormat, externalDeviceSettings.Description));
                    }

                    var deviceWrapper = CreateDevice(factory, device);

                    if (deviceWrapper == null)
                    {
                        return CreateErrorResult($"Unknown device: {device.Id}. Device factory: {factory.FactoryInfo.Description} Type: {factory.GetType().Name}.");
                    }

                    AddDevice(device, factory, deviceWrapper);
                    ProcessDevicesChanged();
                }
                else
                {
                    var deviceTuple = devices[device.Id];
                    var deviceWrapper = deviceTuple.device;
                    var currentSettings = GetCurrentSettings(device.Id, deviceWrapper);
                    var settings = MergeWithDefaultSettings(device, deviceTuple.deviceFactory, currentSettings ?? device.Settings);

                    deviceWrapper.Setup(settings);
                }

                // Decided by the settings type rather than the wrapper type, so it also runs right
                // after a new cash register is added.
                if (device.Settings is ExternalCashRegisterSettings)
                {
                    UpdateCashRegisterDriverParameters(device.Id);
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                return CreateErrorResult(e.Message);
            }

            Log.Info($"Device: {device.Id} setup completed.");
            return CreateSuccessResult(device.Id);
        }

        /// <summary>
        /// Null means the id was never set, which differs from an explicit false.
        /// </summary>
        public bool? GetIsAgentDevice(Guid deviceId)
        {
            return cachedDevices.TryGetValue(deviceId, out var value)
                ? value
                : null;
        }

        /// <summary>
        /// The indexer adds or overwrites, so the last value set wins.
        /// </summary>
        public void SetIsAgentDevice(Guid deviceId, bool isAgent)
        {
            cachedDevices[deviceId] = isAgent;
        }

        /// <summary>
        /// Raised synchronously on the caller's thread, so a subscriber's exception reaches the
        /// method that added or removed the device.
        /// </summary>
        private void ProcessDevicesChanged()
        {
            DevicesChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Builds one wrapper by the factory's wrapper type, as GetDevices does for saved devices.
        /// Returns null for factory types it does not know; Add and Setup turn that into error
        /// results.
        /// </summary>
        private static IDeviceWrapper CreateDevice(IDeviceFactoryWrapper deviceFactory, IAgentDevice device)
        {
            var settings = MergeWithDefaultSettings(device, deviceFactory);

            switch (deviceFactory)
            {
                case ICashRegisterFactoryWrapper cashRegisterFactory:
                    return cashRegisterFactory.Create(device.Id, (ExternalDeviceSettings)settings);
                case IScaleFactoryWrapper scaleFactory:
                    return scaleFactory.Create(device.Id, settings);
            }

            Log.Info($"Unknown device: {device.Id}. Device factory: {deviceFactory.FactoryInfo.Description} Type: {deviceFactory.GetType().Name}");

            return null;
        }

        /// <summary>
        /// Returns the device's own settings object unchanged when it is not external or names
        /// another factory. Otherwise it works on a deep clone, so the stored record is not
        /// altered, and merges the factory defaults and the optional current settings into it; a
        /// null DefaultDeviceSettings leaves the clone as it is.
        /// </summary>
        private static DeviceSettings MergeWithDefaultSettings(IAgentDevice device, IDeviceFactoryWrapper deviceFactory, DeviceSettings currentSettings = null)
        {
            if (!(device.Settings is ExternalDeviceSettings externalDeviceSettings) ||
                !deviceFactory.FactoryInfo.Equals(externalDeviceSettings.FactoryCode,
                    externalDeviceSettings.Description))
            {
                return device.Settings;
            }

            var resultSettings = externalDeviceSettings.DeepClone();
            var defaultSettings = deviceFactory.DefaultDeviceSettings;

            if (defaultSettings != null)
            {
                resultSettings.MergeWithDefaultSettings(defaultSettings, currentSettings as ExternalDeviceSettings);
            }

            return resultSettings;
        }

        /// <summary>
        /// Returns null when the wrapper reports no info or throws; Setup then falls back to the
        /// incoming settings.
        /// </summary>
        private static DeviceSettings GetCurrentSettings(Guid deviceId, IDeviceWrapper deviceWrapper)
        {
            try
            {
                return deviceWrapper.GetDeviceInfo()?.Settings;
            }
            catch (Exception e)
            {
                Log.Warn($"Device {deviceId} didn't return its current settings.", e);
                return null;
            }
        }

        /// <summary>
        /// Saves the driver parameters the cash register wrapper reports, creating a record when
        /// none exists for the device and otherwise refreshing the existing one by id. The lookup
        /// and the create run under a lock on the wrapper, so two calls for one device cannot both
        /// find no record and create two. Failures are logged at info level and swallowed.
        /// </summary>
        private void UpdateCashRegisterDriverParameters(Guid deviceId, string friendlyName = null)
        {
            if (!devices.ContainsKey(deviceId))
            {
                Log.Info($"Driver parameters were not updated. Device not found: {deviceId} {friendlyName}.");
                return;
            }

            // The cast assumes a cash register; every caller checks the device, wrapper or
            // settings type first.
            var cashRegisterWrapper = (ICashRegisterWrapper) devices[deviceId].device;

            try
            {
                Guid? driverParametersId;
                lock (cashRegisterWrapper)
                {
                    driverParametersId = ServiceFactory.Instance.FrontEntities
                        .GetAll<ICashRegisterDriverParameters>(p => p.DeviceId == deviceId)
                        .SingleOrDefault()?.Id;

                    if (driverParametersId is null)
                    {
                        cashRegisterWrapper.GetCashRegisterDriverParameters(null).Save();
                    }
                }

                // Updating an existing record runs outside the lock, since it cannot create a
                // duplicate.
                if (driverParametersId != null)
                {
                    cashRegisterWrapper.GetCashRegisterDriverParameters(driverParametersId).Save();
                }

                Log.Info($"Driver parameters was updated. Device: {deviceId} {friendlyName}.");
            }
            catch (Exception ex)
            {
                Log.Info($"Driver parameters was not updated. Device: {deviceId} {friendlyName}. Exception: {ex.Message}");
            }
        }

        /// <summary>
        /// Reads five identity fields from the cash register and queues a new runtime info record
        /// when they differ from the saved one. A field the device does not report counts as null:
        /// saved serial A1 with the rest null and a report of serial A1 alone match, so nothing is
        /// queued; a report of A2 queues A2 with the rest null. Nothing is queued without a saved
        /// register or any field.
        /// </summary>
        private void UpdateCashRegisterRuntimeInfoIfRequired(Guid deviceId, string friendlyName = null)
        {
            if (!devices.TryGetValue(deviceId, out var deviceTuple))
            {
                Log.Warn($"Driver parameters were not updated. Device not found: {deviceId} {friendlyName}.");
                return;
            }

            var device = deviceTuple.device;
            var cashRegisterWrapper = (ICashRegisterWrapper)device;

            try
            {
                // Without a saved record there is nothing to compare or to update.
                var savedDevice = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(deviceId);

                if (savedDevice == null)
                {
                    return;
                }

                var requestedFields = new[]
                {
                    CashRegisterStatusField.SerialNumber,
                    CashRegisterStatusField.RegistrationNumber,
                    CashRegisterStatusField.FiscalModuleSerialNumber,
                    CashRegisterStatusField.FiscalModuleActivationDate,
                    CashRegisterStatusField.FiscalModuleExpirationDate
                };

                var task = new GetCashRegisterStatusTask(deviceId, null, requestedFields);
                var status = cashRegisterWrapper.GetCashRegisterStatus(task);

                // A report with none of the five fields gives no information, so the saved values
                // are kept instead of being cleared.
                if (!status.HaveSerialNumber && !status.HaveRegistrationNumber &&
                    !status.HaveFiscalModuleSerialNumber && !status.HaveFiscalModuleActivationDate &&
                    !status.HaveFiscalModuleExpirationDate)
                {
                    // empty status, exit with no update
                    return;
                }

                var savedSerialNumber = savedDevice.RuntimeInfo?.SerialNumber;
                var newSerialNumber = status.HaveSerialNumber
                    ? status.SerialNumber
                    : null;
                var savedRegistrationNumber = savedDevice.RuntimeInfo?.RegistrationNumber;
                var newRegistrationNumber = status.HaveRegistrationNumber
                    ? status.RegistrationNumber
                    : null;
                var savedFiscalModuleSerialNumber = savedDevice.RuntimeInfo?.FiscalModuleSerialNumber;
                var newFiscalModuleSerialNumber = status.HaveFiscalModuleSerialNumber
                    ? status.FiscalModuleSerialNumber
                    : null;
                var savedFiscalModuleActivationDate = savedDevice.RuntimeInfo?.FiscalModuleActivationDate;
                var newFiscalModuleActivationDate = status.HaveFiscalModuleActivationDate
                    ? status.FiscalModuleActivationDate
                    : null;
                var savedFiscalModuleExpirationDate = savedDevice.RuntimeInfo?.FiscalModuleExpirationDate;
                var newFiscalModuleExpirationDate = status.HaveFiscalModuleExpirationDate
                    ? status.FiscalModuleExpirationDate
                    : null;

                // All five must match to skip; one differing field replaces the whole record, so
                // fields the device did not report become null.
                if (savedSerialNumber == newSerialNumber
                     && savedRegistrationNumber == newRegistrationNumber
                     && savedFiscalModuleSerialNumber == newFiscalModuleSerialNumber
                     && savedFiscalModuleActivationDate == newFiscalModuleActivationDate
                     && savedFiscalModuleExpirationDate == newFiscalModuleExpirationDate)
                {
                    // no change
                    return;
                }

                var runtimeInfo = new Brarovo.Data.CashRegisterRuntimeInfo(
                    newSerialNumber,
                    newRegistrationNumber,
                    newFiscalModuleSerialNumber,
                    newFiscalModuleActivationDate,
                    newFiscalModuleExpirationDate);

                // Each update gets a fresh container id; the device id ties it to the cash
                // register.
                var container = new[] { new CashRegisterRuntimeInfoContainer(Guid.NewGuid(), deviceId, runtimeInfo) };

                ServiceFactory.Instance.CashServer.UpdateTasksQueueManager.AddEntitiesToUpdateQueue(container);

                Log.Info($"Runtime info was pushed in update queue. Device: {deviceId} {friendlyName}.");
            }
            catch (Exception ex)
            {
                Log.Error($"Runtime info was not updated. Device: {deviceId} {friendlyName}. Exception: {ex.Message}");
            }
        }

        /// <summary>
        /// Runs from AddDevice's background task. It refreshes state, leaves a running device alone
        /// and starts another one only when autorun is set. Start failures are logged at info
        /// level, not thrown, and state is refreshed afterwards either way.
        /// </summary>
        private static void AutorunIfRequired(IDeviceWrapper device, Guid deviceId, bool autorun)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // update device state
            GetDeviceInfo(deviceId, device);

            if (device.State == DeviceStateCode.Running)
            {
                return;
            }

            try
            {
                if (autorun)
                {
                    Log.Info($"AutorunIfRequired device: {deviceId}");
                    device.Start();
                }
            }
            catch (Exception e)
            {
                Log.Info($"Device: {deviceId} was not started. Exception: {e.Message}");
            }
            finally
            {
                // there might be exceptions during access methods of device (i.e. FC connection error)
                // so update device info markers after attempt to start device
                GetDeviceInfo(deviceId, device);
            }
        }

        /// <summary>
        /// Scale tasks cast to IScaleWrapper inside ExecuteWithResult, so an id that belongs to a
        /// cash register gives an error result.
        /// </summary>
        public Result MeasureWeight(Guid deviceId)
        {
            var requestId = GenerateRequestId();
            Log.Info($"Task request ({requestId}): MeasureWeight for device: {deviceId}");

            return ExecuteWithResult(requestId, deviceId, device => ((IScaleWrapper) device).MeasureWeight());
        }

        /// <summary>
        /// Clears the scale's PLU list; the driver returns nothing, so a plain success result is
        /// built.
        /// </summary>
        public Result ClearPlu(Guid deviceId)
        {
            var requestId = GenerateRequestId();
            Log.Info($"Task request ({requestId}): ClearPlu for device: {deviceId}");

            return ExecuteWithSuccess(requestId, deviceId, device => ((IScaleWrapper) device).ClearPlu());
        }

        /// <summary>
        /// Sends PLU data to the scale and returns the driver's result.
        /// </summary>
        public Result SendPlu(Guid deviceId, SendPluTask task)
        {
            var requestId = GenerateRequestId();
            LogTaskRequest(requestId, deviceId, task);

            return ExecuteWithResult(requestId, deviceId, device => ((IScaleWrapper)device).SendPlu(task));
        }

        /// <summary>
        /// Adapts device calls that return nothing: the action runs and a success result with the
        /// device id is returned. The caller's name is passed on explicitly, so response logs name
        /// the public method and not this helper.
        /// </summary>
        private Result ExecuteWithSuccess(
            long requestId,
            Guid deviceId,
            Action<IDeviceWrapper> action,
            bool skipAutorun = false,
            bool isRemoving = false,
            [CallerMemberName] string methodName = null)
        {

            return ExecuteWithResult(requestId, deviceId, device =>
            {
                action.Invoke(device);
                return CreateSuccessResult(deviceId);
            }, skipAutorun, isRemoving, methodName);
        }

        /// <summary>
        /// Shared path for every device task. An unknown id gives device-not-connected. A device
        /// not running is started first when its saved settings ask for autorun and neither
        /// skipAutorun nor isRemoving is set, and a failed start returns an error result. Otherwise
        /// a device not running gets hardware-not-started, except during removal; exceptions from
        /// the action become error results with their message.
        /// </summary>
        private Result ExecuteWithResult(
            long requestId,
            Guid deviceId,
            Func<IDeviceWrapper, Result> action,
            bool skipAutorun = false,
            bool isRemoving = false,
            [CallerMemberName] string methodName = null)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            if (!devices.ContainsKey(deviceId))
            {
                return CreateErrorResult(CommonLocalResources.DeviceIsNotConnected);
            }

            // ReSharper disable once UseDeconstruction
            var deviceTuple = devices[deviceId];
            var deviceWrapper = deviceTuple.device;
            // True for every state other than Running, Failed included; it drives both the
            // autostart and the not-started check below.
            var deviceStateIsSuitable = deviceWrapper.State != DeviceStateCode.Running;
            // A device with no saved record is never started here, since its autorun setting
            // cannot be read.
            var savedDevice = ServiceFactory.Instance.ServerEntities.TryGet<IAgentDevice>(deviceId);

            // Example: a Stopped device with autorun on and a plain call is started and then runs
            // the action; with autorun off it falls through to the hardware-not-started error.
            if ((!isRemoving && !skipAutorun) && deviceStateIsSuitable && savedDevice != null && savedDevice.Settings.Autorun)
            {
                try
                {
                    deviceWrapper.Start();

                    if (deviceWrapper is ICashRegisterWrapper)
                    {
                        // After an autostart only the driver parameters are refreshed; runtime
                        // info is updated by Start and AddDevice.
                        UpdateCashRegisterDriverParameters(deviceId);
                    }
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    return CreateErrorResult(e.Message);
                }
                finally
                {
                    // there might be exceptions during access to device (i.e. cheque printing fail)
                    // so update device info markers after attempt to start device
                    GetDeviceInfo(deviceId, deviceWrapper);
                }

                // This branch returns directly, so its responses are not passed to
                // LogTaskResponse.
                try
                {
                    return action.Invoke(deviceWrapper);
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    return CreateErrorResult(e.Message);
                }
            }

            // During removal the action runs even on a device that is not running.
            if (!isRemoving && deviceStateIsSuitable)
            {
                return CreateErrorResult(HardwareSetupLocalResources.HardwareNotStartedErrorMessage);
            }

            Result result;

            try
            {
                // In this branch state is refreshed only when the action fails; a success leaves
                // State as it was.
                result = action.Invoke(deviceWrapper);
            }
            catch (Exception e)
            {
                Log.Error(e);
                result = CreateErrorResult(e.Message);
                // there might be exceptions during access methods of device (i.e. cheque printing fail
                // so update device info markers after attempt to start device)
                GetDeviceInfo(deviceId, deviceWrapper);
            }

            LogTaskResponse(requestId, result, methodName);

            return result;
        }

        /// <summary>
        /// Stamped with the current time in milliseconds since the Unix epoch and with the machine
        /// name.
        /// </summary>
        private static Result CreateSuccessResult(Guid deviceId)
        {
            return new AgentOkDeviceResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null, false, deviceId);
        }

        /// <summary>
        /// All error results go through AgentErrorResult.Create with just the message.
        /// </summary>
        private static AgentErrorResult CreateErrorResult(string message)
        {
            return AgentErrorResult.Create(message);
        }

        /// <summary>
        /// Shown as stopped with the Failed state; the settings may be null, and so may the
        /// description then.
        /// </summary>
        private static AgentDeviceInfo CreateFailedDeviceInfo(Guid deviceId, string state, ExternalDeviceSettings externalDeviceSettings)
        {
            return new AgentDeviceInfo(deviceId, externalDeviceSettings?.Description, state, AgentLocalResources.Stopped,
                (int)DeviceStateCode.Failed, externalDeviceSettings);
        }

        /// <summary>
        /// Marks a saved device whose record is unusable as not installed; the settings may be
        /// null.
        /// </summary>
        private static AgentDeviceInfo CreateCorruptedDeviceInfo(Guid deviceId, ExternalDeviceSettings externalDeviceSettings)
        {
            return new AgentDeviceInfo(deviceId, externalDeviceSettings?.Description, CashServerLocalResources.AgentDeviceStatusCorrupted, CashServerLocalResources.AgentDeviceStateError,
                (int)DeviceStateCode.NotInstalled, externalDeviceSettings);
        }

        /// <summary>
        /// Needs non-null settings, since the description goes into both the name and the state
        /// text.
        /// </summary>
        private static AgentDeviceInfo CreatePluginNotLoadedDeviceInfo(Guid deviceId, ExternalDeviceSettings externalDeviceSettings)
        {
            return new AgentDeviceInfo(deviceId, externalDeviceSettings.Description, CashServerLocalResources.AgentDeviceStatusCorrupted, string.Format(CashServerLocalResources.ErrorPluginNotLoadedFormat, externalDeviceSettings.Description),
                (int)DeviceStateCode.NotInstalled, externalDeviceSettings);
        }

        /// <summary>
        /// Interlocked keeps ids unique across threads without a lock.
        /// </summary>
        private long GenerateRequestId()
        {
            return Interlocked.Increment(ref requestCounter);
        }

        /// <summary>
        /// Serializes the whole task to XML on each request, so large tasks make large log lines;
        /// CallerMemberName names the public method.
        /// </summary>
        private static void LogTaskRequest(long requestId, Guid deviceId, AgentTask task, [CallerMemberName] string methodName = null)
        {
            var xml = ServiceFactory.Instance.Serialization.ToXml(task);
            Log.Info($"Task request ({requestId}): {methodName} for device: {deviceId}. {xml}.");
        }

        /// <summary>
        /// Logs the result as XML under the same request id as the request line.
        /// </summary>
        private static void LogTaskResponse(long requestId, Result task, [CallerMemberName] string methodName = null)
        {
            var xml = ServiceFactory.Instance.Serialization.ToXml(task);
            Log.Info($"Task response ({requestId}): {methodName}. {xml}.");
        }

        /// <summary>
        /// Returns null for an unknown code and description pair; callers turn that into a
        /// plugin-not-loaded result or entry.
        /// </summary>
        private IDeviceFactoryWrapper GetExistingFactory(string factoryCode, string description)
        {
            return deviceFactories.TryGetValue(new Factory(factoryCode, description), out var existingFactory)
                ? existingFactory
                : null;
        }

        /// <summary>
        /// Refuses a key that is already present; otherwise adds the factory and logs the outcome
        /// of TryAdd.
        /// </summary>
        private bool TryAddDeviceFactory(Factory factory, IDeviceFactoryWrapper device)
        {
            if (deviceFactories.ContainsKey(factory))
            {
                return false;
            }

            var result = deviceFactories.TryAdd(factory, device);

            Log.Info($"Device factory added successfully: {result}, factoryCode={factory.FactoryCode}, description='{factory.Description}'");

            return true;
        }

        /// <summary>
        /// Drops a factory and every device entry built by it. The wrappers are only removed from
        /// the maps, not stopped or removed on the device. Single throws InvalidOperationException
        /// when the wrapper is not registered, for example when the handle is disposed after
        /// GetDevicesInfos has already removed the factory.
        /// </summary>
        private void RemoveFactoryAndDevices(IDeviceFactoryWrapper deviceFactory)
        {
            var factoryToRemove = deviceFactories.Single(item => item.Value == deviceFactory);

            // The query runs lazily over the live map, which ConcurrentDictionary allows while
            // entries are being removed.
            foreach (var deviceToRemove in devices
                .Where(item => item.Value.deviceFactory == factoryToRemove.Value)
                .Select(item => item.Key))
            {
                var result = devices.TryRemove(deviceToRemove, out var _);

                Log.Info($"Device removed successfully: {result}, deviceId={deviceToRemove}");
            }

            var deviceFactoryResult = deviceFactories.TryRemove(factoryToRemove.Key, out var _);

            Log.Info($"Device factory removed successfully: {deviceFactoryResult}, factoryCode='{factoryToRemove.Key.FactoryCode}', description='{factoryToRemove.Key.Description}'");
        }

        /// <summary>
        /// For devices whose external settings have a blank FactoryCode, writes the factory's code
        /// into those settings objects in place and queues them for update in one batch. Nothing
        /// happens when the factory has no code or the list is empty. Example: three devices with
        /// one blank code give one container.
        /// </summary>
        private static void RMS54847UpdateDeviceSettings(IList<IAgentDevice> devices, IDeviceFactoryWrapper factoryWrapper)
        {
            var defaultFactoryCode = factoryWrapper.FactoryInfo.FactoryCode;
            if (string.IsNullOrWhiteSpace(defaultFactoryCode) || !devices.Any())
            {
                return;
            }

            var updatedDevicesSettings = new List<UpgradeDeviceSettingsContainer>();
            foreach (var device in devices)
            {
                if (!(device.Settings is ExternalDeviceSettings settings) || !string.IsNullOrWhiteSpace(settings.FactoryCode))
                {
                    continue;
                }

                settings.FactoryCode = defaultFactoryCode;
                updatedDevicesSettings.Add(new UpgradeDeviceSettingsContainer(
                    Guid.NewGuid(),
                    device.Id,
                    settings,
                    true));
            }

            if (updatedDevicesSettings.Any())
            {
                ServiceFactory
                    .Instance
                    .CashServer
                    .UpdateTasksQueueManager
                    .AddEntitiesToUpdateQueue(updatedDevicesSettings);
            }
        }

        /// <summary>
        /// Appends the handler, so it is asked after every handler registered earlier; the returned
        /// handle removes it under the same lock.
        /// </summary>
        public IDisposable RegisterIdentifierCodeHandler(IIdentifierCodeHandlerWrapper identifierCodeHandlerWrapper)
        {
            if (identifierCodeHandlerWrapper == null)
            {
                throw new ArgumentNullException(nameof(identifierCodeHandlerWrapper));
            }

            lock (SyncIdentifierCodeHandler)
            {
                identifierCodeHandlers.Add(identifierCodeHandlerWrapper);
            }

            Log.Info($"IdentifierCodeHandler with Source key={identifierCodeHandlerWrapper.SourceKey} added.");

            return System.Reactive.Disposables.Disposable.Create(() =>
            {
                lock (SyncIdentifierCodeHandler)
                {
                    identifierCodeHandlers.Remove(identifierCodeHandlerWrapper);
                }
            });
        }

        /// <summary>
        /// Asks every handler, on a snapshot of the list, whether it supports the code. The code is
        /// supported when any handler supports it: flags are OR-ed and each supporting handler is
        /// recorded with its own flags, so VerifyIdentifierCode can later pick those needing
        /// verification. Example: A supports with RequiresVerification, B refuses with message x;
        /// the result is supported, Handlers holds A only, and the message is x.
        /// </summary>
        public IdentifierCodeSupportResult CheckIdentifierCodeSupport(
            IBaseOrderEntity order,
            IProductOrderItem orderItem,
            string code,
            bool isDeleteMark)
        {
            var result = new IdentifierCodeSupportResult
            {
                IsSupported = false,
                CodeHandlerFlags = IdentifierCodeHandlerFlags.None,
                Handlers = new List<OrderItemCodeHandler>()
            };

            List<IIdentifierCodeHandlerWrapper> handlers;
            lock (SyncIdentifierCodeHandler)
            {
                handlers = identifierCodeHandlers.ToList();
            }

            var messageBuilder = new StringBuilder();
            foreach (var handler in handlers)
            {
                Log.Info($"Begin calling CheckIdentifierCodeSupportHandler with SourceKey = {handler.SourceKey}");
                // A throwing handler is not caught, so it ends the whole check and reaches the
                // caller.
                var handlerResult = handler.CheckIdentifierCodeSupport(order, orderItem, code, isDeleteMark);
                // Messages from all handlers are kept, whether or not they support the code, one
                // per line.
                if (!string.IsNullOrWhiteSpace(handlerResult.Message))
                {
                    if (messageBuilder.Length > 0)
                    {
                        messageBuilder.AppendLine();
                    }
                    messageBuilder.Append(handlerResult.Message);
                }
                if (handlerResult.IsSupported)
                {
                    // Only ever set to true, so a later refusing handler cannot undo an earlier
                    // acceptance.
                    result.IsSupported = handlerResult.IsSupported;
                    result.CodeHandlerFlags |= handlerResult.CodeHandlerFlags;
                    result.Handlers.Add(new OrderItemCodeHandler
                    {
                        SourceKey = handler.SourceKey,
                        Flags = handlerResult.CodeHandlerFlags
                    });
                }

                Log.Info($"End calling CheckIdentifierCodeSupportHandler with SourceKey = {handler.SourceKey}");
            }

            // No message from any handler gives null instead of an empty string.
            result.Message = messageBuilder.Length > 0 ? messageBuilder.ToString() : null;

            return result;
        }

        /// <summary>
        /// Same aggregation for a code scanned on a modifier, with the parent order item passed
        /// along to each handler.
        /// </summary>
        public IdentifierCodeSupportResult CheckIdentifierCodeSupport(
            IBaseOrderEntity order,
            IChoiceBindingEntry modifierItem,
            IProductOrderItem parentOrderItem,
            string code,
            bool isDeleteMark)
        {
            var result = new IdentifierCodeSupportResult
            {
                IsSupported = false,
                CodeHandlerFlags = IdentifierCodeHandlerFlags.None,
                Handlers = new List<OrderItemCodeHandler>()
            };

            List<IIdentifierCodeHandlerWrapper> handlers;
            lock (SyncIdentifierCodeHandler)
            {
                handlers = identifierCodeHandlers.ToList();
            }

            var messageBuilder = new StringBuilder();
            foreach (var handler in handlers)
            {
                Log.Info($"Begin calling CheckIdentifierCodeSupportedHandler with SourceKey = {handler.SourceKey}");
                var handlerResult =handler.CheckIdentifierCodeSupport(order, modifierItem, parentOrderItem, code, isDeleteMark);
                if (!string.IsNullOrWhiteSpace(handlerResult.Message))
                {
                    if (messageBuilder.Length > 0)
                    {
                        messageBuilder.AppendLine();
                    }
                    messageBuilder.Append(handlerResult.Message);
                }
                if (handlerResult.IsSupported)
                {
                    result.IsSupported = handlerResult.IsSupported;
                    result.CodeHandlerFlags |= handlerResult.CodeHandlerFlags;
                    result.Handlers.Add(new OrderItemCodeHandler
                    {
                        SourceKey = handler.SourceKey,
                        Flags = handlerResult.CodeHandlerFlags
                    });
                }

                Log.Info($"End calling CheckIdentifierCodeSupportedHandler with SourceKey = {handler.SourceKey}");
            }

            result.Message = messageBuilder.Length > 0 ? messageBuilder.ToString() : null;

            return result;
        }

        /// <summary>
        /// Verifies a code on a product order item through the shared verification loop.
        /// </summary>
        public CodeVerificationResult VerifyIdentifierCode(IBaseOrderEntity order, IProductOrderItem orderItem, OrderItemIdentifierCode code)
        {
            return VerifyIdentifierCode(code, handler => handler.VerifyIdentifierCode(order, orderItem, code));
        }

        /// <summary>
        /// Verifies a code on a modifier, passing the parent item to each handler.
        /// </summary>
        public CodeVerificationResult VerifyIdentifierCode(IBaseOrderEntity order, IChoiceBindingEntry modifierItem, IProductOrderItem parentOrderItem, OrderItemIdentifierCode code)
        {
            return VerifyIdentifierCode(code, handler => handler.VerifyIdentifierCode(order, modifierItem, parentOrderItem, code));
        }

        /// <summary>
        /// Asks the registered handlers that the support check listed on the code as requiring
        /// verification. The code is allowed only when every one of them allows it; parameters are
        /// merged and messages joined line by line, as in CheckIdentifierCodeSupport.
        /// </summary>
        private CodeVerificationResult VerifyIdentifierCode(OrderItemIdentifierCode code, Func<IIdentifierCodeHandlerWrapper, CodeVerificationResult> verify)
        {
            if (code == null)
            {
                throw new ArgumentNullException(nameof(code));
            }

            List<IIdentifierCodeHandlerWrapper> handlers;
            lock (SyncIdentifierCodeHandler)
            {
                handlers = identifierCodeHandlers.ToList();
            }

            // A code with no Handlers list, or none flagged, consults no handler and comes back
            // allowed with empty parameters and a null message.
            var sourceKeys = (code.Handlers ?? new List<OrderItemCodeHandler>())
                .Where(h => (h.Flags & IdentifierCodeHandlerFlags.RequiresVerification) != 0)
                .Select(h => h.SourceKey)
                .ToList();
            var result = new CodeVerificationResult { IsAllowed = true, Parameters = new Dictionary<string, string>() };
            var messageBuilder = new StringBuilder();
            // Handlers are asked in registration order, not in the order stored on the code, and a
            // recorded handler that has since been unregistered is skipped.
            foreach (var handler in handlers.Where(h => sourceKeys.Contains(h.SourceKey)))
            {
                Log.Info($"Begin calling VerifyIdentifierCode with SourceKey = {handler.SourceKey}");
                var handlerResult = verify(handler);
                // One refusal is enough: true, true and false give false.
                result.IsAllowed &= handlerResult.IsAllowed;
                foreach (var parameter in handlerResult.Parameters ?? new Dictionary<string, string>())
                {
                    // A key returned by several handlers keeps the value from the last one asked.
                    result.Parameters[parameter.Key] = parameter.Value;
                }
                if (!string.IsNullOrWhiteSpace(handlerResult.UserMessage))
                {
                    if (messageBuilder.Length > 0)
                    {
                        messageBuilder.AppendLine();
                    }
                    messageBuilder.Append(handlerResult.UserMessage);
                }
                Log.Info($"End calling VerifyIdentifierCode with SourceKey = {handler.SourceKey}");
            }

            result.UserMessage = messageBuilder.Length > 0 ? messageBuilder.ToString() : null;
            return result;
        }

        public bool HasIdentifierCodeHandlers()
        {
            lock (SyncIdentifierCodeHandler)
            {
                return identifierCodeHandlers.Any();
            }
        }

        /// <summary>
        /// Guards the print handler fields below. The format handler lists hold any number of
        /// handlers, while at most one before-print handler can be registered.
        /// </summary>
        private static readonly object PrintHandlersSync = new object();
        private readonly List<Func<Guid, XElement, XElement>> beforeFormatDocumentHandlers = new List<Func<Guid, XElement, XElement>>();
        private readonly List<Func<Guid, XElement, XElement>> afterFormatDocumentHandlers = new List<Func<Guid, XElement, XElement>>();
        private Func<Guid, XElement, TextDocumentExtensions> beforePrintDocumentHandler;

        /// <summary>
        /// Only one handler is accepted; a second registration throws InvalidOperationException
        /// until the first is disposed, and disposing sets the field back to null.
        /// </summary>
        public IDisposable RegisterBeforePrintDocumentHandler(Func<Guid, XElement, TextDocumentExtensions> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }
            lock (PrintHandlersSync)
            {
                if (beforePrintDocumentHandler != null)
                {
                    throw new InvalidOperationException("Cannot register more than one BeforePrintDocumentHandler");
                }
                beforePrintDocumentHandler = handler;
            }

            return System.Reactive.Disposables.Disposable.Create(() =>
            {
                lock (PrintHandlersSync)
                {
                    beforePrintDocumentHandler = null;
                }
            });
        }

        /// <summary>
        /// Format handlers run in registration order, each on the document returned by the previous
        /// one.
        /// </summary>
        public IDisposable RegisterBeforeFormatDocumentHandler(Func<Guid, XElement, XElement> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }
            lock (PrintHandlersSync)
            {
                beforeFormatDocumentHandlers.Add(handler);
            }

            return System.Reactive.Disposables.Disposable.Create(() =>
            {
                lock (PrintHandlersSync)
                {
                    beforeFormatDocumentHandlers.Remove(handler);
                }
            });
        }

        /// <summary>
        /// Registered like the before-format handlers and run in the same chained way after
        /// formatting.
        /// </summary>
        public IDisposable RegisterAfterFormatDocumentHandler(Func<Guid, XElement, XElement> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }
            lock (PrintHandlersSync)
            {
                afterFormatDocumentHandlers.Add(handler);
            }

            return System.Reactive.Disposables.Disposable.Create(() =>
            {
                lock (PrintHandlersSync)
                {
                    afterFormatDocumentHandlers.Remove(handler);
                }
            });
        }

        /// <summary>
        /// Returns null when no handler is registered; otherwise the handler's print extensions for
        /// this device id and document.
        /// </summary>
        public TextDocumentExtensions BeforePrintDocument(IAgentDevice device, XElement document)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }
            return beforePrintDocumentHandler != null ? beforePrintDocumentHandler(device.Id, document) : null;
        }

        /// <summary>
        /// Runs the before-format handlers in order, each getting the previous output; a null
        /// result keeps the previous document. Example: H1 returns D1 and H2 returns null, so D1 is
        /// returned. A null device passes Guid.Empty to the handlers.
        /// </summary>
        public XElement BeforeFormatDocument(IAgentDevice device, XElement document)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }
            List<Func<Guid, XElement, XElement>> localBeforeFormatDocumentHandlers;
            lock (PrintHandlersSync)
            {
                // The copy lets handlers run outside the lock and lets registration change the
                // list during the pass.
                localBeforeFormatDocumentHandlers = beforeFormatDocumentHandlers.ToList();
            }
            foreach (var handler in localBeforeFormatDocumentHandlers)
            {
                document = handler?.Invoke(device?.Id ?? Guid.Empty, document) ?? document;
            }
            return document;
        }

        /// <summary>
        /// Chains the after-format handlers the same way: a null result keeps the previous document
        /// and a null device gives Guid.Empty.
        /// </summary>
        public XElement AfterFormatDocument(IAgentDevice device, XElement document)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }
            List<Func<Guid, XElement, XElement>> localAfterFormatDocumentHandlers;
            lock (PrintHandlersSync)
            {
                localAfterFormatDocumentHandlers = afterFormatDocumentHandlers.ToList();
            }
            foreach (var handler in localAfterFormatDocumentHandlers)
            {
                document = handler?.Invoke(device?.Id ?? Guid.Empty, document) ?? document;
            }
            return document;
        }
    }
}
