/*
 * Exposes a set of plugin-facing notification events, each with custom add and remove accessors
 * that keep subscriber state in a same-named field of the shared states object instead of in a
 * compiler-generated delegate field. Adding passes the handler to ActuallyAdd together with two
 * per-event callbacks; removing passes it to ActuallyRemove; in both cases the returned value
 * overwrites the stored state. The subscribed callback receives an IDisposable, registers it with
 * plugin.AddResource and logs, while the unsubscribed callback only logs, so every event here
 * shares the states object and the plugin field. Deriving from MarshalByRefObject lets callers in
 * another application domain reach the instance through a proxy.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Printing;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Options;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Transactions;
using IxteMex.Api.Exceptions;
using IxteMex.Api.UI;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Data.Kitchen;
using IxteMex.Api.V10Preview2.Data.Orders;
using IxteMex.Api.V10Preview2.Data.Security;
using IxteMex.Api.V10Preview2.Extensions;
using IxteMex.Common;
using IxteMex.Common.Helpers;
using IxteMex.Common.MvcFramework;

namespace IxteMex.Api.V10Preview2 {
	internal sealed partial class NotificationService : MarshalByRefObject, INotificationService {
		/// <summary>
		/// The only storage these accessors touch is states.DonationTypeChanged; the class declares
		/// no backing delegate of its own for this event.
		/// </summary>
		public event EventHandler<DonationTypeChangedEventArgs> DonationTypeChanged {
			add {
				// A null handler is ignored, much as a default C# event ignores += null and -=
				// null; without the guard, ActuallyAdd would receive null.
				if (value == null)
					return;
				// ActuallyAdd gets the handler plus the two callbacks declared below. Its result
				// is written back, so dropping the assignment would discard the new subscription
				// state.
				states.DonationTypeChanged = states.DonationTypeChanged.ActuallyAdd(value, DonationTypeChangedUnsubscribed, DonationTypeChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				// ActuallyRemove receives no callbacks. DonationTypeChangedUnsubscribed reaches
				// the state only through the earlier ActuallyAdd call.
				states.DonationTypeChanged = states.DonationTypeChanged.ActuallyRemove(value);
			}
		}

		/// <summary>
		/// Passed to ActuallyAdd as the parameterless callback; it does nothing beyond writing a
		/// debug line.
		/// </summary>
		private void DonationTypeChangedUnsubscribed() {
			// String concatenation turns a null plugin.Name into an empty string, so the message
			// still forms. For a plugin named Foo the line reads Plugin “Foo” unsubscribed from
			// notification “DonationTypeChanged”.
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “DonationTypeChanged”");
		}

		/// <summary>
		/// Receives an IDisposable from ActuallyAdd for a subscription and hands it to the plugin
		/// before logging.
		/// </summary>
		private void DonationTypeChangedSubscribed(IDisposable subscription) {
			// AddResource runs before the log call, so the subscription is already registered with
			// the plugin even if logging throws.
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “DonationTypeChanged”");
		}

		/// <summary>
		/// Follows the same pattern as DonationTypeChanged. When copying it, the states field, both
		/// callbacks and the notification name in the log text must all change together, or state
		/// and log lines would refer to another event.
		/// </summary>
		public event EventHandler<TaxCategoryChangedEventArgs> TaxCategoryChanged {
			add {
				if (value == null)
					return;
				// Passing the TaxCategoryChanged callbacks ties both the debug messages and the
				// resource registration to this event alone.
				states.TaxCategoryChanged = states.TaxCategoryChanged.ActuallyAdd(value, TaxCategoryChangedUnsubscribed, TaxCategoryChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				// Removing a handler that was never added still calls ActuallyRemove, and whatever
				// it returns replaces the stored state.
				states.TaxCategoryChanged = states.TaxCategoryChanged.ActuallyRemove(value);
			}
		}

		private void TaxCategoryChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “TaxCategoryChanged”");
		}

		/// <summary>
		/// Registration happens per call, so each IDisposable passed in is added to the plugin
		/// separately.
		/// </summary>
		private void TaxCategoryChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “TaxCategoryChanged”");
		}

		/// <summary>
		/// Because of the guard clauses, += null and -= null on this event leave
		/// states.CafeSessionChanged as it was.
		/// </summary>
		public event EventHandler<CafeSessionChangedEventArgs> CafeSessionChanged {
			add {
				if (value == null)
					return;
				// Reading and writing states.CafeSessionChanged happen in one statement, so no
				// local copy of the subscriber state outlives the call.
				states.CafeSessionChanged = states.CafeSessionChanged.ActuallyAdd(value, CafeSessionChangedUnsubscribed, CafeSessionChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.CafeSessionChanged = states.CafeSessionChanged.ActuallyRemove(value);
			}
		}

		private void CafeSessionChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “CafeSessionChanged”");
		}

		/// <summary>
		/// The subscription object is kept by the plugin through AddResource; this class holds no
		/// reference to it.
		/// </summary>
		private void CafeSessionChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “CafeSessionChanged”");
		}

		/// <summary>
		/// Team changes use the plain EventHandler&lt;T&gt; shape with WaiterTeamChangedEventArgs,
		/// stored in states.WaiterTeamChanged.
		/// </summary>
		public event EventHandler<WaiterTeamChangedEventArgs> WaiterTeamChanged {
			add {
				if (value == null)
					return;
				// The callback pair passed here logs under the name WaiterTeamChanged, which is
				// how subscriptions to this event show up in the debug log.
				states.WaiterTeamChanged = states.WaiterTeamChanged.ActuallyAdd(value, WaiterTeamChangedUnsubscribed, WaiterTeamChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.WaiterTeamChanged = states.WaiterTeamChanged.ActuallyRemove(value);
			}
		}

		private void WaiterTeamChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “WaiterTeamChanged”");
		}

		/// <summary>
		/// This is the only place in the WaiterTeamChanged path that touches plugin resources; the
		/// unsubscribe callback does not.
		/// </summary>
		private void WaiterTeamChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “WaiterTeamChanged”");
		}

		/// <summary>
		/// Change-sum notifications keep their subscriber state in states.ChangeSumChanged; the
		/// null checks keep null out of ActuallyAdd and ActuallyRemove.
		/// </summary>
		public event EventHandler<ChangeSumChangedEventArgs> ChangeSumChanged {
			add {
				if (value == null)
					return;
				// Assigning the result back is required: states.ChangeSumChanged holds whatever
				// ActuallyAdd returns, not the old value.
				states.ChangeSumChanged = states.ChangeSumChanged.ActuallyAdd(value, ChangeSumChangedUnsubscribed, ChangeSumChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.ChangeSumChanged = states.ChangeSumChanged.ActuallyRemove(value);
			}
		}

		private void ChangeSumChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “ChangeSumChanged”");
		}

		private void ChangeSumChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “ChangeSumChanged”");
		}

		/// <summary>
		/// Screen notifications follow the same add and remove flow; only the event-args type and
		/// the states field differ.
		/// </summary>
		public event EventHandler<ScreenChangedEventArgs> ScreenChanged {
			add {
				if (value == null)
					return;
				// ScreenChangedSubscribed receives the IDisposable and ScreenChangedUnsubscribed
				// only logs. Swapping their positions would not compile, because one takes an
				// IDisposable and the other takes nothing.
				states.ScreenChanged = states.ScreenChanged.ActuallyAdd(value, ScreenChangedUnsubscribed, ScreenChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.ScreenChanged = states.ScreenChanged.ActuallyRemove(value);
			}
		}

		private void ScreenChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “ScreenChanged”");
		}

		private void ScreenChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “ScreenChanged”");
		}

		/// <summary>
		/// Bill-cancellation notifications are stored in states.OrderBillCancelled, separately from
		/// the OrderChanged state further down.
		/// </summary>
		public event EventHandler<OrderBillCancelledEventArgs> OrderBillCancelled {
			add {
				if (value == null)
					return;
				// Subscribing here does not subscribe to OrderChanged. Each event gets its own
				// ActuallyAdd call and its own states field.
				states.OrderBillCancelled = states.OrderBillCancelled.ActuallyAdd(value, OrderBillCancelledUnsubscribed, OrderBillCancelledSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.OrderBillCancelled = states.OrderBillCancelled.ActuallyRemove(value);
			}
		}

		private void OrderBillCancelledUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “OrderBillCancelled”");
		}

		private void OrderBillCancelledSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “OrderBillCancelled”");
		}

		/// <summary>
		/// The subscriber state for main-terminal connection changes lives in
		/// states.ConnectionToMainTerminalChanged.
		/// </summary>
		public event EventHandler<ConnectionToMainTerminalChangedEventArgs> ConnectionToMainTerminalChanged {
			add {
				if (value == null)
					return;
				// Both callbacks passed here log under the notification name
				// ConnectionToMainTerminalChanged.
				states.ConnectionToMainTerminalChanged = states.ConnectionToMainTerminalChanged.ActuallyAdd(value, ConnectionToMainTerminalChangedUnsubscribed, ConnectionToMainTerminalChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.ConnectionToMainTerminalChanged = states.ConnectionToMainTerminalChanged.ActuallyRemove(value);
			}
		}

		private void ConnectionToMainTerminalChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “ConnectionToMainTerminalChanged”");
		}

		private void ConnectionToMainTerminalChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “ConnectionToMainTerminalChanged”");
		}

		/// <summary>
		/// This event uses the delegate type StopListProductsRemainingAmountsChangedHandler rather
		/// than EventHandler&lt;T&gt;, yet it goes through the same ActuallyAdd and ActuallyRemove
		/// calls, so those accept this delegate type as well.
		/// </summary>
		public event StopListProductsRemainingAmountsChangedHandler StopListProductsRemainingAmountsChanged {
			add {
				if (value == null)
					return;
				// The states field must share the delegate type of the event, because the handler
				// and the returned state are stored together here.
				states.StopListProductsRemainingAmountsChanged = states.StopListProductsRemainingAmountsChanged.ActuallyAdd(value, StopListProductsRemainingAmountsChangedUnsubscribed, StopListProductsRemainingAmountsChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.StopListProductsRemainingAmountsChanged = states.StopListProductsRemainingAmountsChanged.ActuallyRemove(value);
			}
		}

		private void StopListProductsRemainingAmountsChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “StopListProductsRemainingAmountsChanged”");
		}

		private void StopListProductsRemainingAmountsChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “StopListProductsRemainingAmountsChanged”");
		}

		/// <summary>
		/// Another custom delegate type, DeliverySettingsChangedHandler. This event is kept apart
		/// from FrontDeliverySettingsChanged, which has its own states field.
		/// </summary>
		public event DeliverySettingsChangedHandler DeliverySettingsChanged {
			add {
				if (value == null)
					return;
				// A handler added here is not added to FrontDeliverySettingsChanged; a subscriber
				// that wants both must add to each event.
				states.DeliverySettingsChanged = states.DeliverySettingsChanged.ActuallyAdd(value, DeliverySettingsChangedUnsubscribed, DeliverySettingsChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.DeliverySettingsChanged = states.DeliverySettingsChanged.ActuallyRemove(value);
			}
		}

		private void DeliverySettingsChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “DeliverySettingsChanged”");
		}

		private void DeliverySettingsChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “DeliverySettingsChanged”");
		}

		/// <summary>
		/// Auto-addition settings use the AutoAdditionSettingsChangedHandler delegate, stored in
		/// states.AutoAdditionSettingsChanged.
		/// </summary>
		public event AutoAdditionSettingsChangedHandler AutoAdditionSettingsChanged {
			add {
				if (value == null)
					return;
				states.AutoAdditionSettingsChanged = states.AutoAdditionSettingsChanged.ActuallyAdd(value, AutoAdditionSettingsChangedUnsubscribed, AutoAdditionSettingsChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.AutoAdditionSettingsChanged = states.AutoAdditionSettingsChanged.ActuallyRemove(value);
			}
		}

		private void AutoAdditionSettingsChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “AutoAdditionSettingsChanged”");
		}

		private void AutoAdditionSettingsChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “AutoAdditionSettingsChanged”");
		}

		/// <summary>
		/// Front delivery settings keep their own state and their own log name, distinct from
		/// DeliverySettingsChanged above.
		/// </summary>
		public event FrontDeliverySettingsChangedHandler FrontDeliverySettingsChanged {
			add {
				if (value == null)
					return;
				states.FrontDeliverySettingsChanged = states.FrontDeliverySettingsChanged.ActuallyAdd(value, FrontDeliverySettingsChangedUnsubscribed, FrontDeliverySettingsChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.FrontDeliverySettingsChanged = states.FrontDeliverySettingsChanged.ActuallyRemove(value);
			}
		}

		private void FrontDeliverySettingsChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “FrontDeliverySettingsChanged”");
		}

		/// <summary>
		/// The subscription passed in is registered with the plugin under this event's log name
		/// FrontDeliverySettingsChanged.
		/// </summary>
		private void FrontDeliverySettingsChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “FrontDeliverySettingsChanged”");
		}

		/// <summary>
		/// QuickMenuUpdated uses the QuickMenuUpdatedHandler delegate, and its log text says
		/// QuickMenuUpdated, not Changed.
		/// </summary>
		public event QuickMenuUpdatedHandler QuickMenuUpdated {
			add {
				if (value == null)
					return;
				// Null handlers never reach this call because of the guard above.
				states.QuickMenuUpdated = states.QuickMenuUpdated.ActuallyAdd(value, QuickMenuUpdatedUnsubscribed, QuickMenuUpdatedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.QuickMenuUpdated = states.QuickMenuUpdated.ActuallyRemove(value);
			}
		}

		private void QuickMenuUpdatedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “QuickMenuUpdated”");
		}

		private void QuickMenuUpdatedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “QuickMenuUpdated”");
		}

		/// <summary>
		/// Product notifications use EventHandler&lt;ProductChangedEventArgs&gt;, stored in
		/// states.ProductChanged.
		/// </summary>
		public event EventHandler<ProductChangedEventArgs> ProductChanged {
			add {
				if (value == null)
					return;
				states.ProductChanged = states.ProductChanged.ActuallyAdd(value, ProductChangedUnsubscribed, ProductChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.ProductChanged = states.ProductChanged.ActuallyRemove(value);
			}
		}

		private void ProductChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “ProductChanged”");
		}

		private void ProductChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “ProductChanged”");
		}

		/// <summary>
		/// UserSessionChangedEventHandler is a custom delegate, and this state is kept apart from
		/// both CurrentUserChanged and UserChanged.
		/// </summary>
		public event UserSessionChangedEventHandler UserSessionChanged {
			add {
				if (value == null)
					return;
				states.UserSessionChanged = states.UserSessionChanged.ActuallyAdd(value, UserSessionChangedUnsubscribed, UserSessionChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.UserSessionChanged = states.UserSessionChanged.ActuallyRemove(value);
			}
		}

		private void UserSessionChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “UserSessionChanged”");
		}

		private void UserSessionChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “UserSessionChanged”");
		}

		/// <summary>
		/// Current-user notifications have their own states.CurrentUserChanged; subscribing here
		/// does not subscribe to UserChanged below.
		/// </summary>
		public event EventHandler<CurrentUserChangedEventArgs> CurrentUserChanged {
			add {
				if (value == null)
					return;
				// The callbacks passed log under the name CurrentUserChanged, so the debug log
				// tells current-user subscriptions apart from user-entity ones.
				states.CurrentUserChanged = states.CurrentUserChanged.ActuallyAdd(value, CurrentUserChangedUnsubscribed, CurrentUserChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.CurrentUserChanged = states.CurrentUserChanged.ActuallyRemove(value);
			}
		}

		private void CurrentUserChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “CurrentUserChanged”");
		}

		private void CurrentUserChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “CurrentUserChanged”");
		}

		/// <summary>
		/// The type is fully qualified to pin EntityChangedEventArgs and IUser to the
		/// IxteMex.Api.Data namespaces among the many imported ones.
		/// </summary>
		public event EventHandler<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Security.IUser>> UserChanged {
			// The add accessor writes to states.UserChanged, whose type must match the fully
			// qualified EntityChangedEventArgs<IUser> handler.
			add {
				if (value == null)
					return;
				states.UserChanged = states.UserChanged.ActuallyAdd(value, UserChangedUnsubscribed, UserChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				// Removal for this event touches only states.UserChanged and leaves
				// states.CurrentUserChanged untouched.
				states.UserChanged = states.UserChanged.ActuallyRemove(value);
			}
		}

		private void UserChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “UserChanged”");
		}

		private void UserChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “UserChanged”");
		}

		/// <summary>
		/// The fully qualified args type fixes which ExternalOperationChangedEventArgs is used, so
		/// states.ExternalOperationChanged must be declared with that same type.
		/// </summary>
		public event EventHandler<IxteMex.Api.Data.Common.ExternalOperationChangedEventArgs> ExternalOperationChanged {
			add {
				if (value == null)
					return;
				states.ExternalOperationChanged = states.ExternalOperationChanged.ActuallyAdd(value, ExternalOperationChangedUnsubscribed, ExternalOperationChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.ExternalOperationChanged = states.ExternalOperationChanged.ActuallyRemove(value);
			}
		}

		private void ExternalOperationChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “ExternalOperationChanged”");
		}

		private void ExternalOperationChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “ExternalOperationChanged”");
		}

		/// <summary>
		/// Restaurant-section notifications are stored in states.RestaurantSectionChanged,
		/// separately from RestaurantChanged.
		/// </summary>
		public event EventHandler<RestaurantSectionChangedEventArgs> RestaurantSectionChanged {
			add {
				if (value == null)
					return;
				states.RestaurantSectionChanged = states.RestaurantSectionChanged.ActuallyAdd(value, RestaurantSectionChangedUnsubscribed, RestaurantSectionChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.RestaurantSectionChanged = states.RestaurantSectionChanged.ActuallyRemove(value);
			}
		}

		private void RestaurantSectionChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “RestaurantSectionChanged”");
		}

		private void RestaurantSectionChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “RestaurantSectionChanged”");
		}

		/// <summary>
		/// Terminal-group notifications follow the same guarded add and remove flow, stored in
		/// states.TerminalsGroupChanged.
		/// </summary>
		public event EventHandler<TerminalsGroupChangedEventArgs> TerminalsGroupChanged {
			add {
				if (value == null)
					return;
				states.TerminalsGroupChanged = states.TerminalsGroupChanged.ActuallyAdd(value, TerminalsGroupChangedUnsubscribed, TerminalsGroupChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.TerminalsGroupChanged = states.TerminalsGroupChanged.ActuallyRemove(value);
			}
		}

		private void TerminalsGroupChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “TerminalsGroupChanged”");
		}

		private void TerminalsGroupChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “TerminalsGroupChanged”");
		}

		/// <summary>
		/// Restaurant-level notifications keep their own state; adding a handler here does not add
		/// it to RestaurantSectionChanged.
		/// </summary>
		public event EventHandler<RestaurantChangedEventArgs> RestaurantChanged {
			add {
				if (value == null)
					return;
				states.RestaurantChanged = states.RestaurantChanged.ActuallyAdd(value, RestaurantChangedUnsubscribed, RestaurantChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.RestaurantChanged = states.RestaurantChanged.ActuallyRemove(value);
			}
		}

		private void RestaurantChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “RestaurantChanged”");
		}

		private void RestaurantChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “RestaurantChanged”");
		}

		/// <summary>
		/// Delivery-ride notifications are stored in states.DeliveryRideChanged, apart from both
		/// delivery-settings events.
		/// </summary>
		public event EventHandler<DeliveryRideChangedEventArgs> DeliveryRideChanged {
			add {
				if (value == null)
					return;
				states.DeliveryRideChanged = states.DeliveryRideChanged.ActuallyAdd(value, DeliveryRideChangedUnsubscribed, DeliveryRideChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.DeliveryRideChanged = states.DeliveryRideChanged.ActuallyRemove(value);
			}
		}

		private void DeliveryRideChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “DeliveryRideChanged”");
		}

		private void DeliveryRideChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “DeliveryRideChanged”");
		}

		/// <summary>
		/// PastOrderStorned keeps its own state in states.PastOrderStorned; its log text uses that
		/// name as written.
		/// </summary>
		public event EventHandler<PastOrderStornedEventArgs> PastOrderStorned {
			add {
				if (value == null)
					return;
				states.PastOrderStorned = states.PastOrderStorned.ActuallyAdd(value, PastOrderStornedUnsubscribed, PastOrderStornedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.PastOrderStorned = states.PastOrderStorned.ActuallyRemove(value);
			}
		}

		private void PastOrderStornedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “PastOrderStorned”");
		}

		private void PastOrderStornedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “PastOrderStorned”");
		}

		/// <summary>
		/// CustomDataChangedEventHandler is a custom delegate type passed through the same
		/// ActuallyAdd and ActuallyRemove calls.
		/// </summary>
		public event CustomDataChangedEventHandler CustomDataChanged {
			add {
				if (value == null)
					return;
				states.CustomDataChanged = states.CustomDataChanged.ActuallyAdd(value, CustomDataChangedUnsubscribed, CustomDataChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				states.CustomDataChanged = states.CustomDataChanged.ActuallyRemove(value);
			}
		}

		private void CustomDataChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “CustomDataChanged”");
		}

		/// <summary>
		/// The IDisposable goes to the plugin first, then the debug line names CustomDataChanged.
		/// </summary>
		private void CustomDataChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “CustomDataChanged”");
		}

		/// <summary>
		/// This type is fully qualified so that IOrder resolves to the
		/// IxteMex.Api.Data.Orders namespace, despite the V10Preview2 order namespaces also
		/// being imported.
		/// </summary>
		public event EventHandler<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Orders.IOrder>> OrderChanged {
			// The add accessor stores into states.OrderChanged, whose handler type carries the
			// fully qualified IOrder, so that field must be declared with the same type.
			add {
				if (value == null)
					return;
				states.OrderChanged = states.OrderChanged.ActuallyAdd(value, OrderChangedUnsubscribed, OrderChangedSubscribed);
			}
			remove {
				if (value == null)
					return;
				// A null handler skips this line, so states.OrderChanged is left as it was.
				states.OrderChanged = states.OrderChanged.ActuallyRemove(value);
			}
		}

		/// <summary>
		/// The log text names OrderChanged, which keeps these lines apart from OrderBillCancelled
		/// and PastOrderStorned in the debug log.
		/// </summary>
		private void OrderChangedUnsubscribed() {
			Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “OrderChanged”");
		}

		/// <summary>
		/// Like every subscribed callback in this class, it hands the subscription to
		/// plugin.AddResource before logging.
		/// </summary>
		private void OrderChangedSubscribed(IDisposable subscription) {
			plugin.AddResource(subscription);
			Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “OrderChanged”");
		}
	}
}
