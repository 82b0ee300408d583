/*
 * Forwards nine operations of the frontUpdate endpoint, among them delivery cancellation, backups,
 * card transaction lookup and marking, front data import in two forms, batch updates of cached
 * entities, payment system registration and plugin settings. The constructor creates one readonly
 * RemoteMethodCaller per operation and declares its named, typed arguments with AddArg. Each
 * operation is then offered three ways: a CreateCall variant returning an IServiceMethodCall, a
 * callback variant with error and result handlers, and a Task variant with asyncState and an
 * optional timeout. All three overloads of one operation share the same caller and build the same
 * positional argument array.
 */
namespace Brarovo.Data {

    internal class FrontUpdateService : Brarovo.Data.IFrontUpdateService {

        /// <summary>
        /// Each of the nine caller fields is assigned once in the constructor and read only by the
        /// three overloads of its own operation.
        /// </summary>
        private readonly Brarovo.Data.RemoteMethodCaller cancelDeliveriesOnESClearCaller;

        private readonly Brarovo.Data.RemoteMethodCaller getBackupCaller;

        private readonly Brarovo.Data.RemoteMethodCaller getWeldelixTransactionsForVerifyCaller;

        private readonly Brarovo.Data.RemoteMethodCaller importFrontDataCaller;

        private readonly Brarovo.Data.RemoteMethodCaller importFrontDataV3Caller;

        private readonly Brarovo.Data.RemoteMethodCaller markCardTransactionsVerifiedCaller;

        private readonly Brarovo.Data.RemoteMethodCaller performBatchUpdateCaller;

        private readonly Brarovo.Data.RemoteMethodCaller registerPaymentSystemCaller;

        private readonly Brarovo.Data.RemoteMethodCaller updatePluginSettingsCaller;

        /// <summary>
        /// Each caller is created and then given its AddArg declarations right away. The order of
        /// those declarations fixes the positions the overloads fill, for example update then
        /// pendingItemsCount for importFrontData.
        /// </summary>
        internal FrontUpdateService() {
            this.cancelDeliveriesOnESClearCaller = new Brarovo.Data.RemoteMethodCaller("frontUpdate", "cancelDeliveriesOnESClear");
            // deliveries is declared as an ICollection of Guid, the same type
            // markCardTransactionsVerified declares for transactionIds, so both operations accept
            // the same kind of collection.
            this.cancelDeliveriesOnESClearCaller.AddArg("deliveries", typeof(System.Collections.Generic.ICollection<System.Guid>));
            this.getBackupCaller = new Brarovo.Data.RemoteMethodCaller("frontUpdate", "getBackup");
            this.getBackupCaller.AddArg("backupRequest", typeof(Brarovo.Data.FrontEntitiesBackupRequest));
            this.getWeldelixTransactionsForVerifyCaller = new Brarovo.Data.RemoteMethodCaller("frontUpdate", "getWeldelixTransactionsForVerify");
            this.getWeldelixTransactionsForVerifyCaller.AddArg("terminalId", typeof(string));
            this.importFrontDataCaller = new Brarovo.Data.RemoteMethodCaller("frontUpdate", "importFrontData");
            // importFrontData takes two arguments, an EntitiesUpdate and an int, declared in this
            // order; every overload passes them in this same order.
            this.importFrontDataCaller.AddArg("update", typeof(Brarovo.Framework.Data.EntitiesUpdate));
            this.importFrontDataCaller.AddArg("pendingItemsCount", typeof(int));
            // importFrontDataV3 reuses the argument name update but declares it as an
            // IsolatedEntitiesContext, where importFrontData declares an EntitiesUpdate.
            this.importFrontDataV3Caller = new Brarovo.Data.RemoteMethodCaller("frontUpdate", "importFrontDataV3");
            this.importFrontDataV3Caller.AddArg("update", typeof(Brarovo.Data.IsolatedEntitiesContext));
            this.markCardTransactionsVerifiedCaller = new Brarovo.Data.RemoteMethodCaller("frontUpdate", "markCardTransactionsVerified");
            this.markCardTransactionsVerifiedCaller.AddArg("transactionIds", typeof(System.Collections.Generic.ICollection<System.Guid>));
            this.performBatchUpdateCaller = new Brarovo.Data.RemoteMethodCaller("frontUpdate", "performBatchUpdate");
            // performBatchUpdate is declared with the concrete List of CachedEntity rather than an
            // interface type, and its overloads take that same List type.
            this.performBatchUpdateCaller.AddArg("update", typeof(System.Collections.Generic.List<Brarovo.Framework.Data.CachedEntity>));
            this.registerPaymentSystemCaller = new Brarovo.Data.RemoteMethodCaller("frontUpdate", "registerPaymentSystem");
            // registerPaymentSystem takes two strings, name then friendlyName; because both are
            // strings, swapping them at a call site still compiles.
            this.registerPaymentSystemCaller.AddArg("name", typeof(string));
            this.registerPaymentSystemCaller.AddArg("friendlyName", typeof(string));
            this.updatePluginSettingsCaller = new Brarovo.Data.RemoteMethodCaller("frontUpdate", "updatePluginSettings");
            // The declared type nests PluginSettings inside ByValue inside an ICollection, and the
            // three UpdatePluginSettings overloads take exactly that type.
            this.updatePluginSettingsCaller.AddArg("settings", typeof(System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<PluginSettings>>));
        }

        /// <summary>
        /// Operations with no reply are typed to object in the call-object form, to Task of object
        /// in the Task form and to a plain Action in the callback form. That holds for
        /// CancelDeliveriesOnESClear, ImportFrontData, ImportFrontDataV3,
        /// MarkCardTransactionsVerified and UpdatePluginSettings.
        /// </summary>
        public Brarovo.Data.IServiceMethodCall<object> CancelDeliveriesOnESClear(System.Collections.Generic.ICollection<System.Guid> deliveries) {
            return this.cancelDeliveriesOnESClearCaller.CreateCall<object>(new object[] {
                        deliveries});
        }

        public Brarovo.Data.IServiceMethodCall<FrontEntitiesBackup> GetBackup(Brarovo.Data.FrontEntitiesBackupRequest backupRequest) {
            return this.getBackupCaller.CreateCall<Brarovo.Data.FrontEntitiesBackup>(new object[] {
                        backupRequest});
        }

        /// <summary>
        /// The reply is typed as an ICollection of WeldelixCardTransaction for the single
        /// terminalId passed in.
        /// </summary>
        public Brarovo.Data.IServiceMethodCall<System.Collections.Generic.ICollection<Brarovo.Data.WeldelixCardTransaction>> GetWeldelixTransactionsForVerify(string terminalId) {
            return this.getWeldelixTransactionsForVerifyCaller.CreateCall<System.Collections.Generic.ICollection<Brarovo.Data.WeldelixCardTransaction>>(new object[] {
                        terminalId});
        }

        /// <summary>
        /// pendingItemsCount is boxed into the object array; for example ImportFrontData(update, 5)
        /// builds { update, 5 }, with 5 in the slot declared as typeof(int).
        /// </summary>
        public Brarovo.Data.IServiceMethodCall<object> ImportFrontData(Brarovo.Framework.Data.EntitiesUpdate update, int pendingItemsCount) {
            return this.importFrontDataCaller.CreateCall<object>(new object[] {
                        update,
                        pendingItemsCount});
        }

        public Brarovo.Data.IServiceMethodCall<object> ImportFrontDataV3(Brarovo.Data.IsolatedEntitiesContext update) {
            return this.importFrontDataV3Caller.CreateCall<object>(new object[] {
                        update});
        }

        public Brarovo.Data.IServiceMethodCall<object> MarkCardTransactionsVerified(System.Collections.Generic.ICollection<System.Guid> transactionIds) {
            return this.markCardTransactionsVerifiedCaller.CreateCall<object>(new object[] {
                        transactionIds});
        }

        /// <summary>
        /// PerformBatchUpdate and RegisterPaymentSystem are the only two operations in this class
        /// whose reply is typed as bool.
        /// </summary>
        public Brarovo.Data.IServiceMethodCall<bool> PerformBatchUpdate(System.Collections.Generic.List<Brarovo.Framework.Data.CachedEntity> update) {
            return this.performBatchUpdateCaller.CreateCall<bool>(new object[] {
                        update});
        }

        /// <summary>
        /// The array order, name then friendlyName, mirrors the two AddArg calls in the
        /// constructor.
        /// </summary>
        public Brarovo.Data.IServiceMethodCall<bool> RegisterPaymentSystem(string name, string friendlyName) {
            return this.registerPaymentSystemCaller.CreateCall<bool>(new object[] {
                        name,
                        friendlyName});
        }

        public Brarovo.Data.IServiceMethodCall<object> UpdatePluginSettings(System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<PluginSettings>> settings) {
            return this.updatePluginSettingsCaller.CreateCall<object>(new object[] {
                        settings});
        }

        /// <summary>
        /// Callback overloads take errorHandler before resultHandler but pass them to CallAsync as
        /// resultHandler, errorHandler; all nine callback overloads here do the same.
        /// </summary>
        public void CancelDeliveriesOnESClear(System.Collections.Generic.ICollection<System.Guid> deliveries, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action resultHandler) {
            this.cancelDeliveriesOnESClearCaller.CallAsync(new object[] {
                        deliveries}, resultHandler, errorHandler);
        }

        public void GetBackup(Brarovo.Data.FrontEntitiesBackupRequest backupRequest, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<FrontEntitiesBackup> resultHandler) {
            this.getBackupCaller.CallAsync<Brarovo.Data.FrontEntitiesBackup>(new object[] {
                        backupRequest}, resultHandler, errorHandler);
        }

        public void GetWeldelixTransactionsForVerify(string terminalId, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<Brarovo.Data.WeldelixCardTransaction>> resultHandler) {
            this.getWeldelixTransactionsForVerifyCaller.CallAsync<System.Collections.Generic.ICollection<Brarovo.Data.WeldelixCardTransaction>>(new object[] {
                        terminalId}, resultHandler, errorHandler);
        }

        /// <summary>
        /// The callback form sends the same two values in the same positions as the call-object
        /// form, again with pendingItemsCount boxed.
        /// </summary>
        public void ImportFrontData(Brarovo.Framework.Data.EntitiesUpdate update, int pendingItemsCount, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action resultHandler) {
            this.importFrontDataCaller.CallAsync(new object[] {
                        update,
                        pendingItemsCount}, resultHandler, errorHandler);
        }

        public void ImportFrontDataV3(Brarovo.Data.IsolatedEntitiesContext update, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action resultHandler) {
            this.importFrontDataV3Caller.CallAsync(new object[] {
                        update}, resultHandler, errorHandler);
        }

        public void MarkCardTransactionsVerified(System.Collections.Generic.ICollection<System.Guid> transactionIds, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action resultHandler) {
            this.markCardTransactionsVerifiedCaller.CallAsync(new object[] {
                        transactionIds}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Here CallAsync is generic over bool, so the result handler receives the boolean reply;
        /// the reply-less operations use the non-generic CallAsync instead.
        /// </summary>
        public void PerformBatchUpdate(System.Collections.Generic.List<Brarovo.Framework.Data.CachedEntity> update, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<bool> resultHandler) {
            this.performBatchUpdateCaller.CallAsync<bool>(new object[] {
                        update}, resultHandler, errorHandler);
        }

        public void RegisterPaymentSystem(string name, string friendlyName, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<bool> resultHandler) {
            this.registerPaymentSystemCaller.CallAsync<bool>(new object[] {
                        name,
                        friendlyName}, resultHandler, errorHandler);
        }

        public void UpdatePluginSettings(System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<PluginSettings>> settings, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action resultHandler) {
            this.updatePluginSettingsCaller.CallAsync(new object[] {
                        settings}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Task overloads pass asyncState through unchanged and forward requestTimeout, which is
        /// null unless the caller supplies one.
        /// </summary>
        public System.Threading.Tasks.Task<object> CancelDeliveriesOnESClear(System.Collections.Generic.ICollection<System.Guid> deliveries, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.cancelDeliveriesOnESClearCaller.Call<object>(new object[] {
                        deliveries}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<FrontEntitiesBackup> GetBackup(Brarovo.Data.FrontEntitiesBackupRequest backupRequest, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.getBackupCaller.Call<Brarovo.Data.FrontEntitiesBackup>(new object[] {
                        backupRequest}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Brarovo.Data.WeldelixCardTransaction>> GetWeldelixTransactionsForVerify(string terminalId, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.getWeldelixTransactionsForVerifyCaller.Call<System.Collections.Generic.ICollection<Brarovo.Data.WeldelixCardTransaction>>(new object[] {
                        terminalId}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The two values keep the same positions as in the other ImportFrontData overloads, so the
        /// three stay in step with the constructor's declarations.
        /// </summary>
        public System.Threading.Tasks.Task<object> ImportFrontData(Brarovo.Framework.Data.EntitiesUpdate update, int pendingItemsCount, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.importFrontDataCaller.Call<object>(new object[] {
                        update,
                        pendingItemsCount}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> ImportFrontDataV3(Brarovo.Data.IsolatedEntitiesContext update, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.importFrontDataV3Caller.Call<object>(new object[] {
                        update}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> MarkCardTransactionsVerified(System.Collections.Generic.ICollection<System.Guid> transactionIds, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.markCardTransactionsVerifiedCaller.Call<object>(new object[] {
                        transactionIds}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<bool> PerformBatchUpdate(System.Collections.Generic.List<Brarovo.Framework.Data.CachedEntity> update, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.performBatchUpdateCaller.Call<bool>(new object[] {
                        update}, asyncState, requestTimeout);
        }

        /// <summary>
        /// This resolves to a Task of bool, and its two string arguments keep the declared order
        /// name, friendlyName.
        /// </summary>
        public System.Threading.Tasks.Task<bool> RegisterPaymentSystem(string name, string friendlyName, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.registerPaymentSystemCaller.Call<bool>(new object[] {
                        name,
                        friendlyName}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Like the other reply-less operations, this Task form is typed to object.
        /// </summary>
        public System.Threading.Tasks.Task<object> UpdatePluginSettings(System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<PluginSettings>> settings, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.updatePluginSettingsCaller.Call<object>(new object[] {
                        settings}, asyncState, requestTimeout);
        }
    }
}
