/*
 * Exposes the remote operations registered under the "dbmaintenance" string as ordinary client
 * methods, each of which forwards to a RemoteMethodCaller. The constructor builds one caller per
 * operation and registers any named, typed arguments. Each public method packs its parameters into
 * an object array in that registered order and hands it to the matching caller. Every operation
 * has three overloads sharing one caller: CreateCall returns an IServiceMethodCall<T>, CallAsync
 * reports through result and error callbacks, and Call returns a Task<T> with an async state and
 * optional timeout. The callers are the only state the class holds.
 */
namespace Brarovo.Data {
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;

	using Microsoft.Extensions.DependencyInjection;

	using Brarovo.Framework.Common;
	using Brarovo.Framework.Data;
	using Brarovo.Framework.Remoting;

	/// <summary>
	/// Implements IDBMaintenanceService with thin wrappers only; the internal constructor means
	/// instances can be created only inside this assembly.
	/// </summary>
	internal class DBMaintenanceService : IDBMaintenanceService {
		/// <summary>
		/// One caller per remote operation, built once in the constructor and reused by the
		/// CreateCall, callback and Task overloads of that operation. Being readonly, none can be
		/// replaced after construction, so the argument registrations made there hold for every
		/// later call.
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
		/// Every caller gets the same first string plus a per-operation second string. Only four
		/// operations register arguments: clearLog, rebuildIndexes, removeBackup and
		/// setDbMaintenanceSettings. The arrays built below list values in exactly the order and
		/// count registered here, so adding, removing or reordering an AddArg call means changing
		/// all three overloads of that operation together.
		/// </summary>
		internal DBMaintenanceService() {
			autoBackupNowCaller = new RemoteMethodCaller("dbmaintenance", "autoBackupNow");
			cleanEventsCaller = new RemoteMethodCaller("dbmaintenance", "cleanEvents");
			clearDbCaller = new RemoteMethodCaller("dbmaintenance", "clearDb");
			clearLogCaller = new RemoteMethodCaller("dbmaintenance", "clearLog");
			// A single bool is registered, so each ClearLog overload sends a one-element array
			// holding that flag.
			clearLogCaller.AddArg("simpleRecoveryModel", typeof(bool));
			getBackupsListCaller = new RemoteMethodCaller("dbmaintenance", "getBackupsList");
			getDBInfoCaller = new RemoteMethodCaller("dbmaintenance", "getDBInfo");
			getDBMaintenanceCurrentTaskCaller = new RemoteMethodCaller("dbmaintenance", "getDBMaintenanceCurrentTask");
			getLastBackupStatusCaller = new RemoteMethodCaller("dbmaintenance", "getLastBackupStatus");
			isAutobackupsEnabledCaller = new RemoteMethodCaller("dbmaintenance", "isAutobackupsEnabled");
			manualBackupNowCaller = new RemoteMethodCaller("dbmaintenance", "manualBackupNow");
			rebuildIndexesCaller = new RemoteMethodCaller("dbmaintenance", "rebuildIndexes");
			// Registered as bool, matching the one-element arrays built by the three
			// RebuildIndexes overloads.
			rebuildIndexesCaller.AddArg("runInBulkLoggedRecoveryModel", typeof(bool));
			removeBackupCaller = new RemoteMethodCaller("dbmaintenance", "removeBackup");
			// Registered as string; the RemoveBackup overloads pass the name through without
			// checking it for null or empty.
			removeBackupCaller.AddArg("name", typeof(string));
			restartDBCaller = new RemoteMethodCaller("dbmaintenance", "restartDB");
			setDbMaintenanceSettingsCaller = new RemoteMethodCaller("dbmaintenance", "setDbMaintenanceSettings");
			// Two registrations in this order, so every SetDbMaintenanceSettings array carries
			// backupSettings first and cleanEventsSettings second.
			setDbMaintenanceSettingsCaller.AddArg("backupSettings", typeof(BackupSettings));
			setDbMaintenanceSettingsCaller.AddArg("cleanEventsSettings", typeof(CleanEventsSettings));
		}

		/// <summary>
		/// CreateCall overloads pass only the caller's argument array, with no callback, state or
		/// timeout. Operations with no result use object as the result type. new object[0] matches
		/// the zero arguments registered for parameterless operations such as this one.
		/// </summary>
		public IServiceMethodCall<object> AutoBackupNow() {
			return autoBackupNowCaller.CreateCall<object>(new object[0]);
		}

		public IServiceMethodCall<object> CleanEvents() {
			return cleanEventsCaller.CreateCall<object>(new object[0]);
		}

		public IServiceMethodCall<object> ClearDb() {
			return clearDbCaller.CreateCall<object>(new object[0]);
		}

		/// <summary>
		/// Example: ClearLog(true) builds { true }, which lines up with the single
		/// simpleRecoveryModel registration; the bool is boxed into the object array.
		/// </summary>
		public IServiceMethodCall<object> ClearLog(bool simpleRecoveryModel) {
			return clearLogCaller.CreateCall<object>(new object[] {simpleRecoveryModel});
		}

		/// <summary>
		/// The result type is a dictionary from string to DBBackupInfo; it is fixed only by the
		/// generic argument given to CreateCall.
		/// </summary>
		public IServiceMethodCall<Dictionary<string, DBBackupInfo>> GetBackupsList() {
			return getBackupsListCaller.CreateCall<Dictionary<string, DBBackupInfo>>(new object[0]);
		}

		/// <summary>
		/// The result type is a dictionary keyed by DBInfoParameter with string values; this method
		/// itself does no conversion.
		/// </summary>
		public IServiceMethodCall<Dictionary<DBInfoParameter, string>> GetDBInfo() {
			return getDBInfoCaller.CreateCall<Dictionary<DBInfoParameter, string>>(new object[0]);
		}

		public IServiceMethodCall<DBMaintenanceTaskType> GetDBMaintenanceCurrentTask() {
			return getDBMaintenanceCurrentTaskCaller.CreateCall<DBMaintenanceTaskType>(new object[0]);
		}

		public IServiceMethodCall<DbLastBackupStatus> GetLastBackupStatus() {
			return getLastBackupStatusCaller.CreateCall<DbLastBackupStatus>(new object[0]);
		}

		public IServiceMethodCall<bool> IsAutobackupsEnabled() {
			return isAutobackupsEnabledCaller.CreateCall<bool>(new object[0]);
		}

		public IServiceMethodCall<object> ManualBackupNow() {
			return manualBackupNowCaller.CreateCall<object>(new object[0]);
		}

		public IServiceMethodCall<object> RebuildIndexes(bool runInBulkLoggedRecoveryModel) {
			return rebuildIndexesCaller.CreateCall<object>(new object[] {runInBulkLoggedRecoveryModel});
		}

		public IServiceMethodCall<object> RemoveBackup(string name) {
			// The name goes through as given; a null string is boxed into the array like any other
			// value.
			return removeBackupCaller.CreateCall<object>(new object[] {name});
		}

		public IServiceMethodCall<object> RestartDB() {
			return restartDBCaller.CreateCall<object>(new object[0]);
		}

		public IServiceMethodCall<object> SetDbMaintenanceSettings(BackupSettings backupSettings, CleanEventsSettings cleanEventsSettings) {
			// Both settings objects go in one array in registration order. Neither is checked for
			// null here.
			return setDbMaintenanceSettingsCaller.CreateCall<object>(new object[] {backupSettings, cleanEventsSettings});
		}

		/// <summary>
		/// Callback overloads take errorHandler before resultHandler in their own signatures but
		/// pass them to CallAsync as resultHandler, then errorHandler. Operations without a result
		/// use the non-generic CallAsync with a plain Action.
		/// </summary>
		public void AutoBackupNow(AsyncErrorHandler errorHandler, Action resultHandler) {
			autoBackupNowCaller.CallAsync(new object[0], resultHandler, errorHandler);
		}

		public void CleanEvents(AsyncErrorHandler errorHandler, Action resultHandler) {
			cleanEventsCaller.CallAsync(new object[0], resultHandler, errorHandler);
		}

		public void ClearDb(AsyncErrorHandler errorHandler, Action resultHandler) {
			clearDbCaller.CallAsync(new object[0], resultHandler, errorHandler);
		}

		public void ClearLog(bool simpleRecoveryModel, AsyncErrorHandler errorHandler, Action resultHandler) {
			clearLogCaller.CallAsync(new object[] {simpleRecoveryModel}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Operations that return data use the generic CallAsync, so resultHandler receives the
		/// typed value, here the backup dictionary.
		/// </summary>
		public void GetBackupsList(AsyncErrorHandler errorHandler, Action<Dictionary<string, DBBackupInfo>> resultHandler) {
			getBackupsListCaller.CallAsync<Dictionary<string, DBBackupInfo>>(new object[0], resultHandler, errorHandler);
		}

		public void GetDBInfo(AsyncErrorHandler errorHandler, Action<Dictionary<DBInfoParameter, string>> resultHandler) {
			getDBInfoCaller.CallAsync<Dictionary<DBInfoParameter, string>>(new object[0], resultHandler, errorHandler);
		}

		public void GetDBMaintenanceCurrentTask(AsyncErrorHandler errorHandler, Action<DBMaintenanceTaskType> resultHandler) {
			getDBMaintenanceCurrentTaskCaller.CallAsync<DBMaintenanceTaskType>(new object[0], resultHandler, errorHandler);
		}

		public void GetLastBackupStatus(AsyncErrorHandler errorHandler, Action<DbLastBackupStatus> resultHandler) {
			getLastBackupStatusCaller.CallAsync<DbLastBackupStatus>(new object[0], resultHandler, errorHandler);
		}

		public void IsAutobackupsEnabled(AsyncErrorHandler errorHandler, Action<bool> resultHandler) {
			isAutobackupsEnabledCaller.CallAsync<bool>(new object[0], resultHandler, errorHandler);
		}

		public void ManualBackupNow(AsyncErrorHandler errorHandler, Action resultHandler) {
			manualBackupNowCaller.CallAsync(new object[0], resultHandler, errorHandler);
		}

		public void RebuildIndexes(bool runInBulkLoggedRecoveryModel, AsyncErrorHandler errorHandler, Action resultHandler) {
			// Same one-element array as the other RebuildIndexes overloads, with the handler order
			// swapped as in every callback overload.
			rebuildIndexesCaller.CallAsync(new object[] {runInBulkLoggedRecoveryModel}, resultHandler, errorHandler);
		}

		public void RemoveBackup(string name, AsyncErrorHandler errorHandler, Action resultHandler) {
			removeBackupCaller.CallAsync(new object[] {name}, resultHandler, errorHandler);
		}

		public void RestartDB(AsyncErrorHandler errorHandler, Action resultHandler) {
			restartDBCaller.CallAsync(new object[0], resultHandler, errorHandler);
		}

		/// <summary>
		/// Same two-argument order as the CreateCall and Task overloads, so the array still matches
		/// the constructor's registrations.
		/// </summary>
		public void SetDbMaintenanceSettings(BackupSettings backupSettings, CleanEventsSettings cleanEventsSettings, AsyncErrorHandler errorHandler, Action resultHandler) {
			setDbMaintenanceSettingsCaller.CallAsync(new object[] {backupSettings, cleanEventsSettings}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Task overloads forward asyncState and requestTimeout unchanged to Call. Omitting the
		/// timeout passes null, and how null is treated is decided inside Call. Operations with no
		/// result still return Task&lt;object&gt;.
		/// </summary>
		public Task<object> AutoBackupNow(object asyncState, TimeSpan? requestTimeout = null) {
			return autoBackupNowCaller.Call<object>(new object[0], asyncState, requestTimeout);
		}

		public Task<object> CleanEvents(object asyncState, TimeSpan? requestTimeout = null) {
			return cleanEventsCaller.Call<object>(new object[0], asyncState, requestTimeout);
		}

		public Task<object> ClearDb(object asyncState, TimeSpan? requestTimeout = null) {
			return clearDbCaller.Call<object>(new object[0], asyncState, requestTimeout);
		}

		public Task<object> ClearLog(bool simpleRecoveryModel, object asyncState, TimeSpan? requestTimeout = null) {
			return clearLogCaller.Call<object>(new object[] { simpleRecoveryModel }, asyncState, requestTimeout);
		}

		public Task<Dictionary<string, DBBackupInfo>> GetBackupsList(object asyncState, TimeSpan? requestTimeout = null) {
			return getBackupsListCaller.Call<Dictionary<string, DBBackupInfo>>(new object[0], asyncState, requestTimeout);
		}

		public Task<Dictionary<DBInfoParameter, string>> GetDBInfo(object asyncState, TimeSpan? requestTimeout = null) {
			return getDBInfoCaller.Call<Dictionary<DBInfoParameter, string>>(new object[0], asyncState, requestTimeout);
		}

		public Task<DBMaintenanceTaskType> GetDBMaintenanceCurrentTask(object asyncState, TimeSpan? requestTimeout = null) {
			return getDBMaintenanceCurrentTaskCaller.Call<DBMaintenanceTaskType>(new object[0], asyncState, requestTimeout);
		}

		public Task<DbLastBackupStatus> GetLastBackupStatus(object asyncState, TimeSpan? requestTimeout = null) {
			return getLastBackupStatusCaller.Call<DbLastBackupStatus>(new object[0], asyncState, requestTimeout);
		}

		public Task<bool> IsAutobackupsEnabled(object asyncState, TimeSpan? requestTimeout = null) {
			return isAutobackupsEnabledCaller.Call<bool>(new object[0], asyncState, requestTimeout);
		}

		public Task<object> ManualBackupNow(object asyncState, TimeSpan? requestTimeout = null) {
			return manualBackupNowCaller.Call<object>(new object[0], asyncState, requestTimeout);
		}

		public Task<object> RebuildIndexes(bool runInBulkLoggedRecoveryModel, object asyncState, TimeSpan? requestTimeout = null) {
			return rebuildIndexesCaller.Call<object>(new object[] { runInBulkLoggedRecoveryModel }, asyncState, requestTimeout);
		}

		public Task<object> RemoveBackup(string name, object asyncState, TimeSpan? requestTimeout = null) {
			return removeBackupCaller.Call<object>(new object[] { name }, asyncState, requestTimeout);
		}

		public Task<object> RestartDB(object asyncState, TimeSpan? requestTimeout = null) {
			return restartDBCaller.Call<object>(new object[0], asyncState, requestTimeout);
		}

		public Task<object> SetDbMaintenanceSettings(BackupSettings backupSettings, CleanEventsSettings cleanEventsSettings, object asyncState, TimeSpan? requestTimeout = null) {
			// The array must keep the constructor's two-argument order, as in the other overloads
			// of this operation.
			return setDbMaintenanceSettingsCaller.Call<object>(new object[] { backupSettings, cleanEventsSettings }, asyncState, requestTimeout);
		}
	}
}
