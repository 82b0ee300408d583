/*
 * Forwards nine FrontUpdateService operations to the remote side, one RemoteMethodCaller per
 * operation. The constructor creates each caller and registers each argument's wire name and type
 * with AddArg, in the same order that the values are later placed in the argument array. Each
 * operation then has three overloads over its caller: CreateCall returns an IServiceMethodCall<T>,
 * CallAsync reports through a result handler and an error handler, and Call returns a Task<T> with
 * optional state and timeout. The five operations with no readable result use object as T and a
 * plain Action callback.
 */
namespace Brarovo.Data.V3
{
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using Brarovo.Framework.Data;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    internal class FrontUpdateService : IFrontUpdateService
    {
        /// <summary>
        /// Each caller is created first and then given one AddArg call per parameter. The AddArg
        /// order matches the position of the values in that operation's argument arrays.
        /// </summary>
        internal FrontUpdateService()
        {
            this.cancelDeliveriesOnESClearCaller = new RemoteMethodCaller("FrontUpdateService", "cancelDeliveriesOnESClear");
            // The argument is registered as ICollection<Guid>, the same declared type as the
            // deliveries parameter of all three CancelDeliveriesOnESClear overloads.
            this.cancelDeliveriesOnESClearCaller.AddArg("deliveries", typeof(ICollection<Guid>));
            this.getBackupCaller = new RemoteMethodCaller("FrontUpdateService", "getBackup");
            this.getBackupCaller.AddArg("backupRequest", typeof(FrontEntitiesBackupRequest));
            this.getWeldelixTransactionsForVerifyCaller = new RemoteMethodCaller("FrontUpdateService", "getWeldelixTransactionsForVerify");
            // terminalId is a plain string. A null terminalId is placed in the array as a null
            // reference, with no check here.
            this.getWeldelixTransactionsForVerifyCaller.AddArg("terminalId", typeof(string));
            this.importFrontDataCaller = new RemoteMethodCaller(
              "FrontUpdateService", 
              "importFrontData");
            // Two arguments are registered, in this order: the EntitiesUpdate first, then the int
            // pendingItemsCount. The arrays in the ImportFrontData overloads list them the same
            // way.
            this.importFrontDataCaller.AddArg("update", typeof(EntitiesUpdate));
            this.importFrontDataCaller.AddArg("pendingItemsCount", typeof(int));
            this.importFrontDataV3Caller = new RemoteMethodCaller(
              "FrontUpdateService", 
              "importFrontDataV3");
            // The V3 caller reuses the argument name update but registers it with type
            // IsolatedEntitiesContext and without pendingItemsCount. The two registrations sit on
            // separate caller objects.
            this.importFrontDataV3Caller.AddArg("update", typeof(IsolatedEntitiesContext));
            this.markCardTransactionsVerifiedCaller = new RemoteMethodCaller("FrontUpdateService", "markCardTransactionsVerified");
            this.markCardTransactionsVerifiedCaller.AddArg("transactionIds", typeof(ICollection<Guid>));
            this.performBatchUpdateCaller = new RemoteMethodCaller("FrontUpdateService", "performBatchUpdate");
            // This argument is registered as the concrete List<CachedEntity>, unlike the
            // ICollection arguments of other operations. It matches the List parameter of the
            // PerformBatchUpdate overloads.
            this.performBatchUpdateCaller.AddArg("update", typeof(List<CachedEntity>));
            this.registerPaymentSystemCaller = new RemoteMethodCaller("FrontUpdateService", "registerPaymentSystem");
            // Both arguments are strings, so the compiler cannot catch them being swapped. For
            // example, RegisterPaymentSystem("a", "b") puts "a" in the name slot and "b" in
            // friendlyName only because of the array order.
            this.registerPaymentSystemCaller.AddArg("name", typeof(string));
            this.registerPaymentSystemCaller.AddArg("friendlyName", typeof(string));
            this.updatePluginSettingsCaller = new RemoteMethodCaller("FrontUpdateService", "updatePluginSettings");
            this.updatePluginSettingsCaller.AddArg("settings", typeof(ICollection<ByValue<PluginSettings>>));
        }

        /// <summary>
        /// This overload returns the call object from CreateCall&lt;object&gt;. The object type
        /// argument stands for a remote method whose result this stub does not use.
        /// </summary>
        public IServiceMethodCall<object> CancelDeliveriesOnESClear(ICollection<Guid> deliveries)
        {
            return
              this.cancelDeliveriesOnESClearCaller.CreateCall<object>(new object[]
                                              {
                                                deliveries
                                              });
        }

        /// <summary>
        /// This overload uses the non-generic CallAsync because resultHandler is a parameterless
        /// Action. Completion is signalled, but no value is delivered.
        /// </summary>
        public void CancelDeliveriesOnESClear(ICollection<Guid> deliveries, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.cancelDeliveriesOnESClearCaller.CallAsync(
                new object[]
                {
                    deliveries
                },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// The Task&lt;object&gt; is useful only for awaiting completion. The deliveries collection
        /// is forwarded as is, including when it is empty.
        /// </summary>
        public Task<object> CancelDeliveriesOnESClear(ICollection<Guid> deliveries, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.cancelDeliveriesOnESClearCaller.Call<object>(new object[]
            {
                deliveries
            }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The single FrontEntitiesBackupRequest goes into a one-element array. The
        /// FrontEntitiesBackup result type is fixed by the generic argument to CreateCall.
        /// </summary>
        public IServiceMethodCall<FrontEntitiesBackup> GetBackup(FrontEntitiesBackupRequest backupRequest)
        {
            return
              this.getBackupCaller.CreateCall<FrontEntitiesBackup>(new object[]
                                              {
                                                backupRequest
                                              });
        }

        public void GetBackup(FrontEntitiesBackupRequest backupRequest, AsyncErrorHandler errorHandler, Action<FrontEntitiesBackup> resultHandler)
        {
            this.getBackupCaller.CallAsync<FrontEntitiesBackup>(
                new object[]
                {
                    backupRequest
                },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// asyncState must be supplied, and requestTimeout defaults to null. Both are passed to
        /// Call as given.
        /// </summary>
        public Task<FrontEntitiesBackup> GetBackup(FrontEntitiesBackupRequest backupRequest, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getBackupCaller.Call<FrontEntitiesBackup>(new object[]
            {
                backupRequest
            }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The result type ICollection&lt;WeldelixCardTransaction&gt; appears as the type argument
        /// in all three overloads. A change to the result type therefore needs the same edit in
        /// each of them.
        /// </summary>
        public IServiceMethodCall<ICollection<WeldelixCardTransaction>> GetWeldelixTransactionsForVerify(string terminalId)
        {
            return
              this.getWeldelixTransactionsForVerifyCaller.CreateCall<ICollection<WeldelixCardTransaction>>(new object[]
                                              {
                                                terminalId
                                              });
        }

        public void GetWeldelixTransactionsForVerify(string terminalId, AsyncErrorHandler errorHandler, Action<ICollection<WeldelixCardTransaction>> resultHandler)
        {
            this.getWeldelixTransactionsForVerifyCaller.CallAsync<ICollection<WeldelixCardTransaction>>(
                new object[]
                {
                    terminalId
                },
                resultHandler,
                errorHandler,
                null);
        }

        public Task<ICollection<WeldelixCardTransaction>> GetWeldelixTransactionsForVerify(string terminalId, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getWeldelixTransactionsForVerifyCaller.Call<ICollection<WeldelixCardTransaction>>(new object[]
            {
                terminalId
            }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The values go in as update, then pendingItemsCount, matching the AddArg order.
        /// pendingItemsCount is boxed from int when it is put into the object array.
        /// </summary>
        public IServiceMethodCall<object> ImportFrontData(EntitiesUpdate update, int pendingItemsCount)
        {
            return
              this.importFrontDataCaller.CreateCall<object>(new object[]
                                              {
                                                update,
                                                pendingItemsCount
                                              });
        }

        /// <summary>
        /// In this callback form, the two data arguments come before the handlers, the same layout
        /// used by the other callback overloads in this class.
        /// </summary>
        public void ImportFrontData(
          EntitiesUpdate update, 
          int pendingItemsCount, 
          AsyncErrorHandler errorHandler, 
          Action resultHandler)
        {
            this.importFrontDataCaller.CallAsync(
                new object[]
                {
                  update,
                  pendingItemsCount
                },
                resultHandler,
                errorHandler, 
                null);
        }

        /// <summary>
        /// asyncState is required, while requestTimeout defaults to null and is forwarded
        /// unchanged. The Task&lt;object&gt; signals only completion.
        /// </summary>
        public Task<object> ImportFrontData(
          EntitiesUpdate update, 
          int pendingItemsCount, 
          object asyncState, 
          TimeSpan? requestTimeout = null)
        {
            return
              this.importFrontDataCaller.Call<object>(
                new object[]
                {
                  update,
                  pendingItemsCount
                }, 
                asyncState, 
                requestTimeout);
        }

        /// <summary>
        /// This method takes only the IsolatedEntitiesContext. Unlike ImportFrontData it has no
        /// count, so its array has one element.
        /// </summary>
        public IServiceMethodCall<object> ImportFrontDataV3(IsolatedEntitiesContext update)
        {
            return
              this.importFrontDataV3Caller.CreateCall<object>(new object[]
                                              {
                                                update
                                              });
        }

        public void ImportFrontDataV3(
          IsolatedEntitiesContext update, 
          AsyncErrorHandler errorHandler, 
          Action resultHandler)
        {
            this.importFrontDataV3Caller.CallAsync(
                new object[]
                {
                  update
                },
                resultHandler,
                errorHandler, 
                null);
        }

        public Task<object> ImportFrontDataV3(
          IsolatedEntitiesContext update, 
          object asyncState, 
          TimeSpan? requestTimeout = null)
        {
            return
              this.importFrontDataV3Caller.Call<object>(
                new object[]
                {
                  update
                }, 
                asyncState, 
                requestTimeout);
        }

        /// <summary>
        /// The Guid collection is sent as transactionIds. An empty collection is forwarded as is,
        /// because this stub does not short-circuit it.
        /// </summary>
        public IServiceMethodCall<object> MarkCardTransactionsVerified(ICollection<Guid> transactionIds)
        {
            return
              this.markCardTransactionsVerifiedCaller.CreateCall<object>(new object[]
                                              {
                                                transactionIds
                                              });
        }

        public void MarkCardTransactionsVerified(ICollection<Guid> transactionIds, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.markCardTransactionsVerifiedCaller.CallAsync(
                new object[]
                {
                    transactionIds
                },
                resultHandler,
                errorHandler,
                null);
        }

        public Task<object> MarkCardTransactionsVerified(ICollection<Guid> transactionIds, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.markCardTransactionsVerifiedCaller.Call<object>(new object[]
            {
                transactionIds
            }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The result type is bool, so the call object and the Task yield a value. The callback
        /// overload below therefore takes Action&lt;bool&gt; rather than a plain Action.
        /// </summary>
        public IServiceMethodCall<bool> PerformBatchUpdate(List<CachedEntity> update)
        {
            return
              this.performBatchUpdateCaller.CreateCall<bool>(new object[]
                                              {
                                                update
                                              });
        }

        public void PerformBatchUpdate(List<CachedEntity> update, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            this.performBatchUpdateCaller.CallAsync<bool>(
                new object[]
                {
                    update
                },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// The Task&lt;bool&gt; completes with the remote result. State and timeout are passed
        /// through as given.
        /// </summary>
        public Task<bool> PerformBatchUpdate(List<CachedEntity> update, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.performBatchUpdateCaller.Call<bool>(new object[]
            {
                update
            }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The values go in the order name, then friendlyName, which matches the constructor.
        /// </summary>
        public IServiceMethodCall<bool> RegisterPaymentSystem(string name, string friendlyName)
        {
            return
              this.registerPaymentSystemCaller.CreateCall<bool>(new object[]
                                              {
                                                name, 
                                                friendlyName
                                              });
        }

        public void RegisterPaymentSystem(string name, string friendlyName, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            this.registerPaymentSystemCaller.CallAsync<bool>(
                new object[]
                {
                    name,
                    friendlyName
                },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// This is the Task form of RegisterPaymentSystem. Argument order is the same as in the
        /// other two overloads.
        /// </summary>
        public Task<bool> RegisterPaymentSystem(string name, string friendlyName, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.registerPaymentSystemCaller.Call<bool>(new object[]
            {
                name,
                friendlyName
            }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The collection is forwarded as is. ByValue&lt;PluginSettings&gt; is kept as the element
        /// type, exactly as it is registered in the constructor.
        /// </summary>
        public IServiceMethodCall<object> UpdatePluginSettings(ICollection<ByValue<PluginSettings>> settings)
        {
            return
              this.updatePluginSettingsCaller.CreateCall<object>(new object[]
                                              {
                                                settings
                                              });
        }

        public void UpdatePluginSettings(ICollection<ByValue<PluginSettings>> settings, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.updatePluginSettingsCaller.CallAsync(
                new object[]
                {
                    settings
                },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// This overload keeps only completion, not a value, because the result type is object.
        /// </summary>
        public Task<object> UpdatePluginSettings(ICollection<ByValue<PluginSettings>> settings, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.updatePluginSettingsCaller.Call<object>(new object[]
            {
                settings
            }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Each remote operation has one readonly caller, assigned only in the constructor and
        /// shared by that operation's three overloads.
        /// </summary>
        private readonly RemoteMethodCaller cancelDeliveriesOnESClearCaller;

        private readonly RemoteMethodCaller getBackupCaller;

        private readonly RemoteMethodCaller getWeldelixTransactionsForVerifyCaller;

        private readonly RemoteMethodCaller importFrontDataCaller;

        private readonly RemoteMethodCaller importFrontDataV3Caller;

        private readonly RemoteMethodCaller markCardTransactionsVerifiedCaller;

        private readonly RemoteMethodCaller performBatchUpdateCaller;

        private readonly RemoteMethodCaller registerPaymentSystemCaller;

        private readonly RemoteMethodCaller updatePluginSettingsCaller;
    }
}
