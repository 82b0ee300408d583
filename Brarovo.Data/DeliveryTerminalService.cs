/*
 * Exposes the remote operations registered under the "deliveryTerminal" string for listing,
 * saving, deleting and registering delivery terminals, each forwarding to a RemoteMethodCaller.
 * The constructor creates one caller per operation and registers each argument's name and type.
 * Every public method places its parameters into an object array in that order and passes it to
 * the caller. Each operation has a CreateCall overload returning an IServiceMethodCall<T>, a
 * callback overload and a Task overload, all sharing that operation's caller.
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
	/// Stateless apart from the four readonly callers, which are built once and shared by all
	/// overloads.
	/// </summary>
	internal class DeliveryTerminalService : IDeliveryTerminalService {
		private readonly RemoteMethodCaller getAllDeliveryTerminalsCaller;
		private readonly RemoteMethodCaller saveDeliveryTerminalCaller;
		private readonly RemoteMethodCaller setDeliveryTerminalDeletedCaller;
		private readonly RemoteMethodCaller setDeliveryTerminalRegisteredCaller;

		/// <summary>
		/// Each operation here registers at least one argument. The arrays in the methods below
		/// follow these registrations in order and count, so changing one registration means
		/// editing all three overloads of that operation.
		/// </summary>
		internal DeliveryTerminalService() {
			getAllDeliveryTerminalsCaller = new RemoteMethodCaller("deliveryTerminal", "getAllDeliveryTerminals");
			// The revision is registered as int and sent unchanged; this class does not check or
			// interpret its value.
			getAllDeliveryTerminalsCaller.AddArg("revision", typeof(int));

			saveDeliveryTerminalCaller = new RemoteMethodCaller("deliveryTerminal", "saveDeliveryTerminal");
			// The registered type is ByValue<DeliveryTerminal>, the same type the Save methods
			// accept, so the wrapper itself goes into the array.
			saveDeliveryTerminalCaller.AddArg("terminal", typeof(ByValue<DeliveryTerminal>));

			setDeliveryTerminalDeletedCaller = new RemoteMethodCaller("deliveryTerminal", "setDeliveryTerminalDeleted");
			// The id is registered as Guid?, so a null id fits the argument list; none of the
			// methods check it.
			setDeliveryTerminalDeletedCaller.AddArg("deliveryTerminalId", typeof(Guid?));
			setDeliveryTerminalDeletedCaller.AddArg("deleted", typeof(bool));

			setDeliveryTerminalRegisteredCaller = new RemoteMethodCaller("deliveryTerminal", "setDeliveryTerminalRegistered");
			// Same id-then-flag order as the deleted operation, with the flag named registered.
			setDeliveryTerminalRegisteredCaller.AddArg("deliveryTerminalId", typeof(Guid?));
			setDeliveryTerminalRegisteredCaller.AddArg("registered", typeof(bool));
		}

		public IServiceMethodCall<ICollection<DeliveryTerminal>> GetAllDeliveryTerminals(int revision) {
			return getAllDeliveryTerminalsCaller.CreateCall<ICollection<DeliveryTerminal>>(new object[] {revision});
		}

		public IServiceMethodCall<object> SaveDeliveryTerminal(ByValue<DeliveryTerminal> terminal) {
			return saveDeliveryTerminalCaller.CreateCall<object>(new object[] {terminal});
		}

		/// <summary>
		/// Example: SetDeliveryTerminalDeleted(id, true) builds { id, true }, matching the
		/// deliveryTerminalId then deleted registrations; the Guid? and bool are boxed.
		/// </summary>
		public IServiceMethodCall<object> SetDeliveryTerminalDeleted(Guid? deliveryTerminalId, bool deleted) {
			return setDeliveryTerminalDeletedCaller.CreateCall<object>(new object[] {deliveryTerminalId, deleted});
		}

		public IServiceMethodCall<object> SetDeliveryTerminalRegistered(Guid? deliveryTerminalId, bool registered) {
			return setDeliveryTerminalRegisteredCaller.CreateCall<object>(new object[] {deliveryTerminalId, registered});
		}

		/// <summary>
		/// The callback overload takes errorHandler first but passes resultHandler first to
		/// CallAsync; the generic form types the result as a collection of DeliveryTerminal.
		/// </summary>
		public void GetAllDeliveryTerminals(int revision, AsyncErrorHandler errorHandler, Action<ICollection<DeliveryTerminal>> resultHandler) {
			getAllDeliveryTerminalsCaller.CallAsync<ICollection<DeliveryTerminal>>(new object[] {revision}, resultHandler, errorHandler);
		}

		/// <summary>
		/// The non-generic CallAsync is used because the save returns no data, so resultHandler is
		/// a plain Action.
		/// </summary>
		public void SaveDeliveryTerminal(ByValue<DeliveryTerminal> terminal, AsyncErrorHandler errorHandler, Action resultHandler) {
			saveDeliveryTerminalCaller.CallAsync(new object[] {terminal}, resultHandler, errorHandler);
		}

		public void SetDeliveryTerminalDeleted(Guid? deliveryTerminalId, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler) {
			setDeliveryTerminalDeletedCaller.CallAsync(new object[] {deliveryTerminalId, deleted}, resultHandler, errorHandler);
		}

		public void SetDeliveryTerminalRegistered(Guid? deliveryTerminalId, bool registered, AsyncErrorHandler errorHandler, Action resultHandler) {
			setDeliveryTerminalRegisteredCaller.CallAsync(new object[] {deliveryTerminalId, registered}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Task overloads pass asyncState and the optional requestTimeout straight to Call; a null
		/// timeout is left for Call to interpret.
		/// </summary>
		public Task<ICollection<DeliveryTerminal>> GetAllDeliveryTerminals(int revision, object asyncState, TimeSpan? requestTimeout = null) {
			return getAllDeliveryTerminalsCaller.Call<ICollection<DeliveryTerminal>>(new object[] { revision }, asyncState, requestTimeout);
		}

		public Task<object> SaveDeliveryTerminal(ByValue<DeliveryTerminal> terminal, object asyncState, TimeSpan? requestTimeout = null) {
			return saveDeliveryTerminalCaller.Call<object>(new object[] { terminal }, asyncState, requestTimeout);
		}

		public Task<object> SetDeliveryTerminalDeleted(Guid? deliveryTerminalId, bool deleted, object asyncState, TimeSpan? requestTimeout = null) {
			return setDeliveryTerminalDeletedCaller.Call<object>(new object[] { deliveryTerminalId, deleted }, asyncState, requestTimeout);
		}

		public Task<object> SetDeliveryTerminalRegistered(Guid? deliveryTerminalId, bool registered, object asyncState, TimeSpan? requestTimeout = null) {
			// The array matches the registration order, id first and registered flag second.
			return setDeliveryTerminalRegisteredCaller.Call<object>(new object[] { deliveryTerminalId, registered }, asyncState, requestTimeout);
		}
	}
}
