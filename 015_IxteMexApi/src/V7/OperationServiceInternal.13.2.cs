/*
 * Implements the V7 plugin-facing operation calls as explicit IOperationServiceInternal members,
 * and each one forwards to this class's own same-named methods or to Services. Each member follows
 * one shape: make a trace id, log the start, check its arguments, turn the plugin's objects into
 * server-side sources, then, inside a PreventDisposing scope, record a tagged metric, do the work
 * and log the end. Results that need it are converted into V7 types by a new Projector. Several
 * calls are refused unless extensionPoint is None or has the Sync flag. All of them read the
 * shared plugin field for logging and tagging.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using log4net;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common.Log;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V7.Data;
using static Brarovo.Telemetry.BrarovoMetrics;

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region IOperationServiceInternal Members

		/// <summary>
		/// Returns the list from the class's own GetExternalOperations without projection; each
		/// tuple carries a display order, a type and a url.
		/// </summary>
		IReadOnlyList<(int displayOrder, string type, string url)> IOperationServiceInternal.GetExternalOperations()
		{
			// A fresh Guid per call ties the start and end trace lines of one call together when
			// calls from several plugins interleave in the log.
			var traceId = Guid.NewGuid();
			Log.Trace($"Start method GetExternalOperations from plugin “{plugin.Name}” ({traceId})");
			// The using block keeps the scope from PreventDisposing open across the metric, the
			// work and the end log, and releases it on both return and exception.
			using (PreventDisposing())
			{
				// Records the method name tagged with API version V7 and the calling plugin's name
				// and version; it runs before the work, so a call that later throws is still
				// counted.
				RecordWithTags(
					"GetExternalOperations",
					new Dictionary<string, object>()
					{
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					});
				var result = GetExternalOperations();
				Log.Trace($"End method GetExternalOperations from plugin “{plugin.Name}” with {result} ({traceId})");
				return result;
			}
		}

		ITransportSettings IOperationServiceInternal.GetTransportSettings()
		{
			var traceId = Guid.NewGuid();
			Log.Trace($"Start method GetTransportSettings from plugin “{plugin.Name}” ({traceId})");
			using (PreventDisposing())
			{
				RecordWithTags(
					"GetTransportSettings",
					new Dictionary<string, object>()
					{
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					});
				// Reads the transport settings from Services.RmsConfig and projects them into the
				// V7 ITransportSettings through a fresh Projector.
				var result = new Projector().CreateFrom(Services.RmsConfig.GetTransportSettings());
				Log.Trace($"End method GetTransportSettings from plugin “{plugin.Name}” with {result} ({traceId})");
				return result;
			}
		}

		void IOperationServiceInternal.ExecuteContinuousOperation(RemotableAction<IOperationService> continuousOperation)
		{
			var traceId = Guid.NewGuid();
			// The argument is logged before the null check, so a null continuousOperation shows up
			// as empty quotes in the trace just before the exception.
			Log.Trace($"Start method ExecuteContinuousOperation from plugin “{plugin.Name}” with argument(s) continuousOperation=\"{continuousOperation}\" ({traceId})");
			if (continuousOperation == null)
			{
				throw new ArgumentNullException(nameof(continuousOperation));
			}

			// Passes when extensionPoint is None or includes the Sync flag; any other value gets
			// an InvalidOperationException naming the method and the extension point. The check
			// comes before PreventDisposing and RecordWithTags, so rejected calls are not counted
			// in the metric.
			if ((extensionPoint != ExtensionPoints.None) && !extensionPoint.HasFlag(ExtensionPoints.Sync))
			{
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of {1} event handler.",
						nameof(IOperationService.ExecuteContinuousOperation),
						extensionPoint));
			}
			using (PreventDisposing())
			{
				RecordWithTags(
					"ExecuteContinuousOperation",
					new Dictionary<string, object>()
					{
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					});

				Log.DebugFormat("Plugin “{0}” is calling ExecuteContinuousOperation operation", plugin.Name);
				// Hands over the remotable action's Invoke as a delegate, so the inner
				// ExecuteContinuousOperation supplies the IOperationService argument; the end
				// trace is written only if this returns without throwing.
				ExecuteContinuousOperation(continuousOperation.Invoke);
				Log.Trace($"End method ExecuteContinuousOperation from plugin “{plugin.Name}” ({traceId})");
			}
		}

		[ItemNotNull]
		ICafeSession IOperationServiceInternal.TryGetCafeSessionByCashRegister(ICashRegisterInfo? cashRegister)
		{
			var traceId = Guid.NewGuid();
			// Only the Id is logged, and the null-conditional keeps this log line from throwing
			// before the null check below.
			Log.Trace($"Start method TryGetCafeSessionByCashRegister from plugin “{ plugin.Name }” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({traceId})");
			if (cashRegister == null)
			{
				throw new ArgumentNullException(nameof(cashRegister));
			}
			// The plugin's cash register is resolved to its server-side source before the scope
			// opens; if that lookup fails, nothing is recorded in the metric.
			var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				RecordWithTags(
					"TryGetCafeSessionByCashRegister",
					new Dictionary<string, object>()
					{
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					});
				// Looks up the session by the resolved cash register and projects it into the V7
				// ICafeSession.
				var result = new Projector().CreateFrom(GetCafeSessionByCashRegister(cashRegisterSource));
				Log.Trace($"End method TryGetCafeSessionByCashRegister from plugin “{ plugin.Name }” with {result} ({traceId})");
				return result;
			}
		}

		[NotNull]
		string IOperationServiceInternal.GetPaymentSystemKey(IPaymentType? paymentType)
		{
			var traceId = Guid.NewGuid();
			Log.Trace($"Start method GetPaymentSystemKey from plugin “{ plugin.Name }” with argument(s) paymentType=\"{paymentType?.Id}\" ({traceId})");
			if (paymentType == null)
			{
				throw new ArgumentNullException(nameof(paymentType));
			}
			// Resolves the plugin's payment type to its source outside the scope, the same way as
			// the cash register above.
			var paymentTypeSource = GetPaymentTypeSource(paymentType);
			using (PreventDisposing())
			{
				RecordWithTags(
					"GetPaymentSystemKey",
					new Dictionary<string, object>()
					{
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					});
				// The key string goes back as returned, with no projection.
				var result = GetPaymentSystemKey(paymentTypeSource);
				Log.Trace($"End method GetPaymentSystemKey from plugin “{ plugin.Name }” with {result} ({traceId})");
				return result;
			}
		}

		void IOperationServiceInternal.SendHrsCardTransactionToServer(Guid orderId, [NotNull] string guestName, [NotNull] string guestId, [NotNull] string roomNumber)
		{
			var traceId = Guid.NewGuid();
			// Guest name, guest id and room number are written to the trace log in full, and
			// before the null checks, so a null shows as empty quotes.
			Log.Trace($"Start method SendHrsCardTransactionToServer from plugin “{ plugin.Name }” with argument(s) orderId=\"{ orderId }\" guestName=\"{ guestName }\" guestId=\"{ guestId }\" roomNumber=\"{ roomNumber }\" ({traceId})");
			if (guestName == null)
			{
				throw new ArgumentNullException(nameof(guestName));
			}
			if (guestId == null)
			{
				throw new ArgumentNullException(nameof(guestId));
			}
			if (roomNumber == null)
			{
				throw new ArgumentNullException(nameof(roomNumber));
			}
			using (PreventDisposing())
			{
				RecordWithTags(
					"SendHrsCardTransactionToServer",
					new Dictionary<string, object>()
					{
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					});
				// Forwards the order id and the three checked strings to the inner method.
				SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);
				Log.Trace($"End method SendHrsCardTransactionToServer from plugin “{ plugin.Name }” ({traceId})");
			}
		}

		[ItemCanBeNull]
		IPastOrder IOperationServiceInternal.GetPastOrder(Guid orderId, int orderNumber)
		{
			var traceId = Guid.NewGuid();
			Log.Trace($"Start method GetPastOrder from plugin “{ plugin.Name }” with argument(s) orderId=\"{ orderId }\" orderNumber=\"{ orderNumber }\" ({traceId})");
			using (PreventDisposing())
			{
				RecordWithTags(
					"GetPastOrder",
					new Dictionary<string, object>()
					{
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					});
				// Neither orderId nor orderNumber is checked here; both go straight to the inner
				// lookup, whose result is returned unprojected and is marked as possibly null.
				var result = GetPastOrder(orderId, orderNumber);
				Log.Trace($"End method GetPastOrder from plugin “{ plugin.Name }” with {result} ({traceId})");
				return result;
			}
		}

		void IOperationServiceInternal.StartService([NotNull] ICredentials? credentials, IOrder? order, IOrderServiceItem? service)
		{
			var traceId = Guid.NewGuid();
			// Credentials are never logged; only the order and service ids appear.
			Log.Trace($"Start method StartService from plugin “{ plugin.Name }” with argument(s) order=\"{order?.Id}\" service=\"{service?.Id}\" ({traceId})");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (service == null)
			{
				throw new ArgumentNullException(nameof(service));
			}
			// Same Sync guard as ExecuteContinuousOperation, but placed after the null checks, so
			// missing arguments are reported ahead of a wrong extension point.
			if ((extensionPoint != ExtensionPoints.None) && !extensionPoint.HasFlag(ExtensionPoints.Sync))
			{
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of {1} event handler.",
						nameof(IOperationService.StartService),
						extensionPoint));
			}
			// Only the order is resolved to a source; the service item goes to StartService as the
			// plugin passed it.
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				RecordWithTags(
					"StartService",
					new Dictionary<string, object>()
					{
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					});
				// Credentials are turned into a user inside the scope, after the metric has been
				// recorded, so failed authentication still counts as a call.
				var user = GetUser(credentials);
				StartService(user, orderSource, service);
				Log.Trace($"End method StartService from plugin “{ plugin.Name }” ({traceId})");
			}
		}

		void IOperationServiceInternal.StopService([NotNull] ICredentials? credentials, IOrder? order, IOrderServiceItem? service)
		{
			var traceId = Guid.NewGuid();
			Log.Trace($"Start method StopService from plugin “{ plugin.Name }” with argument(s) order=\"{order?.Id}\" service=\"{service?.Id}\" ({traceId})");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (service == null)
			{
				throw new ArgumentNullException(nameof(service));
			}
			if ((extensionPoint != ExtensionPoints.None) && !extensionPoint.HasFlag(ExtensionPoints.Sync))
			{
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of {1} event handler.",
						nameof(IOperationService.StopService),
						extensionPoint));
			}
			// As in StartService, the order is resolved and the service item is passed on
			// unchanged.
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				RecordWithTags(
					"StopService",
					new Dictionary<string, object>()
					{
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					});
				// The user from the credentials is the one recorded as stopping the service.
				var user = GetUser(credentials);
				StopService(user, orderSource, service);
				Log.Trace($"End method StopService from plugin “{ plugin.Name }” ({traceId})");
			}
		}

		[NotNull]
		byte[] IOperationServiceInternal.GetOrganizationFingerprint()
		{
			var traceId = Guid.NewGuid();
			Log.Trace($"Start method GetOrganizationFingerprint from plugin “{plugin.Name}” ({traceId})");
			using (PreventDisposing())
			{
				RecordWithTags(
					"GetOrganizationFingerprint",
					new Dictionary<string, object>()
					{
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					});

				Log.DebugFormat("Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name);
				// The fingerprint bytes are returned directly; the end trace prints the array's
				// type name, because arrays do not override ToString.
				var result = GetOrganizationFingerprint();
				Log.Trace($"End method GetOrganizationFingerprint from plugin “{plugin.Name}” with {result} ({traceId})");
				return result;
			}
		}

		bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus([NotNull] IKitchenOrder? order, IReadOnlyList<IKitchenOrderCookingItem?>? cookingItems, IReadOnlyList<IKitchenOrderModifierItem?>? separateModifiers, KitchenOrderItemProcessingStatus newStatus)
		{
			var traceId = Guid.NewGuid();
			// Logs only counts, or "null" for a missing list; the cast to object gives the two
			// branches of the conditional, string and int, a common type.
			Log.Trace($"Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" cookingItems within {(cookingItems == null ? "null" : (object)cookingItems.Count())} items separateModifiers within {(separateModifiers == null ? "null" : (object)separateModifiers.Count())} items newStatus=\"{newStatus}\" ({traceId})");
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (cookingItems == null)
			{
				throw new ArgumentNullException(nameof(cookingItems));
			}
			if (separateModifiers == null)
			{
				throw new ArgumentNullException(nameof(separateModifiers));
			}
			// Only the kitchen order is resolved; the cooking items and separate modifiers go
			// through as plugin objects, and null elements inside the lists are not checked here.
			var orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing())
			{
				RecordWithTags(
					"ChangeKitchenOrderItemsProcessingStatus",
					new Dictionary<string, object>()
					{
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					});

				Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
				// The bool result comes from the inner method unchanged and is echoed in the end
				// trace.
				var result = ChangeKitchenOrderItemsProcessingStatus(orderSource, cookingItems, separateModifiers, newStatus);
				Log.Trace($"End method ChangeKitchenOrderItemsProcessingStatus from plugin “{plugin.Name}” with {result} ({traceId})");
				return result;
			}
		}

		IReadOnlyList<KitchenStatusInfo> IOperationServiceInternal.GetAvailableKitchenStatuses(IRestaurantSection? restaurantSection)
		{
			var traceId = Guid.NewGuid();
			Log.Trace($"Start method GetAvailableKitchenStatuses from plugin “{plugin.Name}” with argument(s) restaurantSection=\"{restaurantSection?.Id}\" ({traceId})");
			if (restaurantSection == null)
			{
				throw new ArgumentNullException(nameof(restaurantSection));
			}
			// The restaurant section is resolved to its source before the scope, so a failed
			// lookup is not counted in the metric.
			var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
			using (PreventDisposing())
			{
				RecordWithTags(
					"GetAvailableKitchenStatuses",
					new Dictionary<string, object>()
					{
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					});

				Log.DebugFormat("Plugin “{0}” is calling GetAvailableKitchenStatuses operation", plugin.Name);
				// The list of statuses is returned as the inner method builds it, with no
				// projection.
				var result = GetAvailableKitchenStatuses(restaurantSectionSource);
				Log.Trace($"End method GetAvailableKitchenStatuses from plugin “{plugin.Name}” with {result} ({traceId})");
				return result;
			}
		}

		bool IOperationServiceInternal.OpenPersonalSession([NotNull] ICredentials? credentials, IRole? role, IUser? user)
		{
			var traceId = Guid.NewGuid();
			Log.Trace($"Start method OpenPersonalSession from plugin “{plugin.Name}” with argument(s) role=\"{role?.Id}\" user=\"{user?.Id}\" ({traceId})");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			// Role and user are optional: a null stays null and is passed to OpenPersonalSession
			// as such; only credentials are required.
			var roleSource = role != null
				? GetRoleSource(role)
				: null;
			var userSource = user != null
				? GetUserSource(user)
				: null;
			using (PreventDisposing())
			{
				RecordWithTags(
					"OpenPersonalSession",
					new Dictionary<string, object>()
					{
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					});
				// The caller's user comes from the credentials and is separate from the optional
				// user whose personal session is opened.
				var principalUser = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name);
				var result = OpenPersonalSession(principalUser, roleSource, userSource);
				Log.Trace($"End method OpenPersonalSession from plugin “{plugin.Name}” with {result} ({traceId})");
				return result;
			}
		}

		bool IOperationServiceInternal.ClosePersonalSession([NotNull] ICredentials? credentials, IUser? user)
		{
			var traceId = Guid.NewGuid();
			Log.Trace($"Start method ClosePersonalSession from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" ({traceId})");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			// A null user is passed through as null rather than rejected; only credentials are
			// checked.
			var userSource = user != null
				? GetUserSource(user)
				: null;
			using (PreventDisposing())
			{
				RecordWithTags(
					"ClosePersonalSession",
					new Dictionary<string, object>()
					{
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					});
				// As in OpenPersonalSession, the acting user comes from the credentials, not from
				// the user argument.
				var principalUser = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);
				var result = ClosePersonalSession(principalUser, userSource);
				Log.Trace($"End method ClosePersonalSession from plugin “{plugin.Name}” with {result} ({traceId})");
				return result;
			}
		}

		[NotNull]
		IReadOnlyList<IRole> IOperationServiceInternal.GetUserRoles([NotNull] IUser? user)
		{
			var traceId = Guid.NewGuid();
			Log.Trace($"Start method GetUserRoles from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" ({traceId})");
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}
			var userSource = GetUserSource(user);
			using (PreventDisposing())
			{
				RecordWithTags(
					"GetUserRoles",
					new Dictionary<string, object>()
					{
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					});
				var projector = new Projector();
				// Roles come straight from the user source's GetActiveRoles rather than from an
				// inner method. ToList runs the projection inside the scope, so the whole list is
				// built before the scope closes and its count can be logged.
				var roles = userSource.GetActiveRoles().Select(x => projector.CreateFrom(x)).ToList();
				Log.Trace($"End method GetUserRoles from plugin “{plugin.Name}” with {roles.Count} items ({traceId})");
				return roles;
			}
		}

		[NotNull]
		IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByOrderRootItem([NotNull] IOrderRootItem? orderRootItem)
		{
			var traceId = Guid.NewGuid();
			Log.Trace($"Start method GetAllergenGroupsByOrderRootItem from plugin “{plugin.Name}” with argument(s) orderRootItem=\"{orderRootItem?.Id}\" ({traceId})");
			if (orderRootItem == null)
			{
				throw new ArgumentNullException(nameof(orderRootItem));
			}
			using (PreventDisposing())
			{
				RecordWithTags(
					"GetAllergenGroupsByOrderRootItem",
					new Dictionary<string, object>()
					{
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					});
				var projector = new Projector();
				// Unlike the other entity arguments, orderRootItem is passed to the inner lookup
				// without being resolved to a source; each allergen group is projected and the
				// list is built inside the scope.
				var result = GetAllergenGroupsByOrderRootItem(orderRootItem).Select(x => projector.CreateFrom(x)).ToList();
				Log.Trace($"End method GetAllergenGroupsByOrderRootItem from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
				return result;
			}
		}

		#endregion
	}
}
