/*
 * Exposes the V10Preview2 plugin API calls for changing a kitchen order's processing status,
 * changing the status of individual cooking and modifier items, listing available kitchen
 * statuses, opening and closing personal sessions and reading a user's active roles. Every method
 * follows the same sequence: it decides once whether trace logging is on, records a tagged metric,
 * logs the start, rejects null required arguments, resolves plugin-facing objects to their
 * service-side counterparts, and then, inside a `PreventDisposing` scope, delegates to a
 * same-named method of this class. The overloads differ only in whether the order arrives as an
 * object or a Guid and whether credentials are supplied. The methods share the `plugin` field,
 * used for logs and metric tags, and `Log`.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net.Core;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	// ReSharper disable once InconsistentNaming
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Sets an order's processing status for the user identified by `credentials`. `newStatus`
		/// is nullable and is passed through unchanged. Both `order` and `credentials` are
		/// required. If both are null, the credentials check runs first, so that is the exception
		/// the caller sees.
		/// </summary>
		void IOperationServiceInternal.SetKitchenOrderProcessingStatus(IKitchenOrder order, ICredentials credentials, KitchenOrderProcessingStatus? newStatus)
		{
			// The trace check is read once and reused for the start and end messages. This keeps
			// the two lines consistent even if the log level changes during the call, and it skips
			// building strings when tracing is off.
			bool isLogTrace = Log.Logger.IsEnabledFor(Level.Trace);
			// A fresh Guid ties this call's start and end trace lines together when calls
			// interleave. It is only generated when tracing is on; otherwise it is an empty
			// string.
			String callIdentifier = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			// The metric is recorded before any argument checks, so calls that later throw
			// `ArgumentNullException` are still counted. It is tagged with the API version and the
			// calling plugin's name and version.
			BrarovoMetrics.RecordWithTags("brarovo.api.set_kitchen_order_processing_status", new Dictionary<string, Object>
			{
				["brarovo.api_version"] = "V10Preview2",
				["brarovo.plugin.name"] = plugin.Name,
				["brarovo.plugin.version"] = plugin.Version
			});

			// Logging happens before validation and uses `order?.Id`, so a null order is traced
			// with an empty id before the exception below is thrown.
			if (isLogTrace)
				Log.Trace(string.Format("Start method SetKitchenOrderProcessingStatus from plugin “{0}” with argument(s) order=\"{1}\" newStatus=\"{2}\" ({3})", plugin.Name, order?.Id, newStatus, callIdentifier));

			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");

			// The service-side order is obtained after the null checks and outside the
			// `PreventDisposing` scope. Any failure here happens before that scope is entered.
			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder orderSource = GetKitchenOrderSource(order);

			// Whatever `PreventDisposing` returns is disposed when the block exits, including when
			// the delegated call throws. The user lookup and the real work therefore both run
			// inside that scope.
			using (PreventDisposing())
			{
				// The acting user is resolved from the credentials inside the scope and then
				// passed to the worker method.
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
				// Delegates to the overload of this class that takes the service-side user and
				// order.
				SetKitchenOrderProcessingStatus(user, orderSource, newStatus);
				// This end trace sits after the delegated call. A thrown exception therefore
				// produces a start line with no matching end line for that call identifier.
				if (isLogTrace)
					Log.Trace("End method SetKitchenOrderProcessingStatus from plugin “" + plugin.Name + "” (" + callIdentifier + ")");
			}
		}

		/// <summary>
		/// This overload takes no credentials and no order object. The Guid is a value type and
		/// cannot be null, so no argument check is needed before delegating.
		/// </summary>
		void IOperationServiceInternal.SetKitchenOrderProcessingStatus(Guid kitchenOrderId, KitchenOrderProcessingStatus? newStatus)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(Level.Trace);
			String callIdentifier = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.set_kitchen_order_processing_status", new Dictionary<string, Object>
			{
				["brarovo.api_version"] = "V10Preview2",
				["brarovo.plugin.name"] = plugin.Name,
				["brarovo.plugin.version"] = plugin.Version
			});

			if (isLogTrace)
				Log.Trace(string.Format("Start method SetKitchenOrderProcessingStatus from plugin “{0}” with argument(s) kitchenOrderId=\"{1}\" newStatus=\"{2}\" ({3})", plugin.Name, kitchenOrderId, newStatus, callIdentifier));

			// Without credentials, no user is resolved. The worker overload receives only the id
			// and the status.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
				SetKitchenOrderProcessingStatus(kitchenOrderId, newStatus);
				if (isLogTrace)
					Log.Trace("End method SetKitchenOrderProcessingStatus from plugin “" + plugin.Name + "” (" + callIdentifier + ")");
			}
		}

		/// <summary>
		/// Same as the credentialed order overload, but the order is identified by Guid, so only
		/// `credentials` needs a null check.
		/// </summary>
		void IOperationServiceInternal.SetKitchenOrderProcessingStatus(Guid kitchenOrderId, ICredentials credentials, KitchenOrderProcessingStatus? newStatus)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(Level.Trace);
			String callIdentifier = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.set_kitchen_order_processing_status", new Dictionary<string, Object>
			{
				["brarovo.api_version"] = "V10Preview2",
				["brarovo.plugin.name"] = plugin.Name,
				["brarovo.plugin.version"] = plugin.Version
			});

			if (isLogTrace)
				Log.Trace(string.Format("Start method SetKitchenOrderProcessingStatus from plugin “{0}” with argument(s) kitchenOrderId=\"{1}\" newStatus=\"{2}\" ({3})", plugin.Name, kitchenOrderId, newStatus, callIdentifier));

			if (credentials == null)
				throw new ArgumentNullException("credentials");

			using (PreventDisposing())
			{
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
				SetKitchenOrderProcessingStatus(user, kitchenOrderId, newStatus);
				if (isLogTrace)
					Log.Trace("End method SetKitchenOrderProcessingStatus from plugin “" + plugin.Name + "” (" + callIdentifier + ")");
			}
		}

		/// <summary>
		/// Changes the processing status of the given cooking items and separate modifiers of an
		/// order without credentials. It returns whatever boolean the worker method reports.
		/// </summary>
		Boolean IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(Level.Trace);
			String callIdentifier = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.change_kitchen_order_items_processing_status", new Dictionary<string, Object>
			{
				["brarovo.api_version"] = "V10Preview2",
				["brarovo.plugin.name"] = plugin.Name,
				["brarovo.plugin.version"] = plugin.Version
			});

			// Counts are logged instead of the items themselves, and a null list is shown as the
			// word null. For example, three cooking items and a null modifier list trace as
			// "cookingItems within 3 items separateModifiers within null items", and the
			// `separateModifiers` check below then throws.
			if (isLogTrace)
				Log.Trace(string.Format("Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with argument(s) order=\"{1}\" cookingItems within {2} items separateModifiers within {3} items newStatus=\"{4}\" ({5})", plugin.Name, order?.Id, cookingItems == null ? "null" : cookingItems.Count().ToString(), separateModifiers == null ? "null" : separateModifiers.Count().ToString(), newStatus, callIdentifier));

			// Checks run in the order `order`, `cookingItems`, `separateModifiers`. When several
			// arguments are null, the first one in that order is the one reported.
			if (order == null)
				throw new ArgumentNullException("order");
			if (cookingItems == null)
				throw new ArgumentNullException("cookingItems");
			if (separateModifiers == null)
				throw new ArgumentNullException("separateModifiers");

			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder orderSource = GetKitchenOrderSource(order);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
				// The result is captured so it can be traced before returning. The return
				// statement sits inside the using block, so the scope is disposed only after the
				// value is produced.
				bool result = ChangeKitchenOrderItemsProcessingStatus(orderSource, cookingItems, separateModifiers, newStatus);
				if (isLogTrace)
					Log.Trace(string.Format("End method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with {1} ({2})", plugin.Name, result, callIdentifier));
				return result;
			}
		}

		/// <summary>
		/// Credentialed variant of the item status change. `credentials` is the last parameter
		/// here, unlike the order-status overloads where it comes second. It is checked before the
		/// other arguments.
		/// </summary>
		Boolean IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus, ICredentials credentials)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(Level.Trace);
			String callIdentifier = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.change_kitchen_order_items_processing_status", new Dictionary<string, Object>
			{
				["brarovo.api_version"] = "V10Preview2",
				["brarovo.plugin.name"] = plugin.Name,
				["brarovo.plugin.version"] = plugin.Version
			});

			if (isLogTrace)
				Log.Trace(string.Format("Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with argument(s) order=\"{1}\" cookingItems within {2} items separateModifiers within {3} items newStatus=\"{4}\" ({5})", plugin.Name, order?.Id, cookingItems == null ? "null" : cookingItems.Count().ToString(), separateModifiers == null ? "null" : separateModifiers.Count().ToString(), newStatus, callIdentifier));

			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			if (cookingItems == null)
				throw new ArgumentNullException("cookingItems");
			if (separateModifiers == null)
				throw new ArgumentNullException("separateModifiers");

			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder orderSource = GetKitchenOrderSource(order);

			using (PreventDisposing())
			{
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
				// The acting user from the credentials is passed first, ahead of the order and
				// item lists.
				bool result = ChangeKitchenOrderItemsProcessingStatus(user, orderSource, cookingItems, separateModifiers, newStatus);
				if (isLogTrace)
					Log.Trace(string.Format("End method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with {1} ({2})", plugin.Name, result, callIdentifier));
				return result;
			}
		}

		/// <summary>
		/// Item status change by order Guid without credentials. Only the two lists need null
		/// checks.
		/// </summary>
		Boolean IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(Guid kitchenOrderId, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(Level.Trace);
			String callIdentifier = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.change_kitchen_order_items_processing_status", new Dictionary<string, Object>
			{
				["brarovo.api_version"] = "V10Preview2",
				["brarovo.plugin.name"] = plugin.Name,
				["brarovo.plugin.version"] = plugin.Version
			});

			if (isLogTrace)
				Log.Trace(string.Format("Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with argument(s) kitchenOrderId=\"{1}\" cookingItems within {2} items separateModifiers within {3} items newStatus=\"{4}\" ({5})", plugin.Name, kitchenOrderId, cookingItems == null ? "null" : cookingItems.Count().ToString(), separateModifiers == null ? "null" : separateModifiers.Count().ToString(), newStatus, callIdentifier));

			if (cookingItems == null)
				throw new ArgumentNullException("cookingItems");
			if (separateModifiers == null)
				throw new ArgumentNullException("separateModifiers");

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
				bool result = ChangeKitchenOrderItemsProcessingStatus(kitchenOrderId, cookingItems, separateModifiers, newStatus);
				if (isLogTrace)
					Log.Trace(string.Format("End method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with {1} ({2})", plugin.Name, result, callIdentifier));
				return result;
			}
		}

		/// <summary>
		/// Item status change by order Guid with credentials. `credentials` is checked first, then
		/// the two lists.
		/// </summary>
		Boolean IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(Guid kitchenOrderId, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus, ICredentials credentials)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(Level.Trace);
			String callIdentifier = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.change_kitchen_order_items_processing_status", new Dictionary<string, Object>
			{
				["brarovo.api_version"] = "V10Preview2",
				["brarovo.plugin.name"] = plugin.Name,
				["brarovo.plugin.version"] = plugin.Version
			});

			if (isLogTrace)
				Log.Trace(string.Format("Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with argument(s) kitchenOrderId=\"{1}\" cookingItems within {2} items separateModifiers within {3} items newStatus=\"{4}\" ({5})", plugin.Name, kitchenOrderId, cookingItems == null ? "null" : cookingItems.Count().ToString(), separateModifiers == null ? "null" : separateModifiers.Count().ToString(), newStatus, callIdentifier));

			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (cookingItems == null)
				throw new ArgumentNullException("cookingItems");
			if (separateModifiers == null)
				throw new ArgumentNullException("separateModifiers");

			using (PreventDisposing())
			{
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
				bool result = ChangeKitchenOrderItemsProcessingStatus(user, kitchenOrderId, cookingItems, separateModifiers, newStatus);
				if (isLogTrace)
					Log.Trace(string.Format("End method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with {1} ({2})", plugin.Name, result, callIdentifier));
				return result;
			}
		}

		/// <summary>
		/// Returns the kitchen statuses available for a restaurant section. The section is required
		/// and is resolved to its service-side object before the scope is entered.
		/// </summary>
		IReadOnlyList<KitchenStatusInfo> IOperationServiceInternal.GetAvailableKitchenStatuses(IRestaurantSection restaurantSection)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(Level.Trace);
			String callIdentifier = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.get_available_kitchen_statuses", new Dictionary<string, Object>
			{
				["brarovo.api_version"] = "V10Preview2",
				["brarovo.plugin.name"] = plugin.Name,
				["brarovo.plugin.version"] = plugin.Version
			});

			if (isLogTrace)
				Log.Trace(string.Format("Start method GetAvailableKitchenStatuses from plugin “{0}” with argument(s) restaurantSection=\"{1}\" ({2})", plugin.Name, restaurantSection?.Id, callIdentifier));

			if (restaurantSection == null)
				throw new ArgumentNullException("restaurantSection");

			Brarovo.CashServer.Services.Data.IRestaurantSection restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetAvailableKitchenStatuses operation", plugin.Name);
				// The list produced by the worker method is returned to the plugin as is.
				IReadOnlyList<KitchenStatusInfo> result = GetAvailableKitchenStatuses(restaurantSectionSource);
				if (isLogTrace)
					Log.Trace(string.Format("End method GetAvailableKitchenStatuses from plugin “{0}” with {1} ({2})", plugin.Name, result, callIdentifier));
				return result;
			}
		}

		/// <summary>
		/// Opens a personal session on behalf of the user behind `credentials`. `role` and `user`
		/// are optional, and only `credentials` is validated.
		/// </summary>
		bool IOperationServiceInternal.OpenPersonalSession(ICredentials credentials, IRole role, IUser user)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(Level.Trace);
			String callIdentifier = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.open_personal_session", new Dictionary<string, object>
			{
				["brarovo.api_version"] = "V10Preview2",
				["brarovo.plugin.name"] = plugin.Name,
				["brarovo.plugin.version"] = plugin.Version
			});

			if (isLogTrace)
				Log.Trace(string.Format("Start method OpenPersonalSession from plugin “{0}” with argument(s) role=\"{1}\" user=\"{2}\" ({3})", plugin.Name, role?.Id, user?.Id, callIdentifier));

			if (credentials == null)
				throw new ArgumentNullException("credentials");

			// A null role or user is passed on as null rather than resolved. Only non-null values
			// go through `GetRoleSource` or `GetUserSource`, which happens before the scope is
			// entered.
			Brarovo.CashServer.Services.Data.IRole roleSource = role != null ? GetRoleSource(role) : null;
			Brarovo.CashServer.Services.Data.IUser userSource = user != null ? GetUserSource(user) : null;

			using (PreventDisposing())
			{
				// `actingUser` is the caller taken from the credentials, which is distinct from
				// the optional target `user` whose session is affected.
				Brarovo.CashServer.Services.Data.IUser actingUser = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name);
				var result = OpenPersonalSession(actingUser, roleSource, userSource);
				if (isLogTrace)
					Log.Trace(string.Format("End method OpenPersonalSession from plugin “{0}” with {1} ({2})", plugin.Name, result, callIdentifier));
				return result;
			}
		}

		/// <summary>
		/// Closes a personal session. It follows the same rules as opening one: credentials are
		/// required and the target user is optional.
		/// </summary>
		bool IOperationServiceInternal.ClosePersonalSession(ICredentials credentials, IUser user)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(Level.Trace);
			String callIdentifier = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.close_personal_session", new Dictionary<string, Object>
			{
				["brarovo.api_version"] = "V10Preview2",
				["brarovo.plugin.name"] = plugin.Name,
				["brarovo.plugin.version"] = plugin.Version
			});

			if (isLogTrace)
				Log.Trace(string.Format("Start method ClosePersonalSession from plugin “{0}” with argument(s) user=\"{1}\" ({2})", plugin.Name, user?.Id, callIdentifier));

			if (credentials == null)
				throw new ArgumentNullException("credentials");

			// A null target user is forwarded as null and is never passed to `GetUserSource`.
			Brarovo.CashServer.Services.Data.IUser userSource = user != null ? GetUserSource(user) : null;

			using (PreventDisposing())
			{
				Brarovo.CashServer.Services.Data.IUser actingUser = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);
				var result = ClosePersonalSession(actingUser, userSource);
				if (isLogTrace)
					Log.Trace(string.Format("End method ClosePersonalSession from plugin “{0}” with {1} ({2})", plugin.Name, result, callIdentifier));
				return result;
			}
		}

		/// <summary>
		/// Returns the active roles of a user without requiring credentials. The result is built
		/// here rather than in a same-named worker method.
		/// </summary>
		IReadOnlyList<IRole> IOperationServiceInternal.GetUserRoles(IUser user)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(Level.Trace);
			String callIdentifier = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.get_user_roles", new Dictionary<string, Object>
			{
				["brarovo.api_version"] = "V10Preview2",
				["brarovo.plugin.name"] = plugin.Name,
				["brarovo.plugin.version"] = plugin.Version
			});

			if (isLogTrace)
				Log.Trace(string.Format("Start method GetUserRoles from plugin “{0}” with argument(s) user=\"{1}\" ({2})", plugin.Name, user?.Id, callIdentifier));

			// `user` is required because it is dereferenced through `GetUserSource` and
			// `GetActiveRoles`.
			if (user == null)
				throw new ArgumentNullException("user");

			var userSource = GetUserSource(user);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetUserRoles operation", plugin.Name);
				// A new projector is created for each call and converts each service-side role
				// into the API role type.
				var projector = new Data.Projector();
				// `ToList` forces the LINQ query to run while still inside the `PreventDisposing`
				// scope. Without it, the deferred `Select` would execute only when the plugin
				// enumerates the result, after the scope has been disposed.
				var results = userSource.GetActiveRoles()
					.Select(e => projector.CreateFrom(e))
					.ToList();

				if (isLogTrace)
					Log.Trace(string.Format("End method GetUserRoles from plugin “{0}” with {1} items ({2})", plugin.Name, results.Count, callIdentifier));
				// The materialized list is returned as `IReadOnlyList`, and its count is what the
				// end trace reports.
				return results;
			}
		}
	}
}
