/*
 * Connection to the RMS server: status, result and error are readable directly and are also pushed
 * as tuples through CurrentState. Terminal registration can be checked or performed. Implementers
 * are also IInitable and IDisposable.
 */
using System;
using System.Reactive;
using Brarovo.CashServer.Services.ConnectionManager;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Core
{
	public interface IRmsConnectionService : IInitable, IDisposable
	{
		ConnectionStatus ConnectionStatus { get; }
		ConnectionResult ConnectionResult { get; }

		IObservable<(ConnectionStatus, ConnectionResult, string)> CurrentState { get; }
		string ConnectionError { get; }
		ServerConfigParams GetDefaultServerConfigParams();
		/// <summary>
		/// Connect reports its progress as text through changeStateCallback.
		/// </summary>
		void Connect(Action<string> changeStateCallback);
		RegistrationResult CheckTerminalRegistration(Uri serverUrl);
		RegistrationResult RegisterTerminal(ServerConfigParams serverConfig);
	}
}
