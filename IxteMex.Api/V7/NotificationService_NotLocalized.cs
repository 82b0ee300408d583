/*
 * Pairs of handlers, one pair per notification kind, that react when a plugin subscribes to or
 * unsubscribes from a notification stream. Each Subscribing handler takes the IDisposable handle
 * of the new subscription, passes it to plugin.AddResource, and then writes a debug line. Each
 * Unsubscribed handler only writes the matching debug line and touches no handle. Every handler
 * reads the same plugin member of this partial class, both to register handles and to put the
 * plugin's Name into log text. Notification names appear as string literals, so the text does not
 * follow a renamed handler.
 */
extern alias IxteMexApiV7;
using System;
using System.Linq;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Model;
using Brarovo.Data;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMex.Api.Ipc;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Extensions;
using IxteMex.Common;
using IxteMex.Common.Helpers;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	sealed partial class NotificationService : MarshalByRefObject, INotificationService
	{
		/// <summary>
		/// AddResource runs before the log call, so if registration throws, no "subscribed" line is
		/// written for DiscountCardChanged. The handle is passed on as received, with no null check
		/// here.
		/// </summary>
		void OnDiscountCardChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			// With plugin.Name equal to "Demo", this writes Plugin “Demo” subscribed to
			// notification “DiscountCardChanged”. A null Name concatenates as empty text, giving
			// Plugin “” in the message.
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “DiscountCardChanged”");
		}

		/// <summary>
		/// Receives no subscription handle, so it cannot dispose anything and only records that
		/// KitchenOrderChanged was dropped.
		/// </summary>
		void OnKitchenOrderChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “KitchenOrderChanged”");
		}

		/// <summary>
		/// Registering the handle first and logging second is the order every subscribing handler
		/// in this class keeps.
		/// </summary>
		void OnKitchenOrderChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “KitchenOrderChanged”");
		}

		/// <summary>
		/// The typographic quotes sit inside verbatim strings, where they are ordinary characters
		/// and need no escaping.
		/// </summary>
		void OnPreliminaryOrderChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “PreliminaryOrderChanged”");
		}

		/// <summary>
		/// If plugin is null, the AddResource call throws a NullReferenceException before any
		/// message is built.
		/// </summary>
		void OnPreliminaryOrderChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “PreliminaryOrderChanged”");
		}

		/// <summary>
		/// The literal “ProductStocksListChanged” must be edited by hand if the notification is
		/// renamed, because nothing derives it from the method name.
		/// </summary>
		void OnProductStocksListChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “ProductStocksListChanged”");
		}

		/// <summary>
		/// Receiving the same handle twice calls AddResource twice, because nothing here checks for
		/// duplicates.
		/// </summary>
		void OnProductStocksListChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “ProductStocksListChanged”");
		}

		/// <summary>
		/// Logging happens at debug level only, so these lines appear just when the logger lets
		/// debug output through.
		/// </summary>
		void OnDeliveryCancelCauseChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “DeliveryCancelCauseChanged”");
		}

		/// <summary>
		/// The handle for a DeliveryCancelCauseChanged subscription goes to the plugin, not to any
		/// field of this service.
		/// </summary>
		void OnDeliveryCancelCauseChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “DeliveryCancelCauseChanged”");
		}

		/// <summary>
		/// Writes only the unsubscribe trace for ReserveChanged and leaves plugin state untouched.
		/// </summary>
		void OnReserveChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “ReserveChanged”");
		}

		/// <summary>
		/// Same register-then-log sequence; a new notification kind needs a pair built the same way
		/// to keep its logs consistent.
		/// </summary>
		void OnReserveChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “ReserveChanged”");
		}

		/// <summary>
		/// Trace-only counterpart for RegionChanged.
		/// </summary>
		void OnRegionChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “RegionChanged”");
		}

		/// <summary>
		/// The message is built by plain concatenation on each call, reading plugin.Name at that
		/// moment.
		/// </summary>
		void OnRegionChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “RegionChanged”");
		}

		void OnCityChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “CityChanged”");
		}

		/// <summary>
		/// CityChanged subscriptions follow the shared pattern, and the handle is registered before
		/// logging.
		/// </summary>
		void OnCityChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “CityChanged”");
		}

		void OnStreetChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “StreetChanged”");
		}

		/// <summary>
		/// The handle for StreetChanged is registered through AddResource exactly once per call.
		/// </summary>
		void OnStreetChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “StreetChanged”");
		}

		void OnClientChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “ClientChanged”");
		}

		/// <summary>
		/// For ClientChanged, the log line names the plugin by its Name property, so two plugins
		/// with the same Name give identical lines.
		/// </summary>
		void OnClientChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “ClientChanged”");
		}

		void OnMarketingSourceChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “MarketingSourceChanged”");
		}

		/// <summary>
		/// MarketingSourceChanged uses the same sequence, and a failure in AddResource stops the
		/// method before logging.
		/// </summary>
		void OnMarketingSourceChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “MarketingSourceChanged”");
		}

		void OnPaymentTypeChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “PaymentTypeChanged”");
		}

		/// <summary>
		/// PaymentTypeChanged subscriptions are registered with the plugin ahead of the trace line.
		/// </summary>
		void OnPaymentTypeChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “PaymentTypeChanged”");
		}

		void OnDonationTypeChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “DonationTypeChanged”");
		}

		/// <summary>
		/// DonationTypeChanged follows the shared pattern with no extra validation.
		/// </summary>
		void OnDonationTypeChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “DonationTypeChanged”");
		}

		void OnTaxCategoryChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “TaxCategoryChanged”");
		}

		/// <summary>
		/// TaxCategoryChanged handle goes to plugin.AddResource unchanged.
		/// </summary>
		void OnTaxCategoryChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “TaxCategoryChanged”");
		}

		void OnCafeSessionChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “CafeSessionChanged”");
		}

		/// <summary>
		/// CafeSessionChanged subscription: register, then trace.
		/// </summary>
		void OnCafeSessionChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “CafeSessionChanged”");
		}

		void OnChangeSumChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “ChangeSumChanged”");
		}

		/// <summary>
		/// ChangeSumChanged follows the same two steps, in the same order.
		/// </summary>
		void OnChangeSumChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “ChangeSumChanged”");
		}

		void OnScreenChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “ScreenChanged”");
		}

		/// <summary>
		/// ScreenChanged handle is passed on as received, null included.
		/// </summary>
		void OnScreenChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “ScreenChanged”");
		}

		void OnOrderBillCancelledUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “OrderBillCancelled”");
		}

		/// <summary>
		/// OrderBillCancelled uses the pattern too, although its name does not end in Changed.
		/// </summary>
		void OnOrderBillCancelledSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “OrderBillCancelled”");
		}

		void OnProductsRemainingAmountsChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “ProductsRemainingAmountsChanged”");
		}

		/// <summary>
		/// The long notification name is written out in full in the literal, so a typo there only
		/// affects the log text.
		/// </summary>
		void OnProductsRemainingAmountsChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “ProductsRemainingAmountsChanged”");
		}

		void OnDeliverySettingsChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “DeliverySettingsChanged”");
		}

		/// <summary>
		/// DeliverySettingsChanged subscriptions are registered before logging.
		/// </summary>
		void OnDeliverySettingsChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “DeliverySettingsChanged”");
		}

		void OnQuickMenuUpdatedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “QuickMenuUpdated”");
		}

		/// <summary>
		/// QuickMenuUpdated follows the register-then-log order.
		/// </summary>
		void OnQuickMenuUpdatedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “QuickMenuUpdated”");
		}

		void OnProductChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “ProductChanged”");
		}

		/// <summary>
		/// ProductChanged handle goes to the plugin unchanged.
		/// </summary>
		void OnProductChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “ProductChanged”");
		}

		void OnUserSessionChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “UserSessionChanged”");
		}

		/// <summary>
		/// UserSessionChanged uses the same pattern.
		/// </summary>
		void OnUserSessionChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “UserSessionChanged”");
		}

		void OnCurrentUserChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “CurrentUserChanged”");
		}

		/// <summary>
		/// CurrentUserChanged and UserChanged are separate notifications, each with its own pair of
		/// handlers and its own log text.
		/// </summary>
		void OnCurrentUserChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “CurrentUserChanged”");
		}

		void OnUserChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “UserChanged”");
		}

		void OnUserChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “UserChanged”");
		}

		void OnExternalOperationChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “ExternalOperationChanged”");
		}

		/// <summary>
		/// ExternalOperationChanged subscriptions are registered, then traced.
		/// </summary>
		void OnExternalOperationChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “ExternalOperationChanged”");
		}

		void OnRestaurantSectionChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “RestaurantSectionChanged”");
		}

		/// <summary>
		/// RestaurantSectionChanged: the handle is registered before the message is written.
		/// </summary>
		void OnRestaurantSectionChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “RestaurantSectionChanged”");
		}

		void OnTerminalsGroupChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “TerminalsGroupChanged”");
		}

		/// <summary>
		/// TerminalsGroupChanged follows the same two steps.
		/// </summary>
		void OnTerminalsGroupChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “TerminalsGroupChanged”");
		}

		void OnRestaurantChangedUnsubscribed()
		{
			Log.Debug(@"Plugin “" + plugin.Name + @"” unsubscribed from notification “RestaurantChanged”");
		}

		/// <summary>
		/// RestaurantChanged is the last pair and keeps the same order: AddResource, then the debug
		/// line.
		/// </summary>
		void OnRestaurantChangedSubscribing(IDisposable subscription)
		{
			plugin.AddResource(subscription);
			Log.Debug(@"Plugin “" + plugin.Name + @"” subscribed to notification “RestaurantChanged”");
		}
	}
}
