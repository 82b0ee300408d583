/*
 * Contract for the cash server host: a liveness check, the current ServerState and terminal-role
 * flags, terminal registration, plugin service buttons, forced synchronization and diagnostics. It
 * also covers administrative work on unclosed cafe sessions, entity locks held by terminals and
 * the edit-after-fiscalization-error flag. Restart, client notification and shutdown requests
 * reach subscribers through three events.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.ConnectionManager;

namespace Brarovo.CashServer.Services.Core
{
	public interface ICashServerService
	{
		void CheckIsAlive();
		ServerState ServerState { get; }
		bool TerminalRegistrationNeeded { get; }
		bool IsTerminal { get; }
		bool IsMainCash { get; }
		ServerConfigParams DefaultConfigParams { get; }
		/// <summary>
		/// Returns success as a bool and hands the failure text back through error.
		/// </summary>
		bool RegisterTerminal(ServerConfigParams prms, out string error);
		IReadOnlyCollection<PluginButton> GetPluginsWindowsServiceButtons();
		void InvokePluginButtonAction(Guid pluginButtonId);
		void ForceSynchronize();
		string ShowDiagnostics();

		IReadOnlyDictionary<Guid, string> GetNotClosedSessions();
		/// <summary>
		/// Each value pairs a terminal name with the ids of the entities it locks, matching the
		/// terminalId and lockedEntityIds that ResetLocks takes.
		/// </summary>
		IReadOnlyDictionary<Guid, (string terminalName, Guid[] entityLocks)> GetLocksByTerminals();
		/// <summary>
		/// Like ResetLocks and SetEditOrderWithFiscalizationError, this sends a user PIN along with
		/// the request.
		/// </summary>
		void EmergencyClose(Guid cafeSessionId, string userPin);
		void ResetLocks(Guid terminalId, IReadOnlyCollection<Guid> lockedEntityIds, string userPin);
		bool GetEditOrderWithFiscalizationError();
		void SetEditOrderWithFiscalizationError(bool canEditOrder, string userPin);
		/// <summary>
		/// Each inner list is one row of string cells; the three methods below return the same
		/// shape.
		/// </summary>
		List<List<string>> GetOpenCommonOrdersData();
		List<List<string>> GetOpenDeliveryOrdersData();
		List<List<string>> GetClosedCommonOrdersData();
		List<List<string>> GetClosedDeliveryOrdersData();


		event RestartRequiredEventHandler RestartRequired;
		event ClientNotificationEventHandler ClientNotification;
		event ShutdownRequiredEventHandler ShutdownRequired;
	}

	public delegate void RestartRequiredEventHandler(string reason, string arguments);

	public delegate void ServerStateChangedEventHandler(string description,
		ServerState state, int timeout = 500);

	public delegate void ShutdownRequiredEventHandler(string reason);

	/// <summary>
	/// WaitForTerminalRegister is entered when the terminal still has to be registered with the
	/// server. TerminalRegistering, Initializing, Initialized and Running are the names 005's
	/// CashServer and 014's console use.
	/// </summary>
	public enum ServerState
	{
		Starting,
		Started,
		Stopping,
		Stopped,
		WaitForTerminalRegister,
		TerminalRegistering,
		Initializing,
		Initialized,
		Running
	}
}
