/*
 * Declares maintenance calls against the server database. They cover manual and automatic backups,
 * listing and removing backups, and reading database info, the current maintenance task and the
 * last backup status. They also clean events, clear the log or the whole database, rebuild
 * indexes, restart the database, and store backup and event cleanup settings. Every operation
 * exists in a Task form with asyncState and optional requestTimeout, an IServiceMethodCall form
 * and a callback form with AsyncErrorHandler and result Action. Operations with no result are
 * typed Task<object> and report completion through a parameterless Action.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface IDBMaintenanceService
    {
        /// <summary>
        /// AutoBackupNow and ManualBackupNow take identical arguments and return nothing, so only
        /// the name tells them apart at the call site.
        /// </summary>
        System.Threading.Tasks.Task<object> AutoBackupNow(object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<object> AutoBackupNow();

        void AutoBackupNow(AsyncErrorHandler errorHandler, Action resultHandler);


        System.Threading.Tasks.Task<object> CleanEvents(object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<object> CleanEvents();

        void CleanEvents(AsyncErrorHandler errorHandler, Action resultHandler);


        /// <summary>
        /// Takes no arguments at all, so nothing in the call narrows what gets cleared.
        /// </summary>
        System.Threading.Tasks.Task<object> ClearDb(object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<object> ClearDb();

        void ClearDb(AsyncErrorHandler errorHandler, Action resultHandler);


        /// <summary>
        /// The simpleRecoveryModel flag is the only input. It is a plain bool with no default, so
        /// every caller must choose it.
        /// </summary>
        System.Threading.Tasks.Task<object> ClearLog(bool simpleRecoveryModel, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<object> ClearLog(bool simpleRecoveryModel);

        void ClearLog(bool simpleRecoveryModel, AsyncErrorHandler errorHandler, Action resultHandler);


        /// <summary>
        /// Backups come back in a dictionary keyed by string, the same type RemoveBackup takes as
        /// its name.
        /// </summary>
        System.Threading.Tasks.Task<Dictionary<string, DBBackupInfo>> GetBackupsList(object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<Dictionary<string, DBBackupInfo>> GetBackupsList();

        void GetBackupsList(AsyncErrorHandler errorHandler, Action<Dictionary<string, DBBackupInfo>> resultHandler);


        /// <summary>
        /// Info is returned as DBInfoParameter-to-string pairs, so every value arrives as text and
        /// callers parse it themselves.
        /// </summary>
        System.Threading.Tasks.Task<Dictionary<DBInfoParameter, string>> GetDBInfo(object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<Dictionary<DBInfoParameter, string>> GetDBInfo();

        void GetDBInfo(AsyncErrorHandler errorHandler, Action<Dictionary<DBInfoParameter, string>> resultHandler);


        /// <summary>
        /// Returns a single DBMaintenanceTaskType value, so one call reports one current task.
        /// </summary>
        System.Threading.Tasks.Task<DBMaintenanceTaskType> GetDBMaintenanceCurrentTask(object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<DBMaintenanceTaskType> GetDBMaintenanceCurrentTask();

        void GetDBMaintenanceCurrentTask(AsyncErrorHandler errorHandler, Action<DBMaintenanceTaskType> resultHandler);


        System.Threading.Tasks.Task<DbLastBackupStatus> GetLastBackupStatus(object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<DbLastBackupStatus> GetLastBackupStatus();

        void GetLastBackupStatus(AsyncErrorHandler errorHandler, Action<DbLastBackupStatus> resultHandler);


        System.Threading.Tasks.Task<bool> IsAutobackupsEnabled(object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<bool> IsAutobackupsEnabled();

        void IsAutobackupsEnabled(AsyncErrorHandler errorHandler, Action<bool> resultHandler);


        System.Threading.Tasks.Task<object> ManualBackupNow(object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<object> ManualBackupNow();

        void ManualBackupNow(AsyncErrorHandler errorHandler, Action resultHandler);


        /// <summary>
        /// As with ClearLog, the recovery model choice is a required bool argument with no default.
        /// </summary>
        System.Threading.Tasks.Task<object> RebuildIndexes(bool runInBulkLoggedRecoveryModel, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<object> RebuildIndexes(bool runInBulkLoggedRecoveryModel);

        void RebuildIndexes(bool runInBulkLoggedRecoveryModel, AsyncErrorHandler errorHandler, Action resultHandler);


        System.Threading.Tasks.Task<object> RemoveBackup(string name, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<object> RemoveBackup(string name);

        void RemoveBackup(string name, AsyncErrorHandler errorHandler, Action resultHandler);


        System.Threading.Tasks.Task<object> RestartDB(object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<object> RestartDB();

        void RestartDB(AsyncErrorHandler errorHandler, Action resultHandler);


        /// <summary>
        /// Both settings objects are sent together in one call, so updating either one means
        /// supplying the other as well.
        /// </summary>
        System.Threading.Tasks.Task<object> SetDbMaintenanceSettings(BackupSettings backupSettings, CleanEventsSettings cleanEventsSettings, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<object> SetDbMaintenanceSettings(BackupSettings backupSettings, CleanEventsSettings cleanEventsSettings);

        void SetDbMaintenanceSettings(BackupSettings backupSettings, CleanEventsSettings cleanEventsSettings, AsyncErrorHandler errorHandler, Action resultHandler);
    }
}
