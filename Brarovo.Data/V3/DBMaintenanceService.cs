/*
 * Gives client code a proxy for a remote service registered as "DBMaintenanceService", covering
 * its backup, cleanup, log, index, restart, info and settings operations. The constructor builds
 * one RemoteMethodCaller per remote operation and registers that operation's parameter names and
 * types. Each operation is then exposed three ways, and all three reuse the same caller:
 * CreateCall returns an IServiceMethodCall object, CallAsync reports through an error handler and
 * a result handler, and Call returns a Task. The callers are created once and never replaced, so
 * every call from one instance goes through the same caller objects.
 */
namespace Brarovo.Data.V3
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    
    
    /// <summary>
    /// Implements IDBMaintenanceService as a thin forwarder. No method here validates, transforms
    /// or caches anything. Each one packs its arguments into an object array and hands them to the
    /// matching caller. Operations with no result are typed as object for CreateCall and Call, and
    /// take a plain Action for CallAsync.
    /// </summary>
    internal class DBMaintenanceService : IDBMaintenanceService
    {
        
        /// <summary>
        /// Each field binds one remote operation name on "DBMaintenanceService". The field is
        /// readonly and set only in the constructor, and it is shared by the three overloads of the
        /// matching public method.
        /// </summary>
        private readonly RemoteMethodCaller autoBackupNowCaller;
        
        private readonly RemoteMethodCaller cleanEventsCaller;
        
        private readonly RemoteMethodCaller clearDbCaller;
        
        private readonly RemoteMethodCaller clearLogCaller;
        
        private readonly RemoteMethodCaller getBackupsListCaller;
        
        private readonly RemoteMethodCaller getDBInfoCaller;
        
        private readonly RemoteMethodCaller getDBMaintenanceCurrentTaskCaller;
        
        private readonly RemoteMethodCaller getLastBackupStatusCaller;
        
        private readonly RemoteMethodCaller isAutobackupsEnabledCaller;
        
        private readonly RemoteMethodCaller manualBackupNowCaller;
        
        private readonly RemoteMethodCaller rebuildIndexesCaller;
        
        private readonly RemoteMethodCaller removeBackupCaller;
        
        private readonly RemoteMethodCaller restartDBCaller;

        private readonly RemoteMethodCaller setDbMaintenanceSettingsCaller;
        

        /// <summary>
        /// Builds all fourteen callers. Only clearLog, rebuildIndexes, removeBackup and
        /// setDbMaintenanceSettings register parameters. The other ten take none, which is why
        /// their public methods pass an empty array.
        /// </summary>
        internal DBMaintenanceService()
        {
            this.autoBackupNowCaller = new RemoteMethodCaller("DBMaintenanceService", "autoBackupNow");
            this.cleanEventsCaller = new RemoteMethodCaller("DBMaintenanceService", "cleanEvents");
            this.clearDbCaller = new RemoteMethodCaller("DBMaintenanceService", "clearDb");
            this.clearLogCaller = new RemoteMethodCaller("DBMaintenanceService", "clearLog");
            // Registers one bool named "simpleRecoveryModel". The three ClearLog overloads each
            // send exactly one value in that slot.
            this.clearLogCaller.AddArg("simpleRecoveryModel", typeof(bool));
            this.getBackupsListCaller = new RemoteMethodCaller("DBMaintenanceService", "getBackupsList");
            this.getDBInfoCaller = new RemoteMethodCaller("DBMaintenanceService", "getDBInfo");
            this.getDBMaintenanceCurrentTaskCaller = new RemoteMethodCaller("DBMaintenanceService", "getDBMaintenanceCurrentTask");
            this.getLastBackupStatusCaller = new RemoteMethodCaller("DBMaintenanceService", "getLastBackupStatus");
            this.isAutobackupsEnabledCaller = new RemoteMethodCaller("DBMaintenanceService", "isAutobackupsEnabled");
            this.manualBackupNowCaller = new RemoteMethodCaller("DBMaintenanceService", "manualBackupNow");
            this.rebuildIndexesCaller = new RemoteMethodCaller("DBMaintenanceService", "rebuildIndexes");
            // Same pattern as clearLog: a single bool, here named "runInBulkLoggedRecoveryModel".
            this.rebuildIndexesCaller.AddArg("runInBulkLoggedRecoveryModel", typeof(bool));
            this.removeBackupCaller = new RemoteMethodCaller("DBMaintenanceService", "removeBackup");
            // The backup is addressed by a string "name". A null name is not rejected here and
            // would be placed into the array as is.
            this.removeBackupCaller.AddArg("name", typeof(string));
            this.restartDBCaller = new RemoteMethodCaller("DBMaintenanceService", "restartDB");
            this.setDbMaintenanceSettingsCaller = new RemoteMethodCaller("DBMaintenanceService", "setDbMaintenanceSettings");
            // Registration order is backupSettings first, then cleanEventsSettings. The arrays in
            // all three SetDbMaintenanceSettings overloads list the values in that same order, so
            // a change to one should be mirrored in the others.
            this.setDbMaintenanceSettingsCaller.AddArg("backupSettings", typeof(BackupSettings));
            this.setDbMaintenanceSettingsCaller.AddArg("cleanEventsSettings", typeof(CleanEventsSettings));
        }

        /// <summary>
        /// CreateCall overloads only build a call object from the caller and the argument array.
        /// Nothing in this class issues that call. new object[0] supplies zero values to match the
        /// zero parameters registered for autoBackupNow.
        /// </summary>
        public IServiceMethodCall<object> AutoBackupNow()
        {
            return this.autoBackupNowCaller.CreateCall<object>(new object[0]);
        }

        public IServiceMethodCall<object> CleanEvents()
        {
            return this.cleanEventsCaller.CreateCall<object>(new object[0]);
        }

        public IServiceMethodCall<object> ClearDb()
        {
            return this.clearDbCaller.CreateCall<object>(new object[0]);
        }

        /// <summary>
        /// The bool is boxed into a one-element array, matching the single parameter registered for
        /// clearLog.
        /// </summary>
        public IServiceMethodCall<object> ClearLog(bool simpleRecoveryModel)
        {
            return this.clearLogCaller.CreateCall<object>(new object[]
            {
                simpleRecoveryModel
            });
        }

        /// <summary>
        /// The result type is a string-keyed dictionary of DBBackupInfo. It is passed as the
        /// generic argument so the caller produces that type rather than object.
        /// </summary>
        public IServiceMethodCall<Dictionary<string, DBBackupInfo>> GetBackupsList()
        {
            return this.getBackupsListCaller.CreateCall<Dictionary<string, DBBackupInfo>>(new object[0]);
        }

        public IServiceMethodCall<Dictionary<DBInfoParameter, string>> GetDBInfo()
        {
            return this.getDBInfoCaller.CreateCall<Dictionary<DBInfoParameter, string>>(new object[0]);
        }

        /// <summary>
        /// The result is typed as DBMaintenanceTaskType, which lets callers check which maintenance
        /// task is current before starting another.
        /// </summary>
        public IServiceMethodCall<DBMaintenanceTaskType> GetDBMaintenanceCurrentTask()
        {
            return this.getDBMaintenanceCurrentTaskCaller.CreateCall<DBMaintenanceTaskType>(new object[0]);
        }

        public IServiceMethodCall<DbLastBackupStatus> GetLastBackupStatus()
        {
            return this.getLastBackupStatusCaller.CreateCall<DbLastBackupStatus>(new object[0]);
        }

        public IServiceMethodCall<bool> IsAutobackupsEnabled()
        {
            return this.isAutobackupsEnabledCaller.CreateCall<bool>(new object[0]);
        }

        public IServiceMethodCall<object> ManualBackupNow()
        {
            return this.manualBackupNowCaller.CreateCall<object>(new object[0]);
        }

        /// <summary>
        /// The single bool fills the "runInBulkLoggedRecoveryModel" slot registered in the
        /// constructor.
        /// </summary>
        public IServiceMethodCall<object> RebuildIndexes(bool runInBulkLoggedRecoveryModel)
        {
            return this.rebuildIndexesCaller.CreateCall<object>(new object[]
            {
                runInBulkLoggedRecoveryModel
            });
        }

        public IServiceMethodCall<object> RemoveBackup(string name)
        {
            return this.removeBackupCaller.CreateCall<object>(new object[]
            {
                name
            });
        }

        public IServiceMethodCall<object> RestartDB()
        {
            return this.restartDBCaller.CreateCall<object>(new object[0]);
        }

        /// <summary>
        /// Both settings objects go in registration order. A null for either one is forwarded
        /// without a check.
        /// </summary>
        public IServiceMethodCall<object> SetDbMaintenanceSettings(BackupSettings backupSettings, CleanEventsSettings cleanEventsSettings)
        {
            return this.setDbMaintenanceSettingsCaller.CreateCall<object>(new object[]
            {
                backupSettings,
                cleanEventsSettings
            });
        }

        /// <summary>
        /// Callback overloads reorder their parameters when forwarding: the signature takes
        /// errorHandler before resultHandler, but CallAsync receives the argument array, then
        /// resultHandler, then errorHandler, then null. Every CallAsync call in this class passes
        /// null as the fourth argument.
        /// </summary>
        public void AutoBackupNow(AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.autoBackupNowCaller.CallAsync(
                new object[0], 
                resultHandler, 
                errorHandler, 
                null);
        }

        public void CleanEvents(AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.cleanEventsCaller.CallAsync(new object[0], resultHandler, errorHandler, null);
        }

        public void ClearDb(AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.clearDbCaller.CallAsync(
                new object[0], 
                resultHandler, 
                errorHandler, 
                null);
        }

        /// <summary>
        /// The bool is wrapped exactly as in the CreateCall and Task overloads, so all three
        /// ClearLog forms send the same argument array.
        /// </summary>
        public void ClearLog(bool simpleRecoveryModel, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.clearLogCaller.CallAsync(
                new object[] {
                        simpleRecoveryModel
                    },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// resultHandler is an Action of the dictionary type here, because this operation returns
        /// data rather than nothing.
        /// </summary>
        public void GetBackupsList(AsyncErrorHandler errorHandler, Action<Dictionary<string, DBBackupInfo>> resultHandler)
        {
            this.getBackupsListCaller.CallAsync(
                new object[0], 
                resultHandler, 
                errorHandler, 
                null);
        }

        public void GetDBInfo(AsyncErrorHandler errorHandler, Action<Dictionary<DBInfoParameter, string>> resultHandler)
        {
            this.getDBInfoCaller.CallAsync(
                new object[0], 
                resultHandler, 
                errorHandler, 
                null);
        }

        public void GetDBMaintenanceCurrentTask(AsyncErrorHandler errorHandler, Action<DBMaintenanceTaskType> resultHandler)
        {
            this.getDBMaintenanceCurrentTaskCaller.CallAsync(
                new object[0], 
                resultHandler, 
                errorHandler, 
                null);
        }

        public void GetLastBackupStatus(AsyncErrorHandler errorHandler, Action<DbLastBackupStatus> resultHandler)
        {
            this.getLastBackupStatusCaller.CallAsync(
                new object[0], 
                resultHandler, 
                errorHandler, 
                null);
        }

        /// <summary>
        /// resultHandler receives the bool result of isAutobackupsEnabled. Errors go to
        /// errorHandler instead.
        /// </summary>
        public void IsAutobackupsEnabled(AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            this.isAutobackupsEnabledCaller.CallAsync(
                new object[0], 
                resultHandler, 
                errorHandler, 
                null);
        }

        public void ManualBackupNow(AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.manualBackupNowCaller.CallAsync(new object[0], resultHandler, errorHandler, null);
        }

        public void RebuildIndexes(bool runInBulkLoggedRecoveryModel, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.rebuildIndexesCaller.CallAsync(
                new object[] {
                        runInBulkLoggedRecoveryModel
                    },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// name is forwarded without validation, as in the other two RemoveBackup overloads.
        /// </summary>
        public void RemoveBackup(string name, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.removeBackupCaller.CallAsync(
                new object[] {
                        name
                    },
                resultHandler,
                errorHandler,
                null);
        }

        public void RestartDB(AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.restartDBCaller.CallAsync(
                new object[0], 
                resultHandler, 
                errorHandler, 
                null);
        }

        /// <summary>
        /// The array order matches the AddArg order in the constructor, backupSettings then
        /// cleanEventsSettings, with both handlers swapped into CallAsync's order.
        /// </summary>
        public void SetDbMaintenanceSettings(BackupSettings backupSettings, CleanEventsSettings cleanEventsSettings, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setDbMaintenanceSettingsCaller.CallAsync(
                new object[] {
                        backupSettings,
                        cleanEventsSettings
                    },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// Task overloads pass asyncState and requestTimeout through unchanged. Omitting
        /// requestTimeout sends null, and this class adds no timeout of its own.
        /// </summary>
        public Task<object> AutoBackupNow(object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.autoBackupNowCaller.Call<object>(new object[0], asyncState, requestTimeout);
        }

        public Task<object> CleanEvents(object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.cleanEventsCaller.Call<object>(new object[0], asyncState, requestTimeout);
        }

        public Task<object> ClearDb(object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.clearDbCaller.Call<object>(new object[0], asyncState, requestTimeout);
        }

        /// <summary>
        /// Same single-bool array as the other ClearLog forms, plus the pass-through state and
        /// timeout.
        /// </summary>
        public Task<object> ClearLog(bool simpleRecoveryModel, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.clearLogCaller.Call<object>(
                new object[] {
                        simpleRecoveryModel
                    }, asyncState, requestTimeout);
        }

        public Task<Dictionary<string, DBBackupInfo>> GetBackupsList(object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getBackupsListCaller.Call<Dictionary<string, DBBackupInfo>>(new object[0], asyncState, requestTimeout);
        }

        public Task<Dictionary<DBInfoParameter, string>> GetDBInfo(object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getDBInfoCaller.Call<Dictionary<DBInfoParameter, string>>(new object[0], asyncState, requestTimeout);
        }

        /// <summary>
        /// The Task result is typed as DBMaintenanceTaskType through Call's generic argument.
        /// </summary>
        public Task<DBMaintenanceTaskType> GetDBMaintenanceCurrentTask(object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getDBMaintenanceCurrentTaskCaller.Call<DBMaintenanceTaskType>(new object[0], asyncState, requestTimeout);
        }

        public Task<DbLastBackupStatus> GetLastBackupStatus(object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getLastBackupStatusCaller.Call<DbLastBackupStatus>(new object[0], asyncState, requestTimeout);
        }

        public Task<bool> IsAutobackupsEnabled(object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.isAutobackupsEnabledCaller.Call<bool>(new object[0], asyncState, requestTimeout);
        }

        public Task<object> ManualBackupNow(object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.manualBackupNowCaller.Call<object>(new object[0], asyncState, requestTimeout);
        }

        /// <summary>
        /// The array is laid out across several lines but holds only the one bool.
        /// </summary>
        public Task<object> RebuildIndexes(bool runInBulkLoggedRecoveryModel, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.rebuildIndexesCaller.Call<object>(
                new object[]
                    {
                        runInBulkLoggedRecoveryModel
                    }, asyncState, requestTimeout);
        }

        public Task<object> RemoveBackup(string name, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.removeBackupCaller.Call<object>(
                new object[]
                    {
                        name
                    }, asyncState, requestTimeout);
        }

        public Task<object> RestartDB(object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.restartDBCaller.Call<object>(new object[0], asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the two settings objects in registration order, and returns a Task typed as object
        /// because the operation has no result.
        /// </summary>
        public Task<object> SetDbMaintenanceSettings(BackupSettings backupSettings, CleanEventsSettings cleanEventsSettings, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.setDbMaintenanceSettingsCaller.Call<object>(
                new object[]
                    {
                        backupSettings,
                        cleanEventsSettings
                    }, asyncState, requestTimeout);
        }
    }
}
