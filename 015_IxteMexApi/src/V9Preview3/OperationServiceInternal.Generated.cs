/*
 * Explicit implementations of IOperationServiceInternal that plugins call for rides, waiter teams,
 * kitchen-order external data and tabs, custom data, restaurant sections, currency rates and cash
 * register device work. Every method follows the same path. It null-checks its arguments, and many
 * methods also reject calls when this instance serves a notification handler, meaning
 * extensionPoint is above None. It then maps API objects to their cash-server counterparts through
 * the Get…Source helpers. Next it takes the ReadLock from PreventDisposing, resolves the user from
 * credentials where one is needed, logs the calling plugin's name at debug level and forwards to
 * the overload of the same or a close name. Mapping happens before the lock is taken, and results
 * are returned only after it is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V9Preview3.Data;
using IOrder = IxteMex.Api.Data.Orders.IOrder;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;

namespace IxteMex.Api.V9Preview3
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Changes a ride's status on behalf of the user behind credentials. Only credentials is
		/// null-checked: rideId, newStatus and statusDetails are forwarded exactly as given, so a
		/// null statusDetails reaches the overload.
		/// </summary>
		void IOperationServiceInternal.ChangeRideStatus(Guid rideId, RideStatus newStatus, string statusDetails, ICredentials credentials)
		{
			bool flag = credentials == null;
			if (flag)
			{
				throw new ArgumentNullException("credentials");
			}
			// GetUser runs inside the lock and before the debug line. If resolving the credentials
			// throws, the lock is still released by the using block, and no log entry is written
			// for the call.
			using (this.PreventDisposing())
			{
				Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
				this.Log.DebugFormat("Plugin “{0}” is calling ChangeRideStatus operation", new object[] { this.plugin.Name });
				this.ChangeRideStatus(user, rideId, newStatus, statusDetails);
			}
		}

		/// <summary>
		/// Has no argument checks, no credentials and no extension-point guard. rideId and
		/// externalId, including a null externalId, go straight to the overload under the lock.
		/// </summary>
		void IOperationServiceInternal.ChangeRideExternalId(Guid rideId, string externalId)
		{
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalId operation", new object[] { this.plugin.Name });
				this.ChangeRideExternalId(rideId, externalId);
			}
		}

		/// <summary>
		/// The overload's result is returned unchanged, with no projection. It is captured inside
		/// the using block so that the return happens after the ReadLock is disposed.
		/// </summary>
		Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId(Guid orderId)
		{
			Ride result;
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling TryGetRideByDeliveryOrderId operation", new object[] { this.plugin.Name });
				result = this.TryGetRideByDeliveryOrderId(orderId);
			}
			return result;
		}

		/// <summary>
		/// Maps the API user to the cash-server user before locking. A null user is rejected first,
		/// so GetUserSource never sees null.
		/// </summary>
		IxteMex.Api.Data.Device.IWaiterTeam IOperationServiceInternal.TryGetWaiterTeamForUser(IxteMex.Api.Data.Security.IUser user)
		{
			bool flag = user == null;
			if (flag)
			{
				throw new ArgumentNullException("user");
			}
			// This conversion runs outside PreventDisposing. Only the waiter team lookup and the
			// projection of its result are covered by the lock.
			Brarovo.CashServer.Services.Data.IUser userSource = this.GetUserSource(user);
			IxteMex.Api.Data.Device.IWaiterTeam result;
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling TryGetWaiterTeamForUser operation", new object[] { this.plugin.Name });
				// A new Projector converts the cash-server waiter team returned by the overload
				// into the API-side IWaiterTeam type.
				result = new Projector().CreateFrom(this.TryGetWaiterTeamForUser(userSource));
			}
			return result;
		}

		/// <summary>
		/// Registers a plugin callback that builds e-invoice order items. It receives an order, an
		/// optional Guid, the split mode, a collection of (Guid?, decimal, bool) tuples and the
		/// current item collection, and it returns the items to use. callback must not be null.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler(RemotableFunc<ValueTuple<IOrder, Guid?, PaymentSplitMode, IReadOnlyCollection<ValueTuple<Guid?, decimal, bool>>, IReadOnlyCollection<VatInvoiceOrderItem>>, IReadOnlyCollection<VatInvoiceOrderItem>> callback)
		{
			bool flag = callback == null;
			if (flag)
			{
				throw new ArgumentNullException("callback");
			}
			// The lock is taken and released by hand in try/finally instead of with using. This
			// has the same effect: the ReadLock is disposed even if registration, AddResource or
			// the wrapping throws.
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing();
			IDisposable result;
			try
			{
				this.Log.DebugFormat("Plugin “{0}” is calling RegisterBuildEInvoiceOrderItemsHandler operation", new object[] { this.plugin.Name });
				// The registration handle is kept in two places. It is given to the plugin through
				// AddResource, and it is returned to the caller wrapped in RemotableDisposable
				// rather than as the raw object, so it can be handed across the remoting boundary.
				IDisposable disposable = this.RegisterBuildEInvoiceOrderItemsHandler(callback);
				this.plugin.AddResource(disposable);
				result = new RemotableDisposable(disposable);
			}
			finally
			{
				readLock.Dispose();
			}
			return result;
		}

		/// <summary>
		/// Adds or replaces one external data entry on a kitchen order. order, key and
		/// externalDataItem are checked in that order, so when several are null the exception names
		/// order first. An empty key is not rejected.
		/// </summary>
		void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(IxteMex.Api.Data.Kitchen.IKitchenOrder order, string key, ExternalDataItem externalDataItem)
		{
			bool flag = order == null;
			if (flag)
			{
				throw new ArgumentNullException("order");
			}
			bool flag2 = key == null;
			if (flag2)
			{
				throw new ArgumentNullException("key");
			}
			bool flag3 = externalDataItem == null;
			if (flag3)
			{
				throw new ArgumentNullException("externalDataItem");
			}
			// GetKitchenOrderSource maps the API kitchen order to the cash-server order outside
			// the lock. Every kitchen method below relies on the same mapping.
			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder kitchenOrderSource = this.GetKitchenOrderSource(order);
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", new object[] { this.plugin.Name });
				this.AddOrUpdateKitchevaldeNexternalData(kitchenOrderSource, key, externalDataItem);
			}
		}

		/// <summary>
		/// Removes the order-level entry stored under key. Both order and key must be non-null, and
		/// the outcome comes only from the overload.
		/// </summary>
		void IOperationServiceInternal.DeleteKitchevaldeNexternalData(IxteMex.Api.Data.Kitchen.IKitchenOrder order, string key)
		{
			bool flag = order == null;
			if (flag)
			{
				throw new ArgumentNullException("order");
			}
			bool flag2 = key == null;
			if (flag2)
			{
				throw new ArgumentNullException("key");
			}
			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder kitchenOrderSource = this.GetKitchenOrderSource(order);
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling DeleteKitchevaldeNexternalData operation", new object[] { this.plugin.Name });
				this.DeleteKitchevaldeNexternalData(kitchenOrderSource, key);
			}
		}

		/// <summary>
		/// Looks up one order-level entry by key and returns the overload's string unchanged, after
		/// the lock is released.
		/// </summary>
		string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(IxteMex.Api.Data.Kitchen.IKitchenOrder order, string key)
		{
			bool flag = order == null;
			if (flag)
			{
				throw new ArgumentNullException("order");
			}
			bool flag2 = key == null;
			if (flag2)
			{
				throw new ArgumentNullException("key");
			}
			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder kitchenOrderSource = this.GetKitchenOrderSource(order);
			string result;
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", new object[] { this.plugin.Name });
				result = this.TryGetKitchevaldeNexternalDataByKey(kitchenOrderSource, key);
			}
			return result;
		}

		/// <summary>
		/// Item-level version of the add-or-update call. baseOrderItemId is a Guid value and cannot
		/// be null, so it is not checked; Guid.Empty is forwarded as is.
		/// </summary>
		void IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData(IxteMex.Api.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem)
		{
			bool flag = order == null;
			if (flag)
			{
				throw new ArgumentNullException("order");
			}
			bool flag2 = key == null;
			if (flag2)
			{
				throw new ArgumentNullException("key");
			}
			bool flag3 = externalDataItem == null;
			if (flag3)
			{
				throw new ArgumentNullException("externalDataItem");
			}
			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder kitchenOrderSource = this.GetKitchenOrderSource(order);
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchenOrderItemExternalData operation", new object[] { this.plugin.Name });
				this.AddOrUpdateKitchenOrderItemExternalData(kitchenOrderSource, baseOrderItemId, key, externalDataItem);
			}
		}

		/// <summary>
		/// Removes the entry under key from the item identified by baseOrderItemId within the
		/// mapped kitchen order. The same null checks apply as for the order-level delete.
		/// </summary>
		void IOperationServiceInternal.DeleteKitchenOrderItemExternalData(IxteMex.Api.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, string key)
		{
			bool flag = order == null;
			if (flag)
			{
				throw new ArgumentNullException("order");
			}
			bool flag2 = key == null;
			if (flag2)
			{
				throw new ArgumentNullException("key");
			}
			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder kitchenOrderSource = this.GetKitchenOrderSource(order);
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItemExternalData operation", new object[] { this.plugin.Name });
				this.DeleteKitchenOrderItemExternalData(kitchenOrderSource, baseOrderItemId, key);
			}
		}

		/// <summary>
		/// Returns the item-level value for key exactly as the overload produces it. The order and
		/// key must be non-null, and the Guid is passed through.
		/// </summary>
		string IOperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey(IxteMex.Api.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, string key)
		{
			bool flag = order == null;
			if (flag)
			{
				throw new ArgumentNullException("order");
			}
			bool flag2 = key == null;
			if (flag2)
			{
				throw new ArgumentNullException("key");
			}
			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder kitchenOrderSource = this.GetKitchenOrderSource(order);
			string result;
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling TryGetKitchenOrderItemExternalDataByKey operation", new object[] { this.plugin.Name });
				result = this.TryGetKitchenOrderItemExternalDataByKey(kitchenOrderSource, baseOrderItemId, key);
			}
			return result;
		}

		/// <summary>
		/// Returns every external data entry of one order item. There is no key to check.
		/// publicDataOnly is forwarded so the overload decides which entries to include.
		/// </summary>
		IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderItemAllExternalData(IxteMex.Api.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, bool publicDataOnly)
		{
			bool flag = order == null;
			if (flag)
			{
				throw new ArgumentNullException("order");
			}
			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder kitchenOrderSource = this.GetKitchenOrderSource(order);
			IReadOnlyDictionary<string, string> result;
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderItemAllExternalData operation", new object[] { this.plugin.Name });
				result = this.GetKitchenOrderItemAllExternalData(kitchenOrderSource, baseOrderItemId, publicDataOnly);
			}
			return result;
		}

		/// <summary>
		/// Order-level counterpart of the item dictionary call. Only order is required, and
		/// publicDataOnly goes through unchanged.
		/// </summary>
		IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderAllExternalData(IxteMex.Api.Data.Kitchen.IKitchenOrder order, bool publicDataOnly)
		{
			bool flag = order == null;
			if (flag)
			{
				throw new ArgumentNullException("order");
			}
			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder kitchenOrderSource = this.GetKitchenOrderSource(order);
			IReadOnlyDictionary<string, string> result;
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderAllExternalData operation", new object[] { this.plugin.Name });
				result = this.GetKitchenOrderAllExternalData(kitchenOrderSource, publicDataOnly);
			}
			return result;
		}

		/// <summary>
		/// The interface name says External, but the call forwards to AddOrUpdateKitchenOrderTab. A
		/// null tabName is rejected, while an empty string passes through.
		/// </summary>
		void IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab(IxteMex.Api.Data.Kitchen.IKitchenOrder order, string tabName)
		{
			bool flag = order == null;
			if (flag)
			{
				throw new ArgumentNullException("order");
			}
			bool flag2 = tabName == null;
			if (flag2)
			{
				throw new ArgumentNullException("tabName");
			}
			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder kitchenOrderSource = this.GetKitchenOrderSource(order);
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateExternalKitchenOrderTab operation", new object[] { this.plugin.Name });
				this.AddOrUpdateKitchenOrderTab(kitchenOrderSource, tabName);
			}
		}

		/// <summary>
		/// Forwards to DeleteKitchenOrderTab with only the mapped order. No tab name is needed.
		/// </summary>
		void IOperationServiceInternal.DeleteExternalKitchenOrderTab(IxteMex.Api.Data.Kitchen.IKitchenOrder order)
		{
			bool flag = order == null;
			if (flag)
			{
				throw new ArgumentNullException("order");
			}
			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder kitchenOrderSource = this.GetKitchenOrderSource(order);
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling DeleteExternalKitchenOrderTab operation", new object[] { this.plugin.Name });
				this.DeleteKitchenOrderTab(kitchenOrderSource);
			}
		}

		/// <summary>
		/// Moves the group's main role to newTerminal for the user behind credentials. Checks run
		/// in this order: credentials, then newTerminal, then the extension-point guard. The
		/// terminal is mapped before the lock, and the user is resolved inside it.
		/// </summary>
		void IOperationServiceInternal.ChangeGroupMainTerminal(ITerminal newTerminal, ICredentials credentials)
		{
			bool flag = credentials == null;
			if (flag)
			{
				throw new ArgumentNullException("credentials");
			}
			bool flag2 = newTerminal == null;
			if (flag2)
			{
				throw new ArgumentNullException("newTerminal");
			}
			// ExtensionPoint is compared numerically. Only ExtensionPoint.None passes, and any
			// member ordered after it makes the call throw InvalidOperationException before any
			// mapping or locking. For example, an instance created with None proceeds, while one
			// created for a notification handler is refused.
			bool flag3 = this.extensionPoint > ExtensionPoint.None;
			if (flag3)
			{
				throw new InvalidOperationException(string.Format("Method “ChangeGroupMainTerminal” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint));
			}
			Brarovo.CashServer.Services.Data.ITerminal terminalSource = this.GetTerminalSource(newTerminal);
			using (this.PreventDisposing())
			{
				Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
				this.Log.DebugFormat("Plugin “{0}” is calling ChangeGroupMainTerminal operation", new object[] { this.plugin.Name });
				this.ChangeGroupMainTerminal(user, terminalSource);
			}
		}

		/// <summary>
		/// Stores a string under key in custom data. Both key and value must be non-null, so an
		/// empty value can be stored but a null one cannot. The extension-point guard runs after
		/// the argument checks.
		/// </summary>
		void IOperationServiceInternal.AddOrUpdateCustomData(string key, string value)
		{
			bool flag = key == null;
			if (flag)
			{
				throw new ArgumentNullException("key");
			}
			bool flag2 = value == null;
			if (flag2)
			{
				throw new ArgumentNullException("value");
			}
			bool flag3 = this.extensionPoint > ExtensionPoint.None;
			if (flag3)
			{
				throw new InvalidOperationException(string.Format("Method “AddOrUpdateCustomData” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint));
			}
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateCustomData operation", new object[] { this.plugin.Name });
				this.AddOrUpdateCustomData(key, value);
			}
		}

		/// <summary>
		/// Removes one custom data key and returns the overload's bool. The notification-handler
		/// guard applies here just as it does for writes.
		/// </summary>
		bool IOperationServiceInternal.TryRemoveCustomData(string key)
		{
			bool flag = key == null;
			if (flag)
			{
				throw new ArgumentNullException("key");
			}
			bool flag2 = this.extensionPoint > ExtensionPoint.None;
			if (flag2)
			{
				throw new InvalidOperationException(string.Format("Method “TryRemoveCustomData” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint));
			}
			bool result;
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling TryRemoveCustomData operation", new object[] { this.plugin.Name });
				result = this.TryRemoveCustomData(key);
			}
			return result;
		}

		/// <summary>
		/// Reads one custom data value and returns the overload's string unchanged. Even this read
		/// is refused on a notification handler's instance.
		/// </summary>
		string IOperationServiceInternal.TryGetCustomData(string key)
		{
			bool flag = key == null;
			if (flag)
			{
				throw new ArgumentNullException("key");
			}
			bool flag2 = this.extensionPoint > ExtensionPoint.None;
			if (flag2)
			{
				throw new InvalidOperationException(string.Format("Method “TryGetCustomData” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint));
			}
			string result;
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling TryGetCustomData operation", new object[] { this.plugin.Name });
				result = this.TryGetCustomData(key);
			}
			return result;
		}

		/// <summary>
		/// Takes no arguments, so the extension-point guard is its only check before clearing
		/// through the overload.
		/// </summary>
		void IOperationServiceInternal.ClearCustomData()
		{
			bool flag = this.extensionPoint > ExtensionPoint.None;
			if (flag)
			{
				throw new InvalidOperationException(string.Format("Method “ClearCustomData” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint));
			}
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling ClearCustomData operation", new object[] { this.plugin.Name });
				this.ClearCustomData();
			}
		}

		/// <summary>
		/// Returns the overload's dictionary of all custom data as an IDictionary. It is not
		/// projected or wrapped here.
		/// </summary>
		IDictionary<string, string> IOperationServiceInternal.GetAllCustomData()
		{
			bool flag = this.extensionPoint > ExtensionPoint.None;
			if (flag)
			{
				throw new InvalidOperationException(string.Format("Method “GetAllCustomData” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint));
			}
			IDictionary<string, string> result;
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling GetAllCustomData operation", new object[] { this.plugin.Name });
				result = this.GetAllCustomData();
			}
			return result;
		}

		/// <summary>
		/// Lists the restaurant sections of the host terminal. It has no arguments and no
		/// extension-point guard.
		/// </summary>
		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetHostTerminalRestaurantSections()
		{
			IReadOnlyList<IRestaurantSection> result;
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalRestaurantSections operation", new object[] { this.plugin.Name });
				// One Projector converts every section. ToList runs inside the using block on
				// purpose: the LINQ query is deferred, and without materializing it here the
				// projection would run later, when the caller enumerates the result after the
				// ReadLock is released.
				Projector projector = new Projector();
				result = (from e in this.GetHostTerminalRestaurantSections()
				select projector.CreateFrom(e)).ToList<IRestaurantSection>();
			}
			return result;
		}

		/// <summary>
		/// Forwards the nullable date unchanged, so the overload decides what a null date means.
		/// There is no guard and no argument check.
		/// </summary>
		Dictionary<IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRates(DateTime? date)
		{
			Dictionary<IAdditionalCurrency, decimal> result;
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRates operation", new object[] { this.plugin.Name });
				result = this.GetCurrencyRates(date);
			}
			return result;
		}

		/// <summary>
		/// Rates for a specific order come from GetCurrentOrFixedCurrencyRates, not from
		/// GetCurrencyRates. The order is mapped through GetOrderSource before locking, and a null
		/// order is rejected first.
		/// </summary>
		Dictionary<IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRatesForOrder(IOrder order)
		{
			bool flag = order == null;
			if (flag)
			{
				throw new ArgumentNullException("order");
			}
			Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = this.GetOrderSource(order);
			Dictionary<IAdditionalCurrency, decimal> result;
			using (this.PreventDisposing())
			{
				this.Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRatesForOrder operation", new object[] { this.plugin.Name });
				result = this.GetCurrentOrFixedCurrencyRates(orderSource);
			}
			return result;
		}

		/// <summary>
		/// The cash register methods from here on share one sequence. Credentials and any required
		/// task arguments are checked first, then the extension-point guard runs. Next cashRegister
		/// is mapped through GetCashRegisterInfoSource outside the lock, and the user is resolved
		/// inside it. Here cashRegister is not null-checked before mapping.
		/// </summary>
		IxteMex.Api.Data.Device.Results.PostResult IOperationServiceInternal.OpenCashRegisterSession(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool flag = credentials == null;
			if (flag)
			{
				throw new ArgumentNullException("credentials");
			}
			bool flag2 = this.extensionPoint > ExtensionPoint.None;
			if (flag2)
			{
				throw new InvalidOperationException(string.Format("Method “OpenCashRegisterSession” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint));
			}
			Brarovo.CashServer.Services.Data.ICashRegister cashRegisterInfoSource = this.GetCashRegisterInfoSource(cashRegister);
			IxteMex.Api.Data.Device.Results.PostResult result;
			using (this.PreventDisposing())
			{
				Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
				this.Log.DebugFormat("Plugin “{0}” is calling OpenCashRegisterSession operation", new object[] { this.plugin.Name });
				result = this.OpenCashRegisterSession(user, cashRegisterInfoSource);
			}
			return result;
		}

		/// <summary>
		/// The argument order changes on the way through. The interface takes (cashRegister,
		/// printCashRegisterTape, credentials), and the overload receives (user, register,
		/// printCashRegisterTape).
		/// </summary>
		IxteMex.Api.Data.Device.Results.PostResult IOperationServiceInternal.DoZReport(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, bool printCashRegisterTape, IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool flag = credentials == null;
			if (flag)
			{
				throw new ArgumentNullException("credentials");
			}
			bool flag2 = this.extensionPoint > ExtensionPoint.None;
			if (flag2)
			{
				throw new InvalidOperationException(string.Format("Method “DoZReport” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint));
			}
			Brarovo.CashServer.Services.Data.ICashRegister cashRegisterInfoSource = this.GetCashRegisterInfoSource(cashRegister);
			IxteMex.Api.Data.Device.Results.PostResult result;
			using (this.PreventDisposing())
			{
				Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
				this.Log.DebugFormat("Plugin “{0}” is calling DoZReport operation", new object[] { this.plugin.Name });
				result = this.DoZReport(user, cashRegisterInfoSource, printCashRegisterTape);
			}
			return result;
		}

		/// <summary>
		/// Opens the drawer of the mapped register. ignoreSuspending is passed to the overload as
		/// its last argument, and nothing is returned.
		/// </summary>
		void IOperationServiceInternal.CashRegisterOpenDrawer(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, bool ignoreSuspending, IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool flag = credentials == null;
			if (flag)
			{
				throw new ArgumentNullException("credentials");
			}
			bool flag2 = this.extensionPoint > ExtensionPoint.None;
			if (flag2)
			{
				throw new InvalidOperationException(string.Format("Method “CashRegisterOpenDrawer” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint));
			}
			Brarovo.CashServer.Services.Data.ICashRegister cashRegisterInfoSource = this.GetCashRegisterInfoSource(cashRegister);
			using (this.PreventDisposing())
			{
				Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
				this.Log.DebugFormat("Plugin “{0}” is calling CashRegisterOpenDrawer operation", new object[] { this.plugin.Name });
				this.CashRegisterOpenDrawer(user, cashRegisterInfoSource, ignoreSuspending);
			}
		}

		/// <summary>
		/// Unlike the other cash register calls, this one rejects a null cashRegister itself. It
		/// checks credentials first, then cashRegister, then the guard, and returns the overload's
		/// bool.
		/// </summary>
		bool IOperationServiceInternal.CashRegisterDrawerIsOpened(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool flag = credentials == null;
			if (flag)
			{
				throw new ArgumentNullException("credentials");
			}
			bool flag2 = cashRegister == null;
			if (flag2)
			{
				throw new ArgumentNullException("cashRegister");
			}
			bool flag3 = this.extensionPoint > ExtensionPoint.None;
			if (flag3)
			{
				throw new InvalidOperationException(string.Format("Method “CashRegisterDrawerIsOpened” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint));
			}
			Brarovo.CashServer.Services.Data.ICashRegister cashRegisterInfoSource = this.GetCashRegisterInfoSource(cashRegister);
			bool result;
			using (this.PreventDisposing())
			{
				Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
				this.Log.DebugFormat("Plugin “{0}” is calling CashRegisterDrawerIsOpened operation", new object[] { this.plugin.Name });
				result = this.CashRegisterDrawerIsOpened(user, cashRegisterInfoSource);
			}
			return result;
		}

		/// <summary>
		/// Returns the PostResult of the data request for the mapped register. The same checks and
		/// lock order apply as for opening a session.
		/// </summary>
		IxteMex.Api.Data.Device.Results.PostResult IOperationServiceInternal.GetCashRegisterData(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool flag = credentials == null;
			if (flag)
			{
				throw new ArgumentNullException("credentials");
			}
			bool flag2 = this.extensionPoint > ExtensionPoint.None;
			if (flag2)
			{
				throw new InvalidOperationException(string.Format("Method “GetCashRegisterData” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint));
			}
			Brarovo.CashServer.Services.Data.ICashRegister cashRegisterInfoSource = this.GetCashRegisterInfoSource(cashRegister);
			IxteMex.Api.Data.Device.Results.PostResult result;
			using (this.PreventDisposing())
			{
				Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
				this.Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterData operation", new object[] { this.plugin.Name });
				result = this.GetCashRegisterData(user, cashRegisterInfoSource);
			}
			return result;
		}

		/// <summary>
		/// statusFields must be non-null, but an empty list passes the check. The list is forwarded
		/// unchanged, so the overload decides which status fields to fill.
		/// </summary>
		IxteMex.Api.Data.Device.Results.CashRegisterStatus IOperationServiceInternal.GetCashRegisterStatus(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, IReadOnlyList<IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField> statusFields, IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool flag = credentials == null;
			if (flag)
			{
				throw new ArgumentNullException("credentials");
			}
			bool flag2 = statusFields == null;
			if (flag2)
			{
				throw new ArgumentNullException("statusFields");
			}
			bool flag3 = this.extensionPoint > ExtensionPoint.None;
			if (flag3)
			{
				throw new InvalidOperationException(string.Format("Method “GetCashRegisterStatus” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint));
			}
			Brarovo.CashServer.Services.Data.ICashRegister cashRegisterInfoSource = this.GetCashRegisterInfoSource(cashRegister);
			IxteMex.Api.Data.Device.Results.CashRegisterStatus result;
			using (this.PreventDisposing())
			{
				Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
				this.Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterStatus operation", new object[] { this.plugin.Name });
				result = this.GetCashRegisterStatus(user, cashRegisterInfoSource, statusFields);
			}
			return result;
		}

		/// <summary>
		/// Returns a QueryInfoResult for the mapped register. Credentials are checked first, then
		/// the notification-handler guard, and the user is resolved under the lock.
		/// </summary>
		IxteMex.Api.Data.Device.Results.QueryInfoResult IOperationServiceInternal.GetQueryInfo(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool flag = credentials == null;
			if (flag)
			{
				throw new ArgumentNullException("credentials");
			}
			bool flag2 = this.extensionPoint > ExtensionPoint.None;
			if (flag2)
			{
				throw new InvalidOperationException(string.Format("Method “GetQueryInfo” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint));
			}
			Brarovo.CashServer.Services.Data.ICashRegister cashRegisterInfoSource = this.GetCashRegisterInfoSource(cashRegister);
			IxteMex.Api.Data.Device.Results.QueryInfoResult result;
			using (this.PreventDisposing())
			{
				Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
				result = this.GetQueryInfo(user, cashRegisterInfoSource);
			}
			return result;
		}

		/// <summary>
		/// Sends a raw CommandExecute to the mapped register and returns its DirectIoResult. Both
		/// credentials and command are required. The guard keeps this call away from notification
		/// handlers.
		/// </summary>
		DirectIoResult IOperationServiceInternal.CashRegisterDirectIO(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, CommandExecute command, IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool flag = credentials == null;
			if (flag)
			{
				throw new ArgumentNullException("credentials");
			}
			bool flag2 = command == null;
			if (flag2)
			{
				throw new ArgumentNullException("command");
			}
			bool flag3 = this.extensionPoint > ExtensionPoint.None;
			if (flag3)
			{
				throw new InvalidOperationException(string.Format("Method “CashRegisterDirectIO” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint));
			}
			Brarovo.CashServer.Services.Data.ICashRegister cashRegisterInfoSource = this.GetCashRegisterInfoSource(cashRegister);
			DirectIoResult result;
			using (this.PreventDisposing())
			{
				Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
				this.Log.DebugFormat("Plugin “{0}” is calling CashRegisterDirectIO operation", new object[] { this.plugin.Name });
				result = this.CashRegisterDirectIO(user, cashRegisterInfoSource, command);
			}
			return result;
		}

		/// <summary>
		/// Runs the settings autosearch for the mapped register under the resolved user and returns
		/// the overload's AutosearchDeviceSettingsResult as is.
		/// </summary>
		AutosearchDeviceSettingsResult IOperationServiceInternal.AutosearchSettings(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool flag = credentials == null;
			if (flag)
			{
				throw new ArgumentNullException("credentials");
			}
			bool flag2 = this.extensionPoint > ExtensionPoint.None;
			if (flag2)
			{
				throw new InvalidOperationException(string.Format("Method “AutosearchSettings” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint));
			}
			Brarovo.CashServer.Services.Data.ICashRegister cashRegisterInfoSource = this.GetCashRegisterInfoSource(cashRegister);
			AutosearchDeviceSettingsResult result;
			using (this.PreventDisposing())
			{
				Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
				this.Log.DebugFormat("Plugin “{0}” is calling AutosearchSettings operation", new object[] { this.plugin.Name });
				result = this.AutosearchSettings(user, cashRegisterInfoSource);
			}
			return result;
		}

		/// <summary>
		/// Reads fiscal tags for the document described by task. Both task and credentials must be
		/// non-null, and the result comes back unchanged.
		/// </summary>
		FiscalTagsResult IOperationServiceInternal.GetDocumentFiscalTags(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, GetFiscalTagsTask task, IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool flag = credentials == null;
			if (flag)
			{
				throw new ArgumentNullException("credentials");
			}
			bool flag2 = task == null;
			if (flag2)
			{
				throw new ArgumentNullException("task");
			}
			bool flag3 = this.extensionPoint > ExtensionPoint.None;
			if (flag3)
			{
				throw new InvalidOperationException(string.Format("Method “GetDocumentFiscalTags” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint));
			}
			Brarovo.CashServer.Services.Data.ICashRegister cashRegisterInfoSource = this.GetCashRegisterInfoSource(cashRegister);
			FiscalTagsResult result;
			using (this.PreventDisposing())
			{
				Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
				this.Log.DebugFormat("Plugin “{0}” is calling GetDocumentFiscalTags operation", new object[] { this.plugin.Name });
				result = this.GetDocumentFiscalTags(user, cashRegisterInfoSource, task);
			}
			return result;
		}

		/// <summary>
		/// Applies the given DeviceSetting list to the mapped register. A null list throws, while
		/// an empty list passes and is forwarded unchanged.
		/// </summary>
		ConfigureDeviceSettingsResult IOperationServiceInternal.ConfigureSettings(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, List<DeviceSetting> settings, IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool flag = credentials == null;
			if (flag)
			{
				throw new ArgumentNullException("credentials");
			}
			bool flag2 = settings == null;
			if (flag2)
			{
				throw new ArgumentNullException("settings");
			}
			bool flag3 = this.extensionPoint > ExtensionPoint.None;
			if (flag3)
			{
				throw new InvalidOperationException(string.Format("Method “ConfigureSettings” cannot be called using operation service of notification event handler, use default operation service.", this.extensionPoint));
			}
			Brarovo.CashServer.Services.Data.ICashRegister cashRegisterInfoSource = this.GetCashRegisterInfoSource(cashRegister);
			ConfigureDeviceSettingsResult result;
			using (this.PreventDisposing())
			{
				Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
				this.Log.DebugFormat("Plugin “{0}” is calling ConfigureSettings operation", new object[] { this.plugin.Name });
				result = this.ConfigureSettings(user, cashRegisterInfoSource, settings);
			}
			return result;
		}
	}
}
