/*
 * Wraps three remote methods on the serverUpgrade endpoint. buildUpgradeReport takes no arguments
 * and yields a ServerUpgradeReport. updateTerminalUpgradeState sends a bare TerminalUpgradeState.
 * updateUpgradeSettings sends a ByValue-wrapped state and settings together. The constructor
 * creates one caller per method, and each method has deferred, callback and Task overloads sharing
 * it. Both update methods return object.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Brarovo.Common;
using Brarovo.Data.RemoteApi;
using Brarovo.Framework;
using Brarovo.Framework.Contract.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Xml;
using Brarovo.Framework.Exceptions;
using Brarovo.Framework.Security;
using Brarovo.Framework.WCF;
using Brarovo.Management.Bo.ApiDto;
using System.Xml.Serialization;
using Brarovo.Wcf;
#pragma warning disable 169 // ReSharper warns that private field xxx is not used but it doesn't know that they're used in auto-generated service proxies

namespace Brarovo.Data
{
#pragma warning disable 1591
	internal class ServerUpgradeService : IServerUpgradeService
	{

		#region Fields
		
		/// <summary>
		/// The constructor registers no arguments on this caller, and every overload calls it with
		/// an empty argument list.
		/// </summary>
		private readonly RemoteMethodCaller buildUpgradeReportCaller;
		private readonly RemoteMethodCaller updateTerminalUpgradeStateCaller;
		private readonly RemoteMethodCaller updateUpgradeSettingsCaller;
		#endregion

		#region Constructor

		internal ServerUpgradeService()
		{
			buildUpgradeReportCaller = new RemoteMethodCaller("serverUpgrade", "buildUpgradeReport");
			updateTerminalUpgradeStateCaller = new RemoteMethodCaller("serverUpgrade", "updateTerminalUpgradeState");
			// The state is registered bare here, while updateUpgradeSettings below takes its state
			// wrapped in ByValue. The two methods therefore need different argument forms.
			updateTerminalUpgradeStateCaller.AddArg("state", typeof(TerminalUpgradeState)); // Brarovo.Management.Bo.ApiDto.TerminalUpgradeState
			updateUpgradeSettingsCaller = new RemoteMethodCaller("serverUpgrade", "updateUpgradeSettings");
			// Takes two arguments, state before settings. They are ByValue wrappers of different
			// types, so passing them in swapped order would not compile.
			updateUpgradeSettingsCaller.AddArg("state", typeof(ByValue<ServerUpgradeState>)); // Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.ServerUpgradeState]
			updateUpgradeSettingsCaller.AddArg("settings", typeof(ByValue<ServerUpgradeSettings>)); // Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.ServerUpgradeSettings]
		}
		#endregion

		#region Methods

		public IServiceMethodCall<ServerUpgradeReport> BuildUpgradeReport()
		{
			// CreateCall is given no values, matching the zero registrations for this caller.
			return this.buildUpgradeReportCaller.CreateCall<ServerUpgradeReport>(); // No arguments
		}

		public IServiceMethodCall<object> UpdateTerminalUpgradeState(TerminalUpgradeState state)
		{
			// Deferred call with the single state value.
			return this.updateTerminalUpgradeStateCaller.CreateCall<object>(state); // Brarovo.Management.Bo.ApiDto.TerminalUpgradeState
		}

		public IServiceMethodCall<object> UpdateUpgradeSettings(ByValue<ServerUpgradeState> state, ByValue<ServerUpgradeSettings> settings)
		{
			// The values are passed in registration order: state, then settings.
			return this.updateUpgradeSettingsCaller.CreateCall<object>(state, settings); // Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.ServerUpgradeState], Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.ServerUpgradeSettings]
		}
		#endregion

		#region Async Methods

		public void BuildUpgradeReport(AsyncErrorHandler errorHandler, Action<ServerUpgradeReport> resultHandler)
		{
			// new object[0] supplies the empty argument list. The generic CallAsync hands the
			// ServerUpgradeReport to resultHandler.
			this.buildUpgradeReportCaller.CallAsync<ServerUpgradeReport>(new object[0], resultHandler, errorHandler); // No arguments
		}

		public void UpdateTerminalUpgradeState(TerminalUpgradeState state, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// The non-generic CallAsync is used, so resultHandler gets no value back.
			this.updateTerminalUpgradeStateCaller.CallAsync(new object[] { state }, resultHandler, errorHandler); // state [Brarovo.Management.Bo.ApiDto.TerminalUpgradeState]
		}

		public void UpdateUpgradeSettings(ByValue<ServerUpgradeState> state, ByValue<ServerUpgradeSettings> settings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// The array holds state then settings, matching the constructor.
			this.updateUpgradeSettingsCaller.CallAsync(new object[] { state, settings }, resultHandler, errorHandler); // state [Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.ServerUpgradeState]], settings [Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.ServerUpgradeSettings]]
		}
		#endregion

		#region Async Task Methods

		public Task<ServerUpgradeReport> BuildUpgradeReport(object asyncState, TimeSpan? requestTimeout = null)
		{
			// Empty argument array; asyncState and the optional timeout are forwarded unchanged.
			return this.buildUpgradeReportCaller.Call<ServerUpgradeReport>(new object[0], asyncState, requestTimeout); // No arguments
		}

		public Task<object> UpdateTerminalUpgradeState(TerminalUpgradeState state, object asyncState, TimeSpan? requestTimeout = null)
		{
			// Single-element array holding the state.
			return this.updateTerminalUpgradeStateCaller.Call<object>(new object[] { state }, asyncState, requestTimeout); // Brarovo.Management.Bo.ApiDto.TerminalUpgradeState
		}

		public Task<object> UpdateUpgradeSettings(ByValue<ServerUpgradeState> state, ByValue<ServerUpgradeSettings> settings, object asyncState, TimeSpan? requestTimeout = null)
		{
			// Two-element array in registration order, returned as a Task of object.
			return this.updateUpgradeSettingsCaller.Call<object>(new object[] { state, settings }, asyncState, requestTimeout); // state [Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.ServerUpgradeState]], settings [Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.ServerUpgradeSettings]]
		}
		#endregion
	}
}
