/*
 * Gives a plugin access to kitchen orders, tables, external notifications and
 * EGAIS/alcohol-marking operations through explicit implementations of IOperationServiceInternal,
 * each a thin wrapper around a same-named member of the class. Every wrapper runs the same steps:
 * it records a metric tagged with API version V9 and the calling plugin's name and version, writes
 * a start trace, and checks arguments and the extension point where it does so. It then calls the
 * inner member inside a PreventDisposing scope and traces the end. The plugin and extensionPoint
 * fields and the conversion helpers are shared state of the partial class. A private lock-holder
 * wrapper at the end reports a successful lock, and its Dispose does nothing.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
        /// <summary>
        /// Static, so one logger is created per type and shared by every service instance and every
        /// wrapper below.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();

        /// <summary>
        /// Returns the inner collection as is, without a Projector, unlike
        /// TryGetKitchenOrderByOrder and GetTables. There is no extension-point check, so the call
        /// is not rejected when extensionPoint is set.
        /// </summary>
        IReadOnlyCollection<IKitchenOrder> IOperationServiceInternal.GetKitchenOrders(bool includeExternalData)
        {
	        {
		        // The same three tags are attached in every wrapper here, and only the metric name
		        // changes, so metrics can be split by API version and plugin.
		        BrarovoMetrics.RecordWithTags("GetKitchenOrders", new Dictionary<string, object>
		        {
			        { "ApiVersion", "V9" },
			        { "Plugin.name", plugin.Name },
			        { "Plugin.version", plugin.Version }
		        });
	        }

	        Log.Trace($"Start method GetKitchenOrders with argument(s) includeExternalData={includeExternalData} ");

	        // The disposable from PreventDisposing is held for the whole inner call, and the
	        // return sits inside the using, so the scope ends only after the result exists.
	        using (PreventDisposing())
	        {
		        // Resolves to the class's own GetKitchenOrders, not to this method: an explicit
		        // interface implementation can't be called by simple name, so this is not
		        // recursion.
		        var result = GetKitchenOrders(includeExternalData);
		        // String concatenation uses the result's ToString, so the trace shows whatever
		        // that returns, not necessarily the items.
		        Log.Trace("End method GetKitchenOrders with " + result);
	        			
				return result;
	        }
        }

		IKitchenOrder IOperationServiceInternal.TryGetKitchenOrderByOrder(IOrder baseOrder)
        {
	        {
		        BrarovoMetrics.RecordWithTags("TryGetKitchenOrderByOrder", new Dictionary<string, object>
		        {
			        { "ApiVersion", "V9" },
			        { "Plugin.name", plugin.Name },
			        { "Plugin.version", plugin.Version }
		        });
	        }

	        Log.Trace($"Start method TryGetKitchenOrderByOrder with argument(s) baseOrder={baseOrder} ");

	        using (PreventDisposing())
	        {
		        // The inner result is converted by a fresh Projector while still inside the
		        // PreventDisposing scope, so the plugin receives the projected object and not the
		        // inner one.
		        var result = new Projector().CreateFrom(TryGetKitchenOrderByOrder(baseOrder));
		        Log.Trace("End method TryGetKitchenOrderByOrder with " + result);
	        			
				return result;
	        }
        }

		/// <summary>
		/// Has no extension-point check, so it is usable from any operation service; the
		/// subscription name is passed on unchecked.
		/// </summary>
		IObservable<string> IOperationServiceInternal.GetExternalNotificationSubscription(string subscriptionName)
        {
	        {
		        BrarovoMetrics.RecordWithTags("GetExternalNotificationSubscription", new Dictionary<string, object>
		        {
			        { "ApiVersion", "V9" },
			        { "Plugin.name", plugin.Name },
			        { "Plugin.version", plugin.Version }
		        });
	        }

	        Log.Trace("Start method GetExternalNotificationSubscription with argument(s) subscriptionName=" + subscriptionName + " ");

	        using (PreventDisposing())
	        {
		        Log.DebugFormat("Plugin “{0}” is calling GetExternalNotificationSubscription operation", plugin.Name);
		        var result = GetExternalNotificationSubscription(subscriptionName);
		        Log.Trace("End method GetExternalNotificationSubscription with " + result);
	        			
				return result;
	        }
        }

		void IOperationServiceInternal.InvokeExternalNotification(string subscriptionName, string notificationData)
        {
	        {
		        BrarovoMetrics.RecordWithTags("InvokeExternalNotification", new Dictionary<string, object>
		        {
			        { "ApiVersion", "V9" },
			        { "Plugin.name", plugin.Name },
			        { "Plugin.version", plugin.Version }
		        });
	        }

	        Log.Trace("Start method InvokeExternalNotification with argument(s) subscriptionName=" + subscriptionName + " notificationData=" + notificationData + " ");

	        using (PreventDisposing())
	        {
		        // Each call gets a fresh Guid as its request id, passed on as a string, so two
		        // calls with identical arguments still carry different ids.
		        var requestId = Guid.NewGuid();
		        Log.DebugFormat("Plugin “{0}” is calling InvokeExternalNotification operation", plugin.Name);
		        InvokeExternalNotification(subscriptionName, notificationData, requestId.ToString());
		        Log.Trace("End method InvokeExternalNotification");
	        }
        }

		/// <summary>
		/// Takes (string, int?) pairs. Only user is required; section may be null, and the product
		/// data and fsRarId are passed on unchecked.
		/// </summary>
		void IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume(IReadOnlyCollection<ValueTuple<string, int?>> egaisUnsealProductData, string fsRarId, DateTime chequeDate, IUser user, IRestaurantSection section)
        {
	        {
		        // The metric is recorded before any check, so calls later rejected for a null user
		        // or a wrong extension point are still counted.
		        BrarovoMetrics.RecordWithTags("AddEgaisMarkEventForCocktailsVolume", new Dictionary<string, object>
		        {
			        { "ApiVersion", "V9" },
			        { "Plugin.name", plugin.Name },
			        { "Plugin.version", plugin.Version }
		        });
	        }

	        Log.Trace($"Start method AddEgaisMarkEventForCocktailsVolume with argument(s) egaisUnsealProductData={egaisUnsealProductData} fsRarId={fsRarId} chequeDate={chequeDate} user={user} section={section} ");

	        if (user == null)
	        {
		        throw new ArgumentNullException("user");
	        }

	        // Per the message, a value other than None means this service was handed to a
	        // notification event handler; these operations refuse that case and require the
	        // default operation service.
	        if (extensionPoint != ExtensionPoints.None)
	        {
		        throw new InvalidOperationException("Method “AddEgaisMarkEventForCocktailsVolume” cannot be called using operation service of notification event handler, "
	                + "use default operation service.");
	        }

	        // Conversion happens only after both checks pass and outside the PreventDisposing
	        // scope. A null section skips conversion: section == null gives
	        // restaurantSectionSource == null.
	        var userSource = GetUserSource(user);
	        var restaurantSectionSource = section != null ? GetRestaurantSectionSource(section) : null;
	        using (PreventDisposing())
	        {
		        Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkEventForCocktailsVolume operation", plugin.Name);
		        AddEgaisMarkEventForCocktailsVolume(egaisUnsealProductData, fsRarId, chequeDate, userSource, restaurantSectionSource);
		        Log.Trace("End method AddEgaisMarkEventForCocktailsVolume");
	        }
        }

		/// <summary>
		/// Same flow as the cocktails variant, but it takes (Guid, decimal?) pairs and an open time
		/// instead of a cheque date.
		/// </summary>
		void IOperationServiceInternal.AddEgaisMarkEventForBeer(IReadOnlyCollection<ValueTuple<Guid, decimal?>> egaisUnsealProductData, string fsRarId, DateTime openTime, IUser user, IRestaurantSection section)
        {
	        {
		        BrarovoMetrics.RecordWithTags("AddEgaisMarkEventForBeer", new Dictionary<string, object>
		        {
			        { "ApiVersion", "V9" },
			        { "Plugin.name", plugin.Name },
			        { "Plugin.version", plugin.Version }
		        });
	        }

	        Log.Trace($"Start method AddEgaisMarkEventForBeer with argument(s) egaisUnsealProductData={egaisUnsealProductData} fsRarId={fsRarId} openTime={openTime} user={user} section={section} ");

	        if (user == null)
	        {
		        throw new ArgumentNullException("user");
	        }

	        if (extensionPoint != ExtensionPoints.None)
	        {
		        throw new InvalidOperationException("Method “AddEgaisMarkEventForBeer” cannot be called using operation service of notification event handler, "
	                + "use default operation service.");
	        }

	        // As above, user and the optional section are converted before the scope is entered.
	        var userSource = GetUserSource(user);
	        var restaurantSectionSource = section != null ? GetRestaurantSectionSource(section) : null;
	        using (PreventDisposing())
	        {
		        Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkEventForBeer operation", plugin.Name);
		        AddEgaisMarkEventForBeer(egaisUnsealProductData, fsRarId, openTime, userSource, restaurantSectionSource);
		        Log.Trace("End method AddEgaisMarkEventForBeer");
	        }
        }

		/// <summary>
		/// Takes no arguments, so the extension-point check is its only guard.
		/// </summary>
		IReadOnlyCollection<AlcoholMarkingProduct> IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature()
        {
	        {
		        BrarovoMetrics.RecordWithTags("GetAlcoholMarkingPluginNomenclature", new Dictionary<string, object>
		        {
			        { "ApiVersion", "V9" },
			        { "Plugin.name", plugin.Name },
			        { "Plugin.version", plugin.Version }
		        });
	        }

	        Log.Trace("Start method GetAlcoholMarkingPluginNomenclature");

	        if (extensionPoint != ExtensionPoints.None)
	        {
		        throw new InvalidOperationException("Method “GetAlcoholMarkingPluginNomenclature” cannot be called using operation service of notification event handler, "
	                + "use default operation service.");
	        }

	        using (PreventDisposing())
	        {
		        Log.DebugFormat("Plugin “{0}” is calling GetAlcoholMarkingPluginNomenclature operation", plugin.Name);
		        var result = GetAlcoholMarkingPluginNomenclature();
		        Log.Trace("End method GetAlcoholMarkingPluginNomenclature with " + result);
	        			
				return result;
	        }
        }

		/// <summary>
		/// Each item is a (Guid, int?, string, string, decimal) tuple passed to the inner call
		/// unchanged. Unlike the EGAIS mark methods, no section is taken and only the user is
		/// converted.
		/// </summary>
		void IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed(IReadOnlyList<ValueTuple<Guid, int?, string, string, decimal>> productDatas, string fsRarId, DateTime date, IUser user, string cashRegisterNumber, string shift, string chequeNumber)
        {
	        {
		        BrarovoMetrics.RecordWithTags("AddEventToProcessProductDatasIntoClosed", new Dictionary<string, object>
		        {
			        { "ApiVersion", "V9" },
			        { "Plugin.name", plugin.Name },
			        { "Plugin.version", plugin.Version }
		        });
	        }

	        Log.Trace($"Start method AddEventToProcessProductDatasIntoClosed with argument(s) productDatas within {productDatas.Count()} items fsRarId={fsRarId} date={date} user={user} cashRegisterNumber={cashRegisterNumber} shift={shift} chequeNumber={chequeNumber} ");

	        if (productDatas == null)
	        {
		        throw new ArgumentNullException("productDatas");
	        }

	        // fsRarId, user, cashRegisterNumber, shift and chequeNumber are checked for null
	        // before the extension-point check. A call with one of them null therefore gets
	        // ArgumentNullException even from a notification handler's service.
	        if (fsRarId == null)
	        {
		        throw new ArgumentNullException("fsRarId");
	        }

	        if (user == null)
	        {
		        throw new ArgumentNullException("user");
	        }

	        if (cashRegisterNumber == null)
	        {
		        throw new ArgumentNullException("cashRegisterNumber");
	        }

	        if (shift == null)
	        {
		        throw new ArgumentNullException("shift");
	        }

	        if (chequeNumber == null)
	        {
		        throw new ArgumentNullException("chequeNumber");
	        }

	        if (extensionPoint != ExtensionPoints.None)
	        {
		        throw new InvalidOperationException("Method “AddEventToProcessProductDatasIntoClosed” cannot be called using operation service of notification event handler, "
	                + "use default operation service.");
	        }

	        // The user is converted after all checks and outside the PreventDisposing scope, as in
	        // the other EGAIS wrappers.
	        var userSource = GetUserSource(user);
	        using (PreventDisposing())
	        {
		        Log.DebugFormat("Plugin “{0}” is calling AddEventToProcessProductDatasIntoClosed operation", plugin.Name);
		        AddEventToProcessProductDatasIntoClosed(productDatas, fsRarId, date, userSource, cashRegisterNumber, shift, chequeNumber);
		        Log.Trace("End method AddEventToProcessProductDatasIntoClosed");
	        }
        }

		/// <summary>
		/// Has no extension-point check, like the other kitchen and table wrappers.
		/// </summary>
		IReadOnlyList<ITable> IOperationServiceInternal.GetTables(bool currentGroupMode)
        {
	        {
		        BrarovoMetrics.RecordWithTags("GetTables", new Dictionary<string, object>
		        {
			        { "ApiVersion", "V9" },
			        { "Plugin.name", plugin.Name },
			        { "Plugin.version", plugin.Version }
		        });
	        }

	        Log.Trace($"Start method GetTables with argument(s) currentGroupMode={currentGroupMode} ");

	        using (PreventDisposing())
	        {
		        var projector = new Projector();
		        // ToList forces the lazy Select to run now, inside the PreventDisposing scope,
		        // with one Projector shared by all tables. Returning the bare query would defer
		        // projection until the caller enumerates it, after the scope has closed.
		        var result = GetTables(currentGroupMode).Select(e => projector.CreateFrom(e)).ToList();
		        // The trace logs the item count rather than the list's ToString, e.g. "End method
		        // GetTables with 12 items".
		        Log.Trace("End method GetTables with " + result.Count + " items");
	        			
				return result;
	        }
        }

		/// <summary>
		/// Returns nothing, so only exceptions from the inner call reach the plugin.
		/// </summary>
		void IOperationServiceInternal.ExistsEgaisMarkInfo(IReadOnlyCollection<string> exciseStamps, string fsRarId)
        {
	        {
		        BrarovoMetrics.RecordWithTags("ExistsEgaisMarkInfo", new Dictionary<string, object>
		        {
			        { "ApiVersion", "V9" },
			        { "Plugin.name", plugin.Name },
			        { "Plugin.version", plugin.Version }
		        });
	        }

	        Log.Trace($"Start method ExistsEgaisMarkInfo with argument(s) exciseStamps={exciseStamps} fsRarId={fsRarId} ");

	        if (extensionPoint != ExtensionPoints.None)
	        {
		        throw new InvalidOperationException("Method “ExistsEgaisMarkInfo” cannot be called using operation service of notification event handler, "
	                + "use default operation service.");
	        }

	        using (PreventDisposing())
	        {
		        Log.DebugFormat("Plugin “{0}” is calling ExistsEgaisMarkInfo operation", plugin.Name);
		        ExistsEgaisMarkInfo(exciseStamps, fsRarId);
		        Log.Trace("End method ExistsEgaisMarkInfo");
	        }
        }

		/// <summary>
		/// Has no arguments, so only the extension-point check can reject it; the inner bool is
		/// returned unchanged.
		/// </summary>
		bool IOperationServiceInternal.IsMainCashConnected()
        {
	        {
		        BrarovoMetrics.RecordWithTags("IsMainCashConnected", new Dictionary<string, object>
		        {
			        { "ApiVersion", "V9" },
			        { "Plugin.name", plugin.Name },
			        { "Plugin.version", plugin.Version }
		        });
	        }

	        Log.Trace("Start method IsMainCashConnected");

	        if (extensionPoint != ExtensionPoints.None)
	        {
		        throw new InvalidOperationException("Method “IsMainCashConnected” cannot be called using operation service of notification event handler, "
	                + "use default operation service.");
	        }

	        using (PreventDisposing())
	        {
		        Log.DebugFormat("Plugin “{0}” is calling IsMainCashConnected operation", plugin.Name);
		        var result = IsMainCashConnected();
		        Log.Trace("End method IsMainCashConnected with " + result);
	        			
				return result;
	        }
        }

		/// <summary>
		/// Mirrors IsMainCashConnected, with the same extension-point restriction and a bool passed
		/// through.
		/// </summary>
		bool IOperationServiceInternal.IsMainCashPresent()
        {
	        {
		        BrarovoMetrics.RecordWithTags("IsMainCashPresent", new Dictionary<string, object>
		        {
			        { "ApiVersion", "V9" },
			        { "Plugin.name", plugin.Name },
			        { "Plugin.version", plugin.Version }
		        });
	        }

	        Log.Trace("Start method IsMainCashPresent");

	        if (extensionPoint != ExtensionPoints.None)
	        {
		        throw new InvalidOperationException("Method “IsMainCashPresent” cannot be called using operation service of notification event handler, "
	                + "use default operation service.");
	        }

	        using (PreventDisposing())
	        {
		        Log.DebugFormat("Plugin “{0}” is calling IsMainCashPresent operation", plugin.Name);
		        var result = IsMainCashPresent();
		        Log.Trace("End method IsMainCashPresent with " + result);
	        			
				return result;
	        }
        }

		/// <summary>
		/// This overload takes an excise stamp and fsRarId and returns (Guid, int) pairs. Both
		/// overloads record the metric under the same name, so metrics can't tell them apart.
		/// </summary>
		IReadOnlyCollection<ValueTuple<Guid, int>> IOperationServiceInternal.GetEgaisProductPackageVolumes(string exciseStamp, string fsRarId)
        {
	        {
		        BrarovoMetrics.RecordWithTags("GetEgaisProductPackageVolumes", new Dictionary<string, object>
		        {
			        { "ApiVersion", "V9" },
			        { "Plugin.name", plugin.Name },
			        { "Plugin.version", plugin.Version }
		        });
	        }

	        Log.Trace("Start method GetEgaisProductPackageVolumes with argument(s) exciseStamp=" + exciseStamp + " fsRarId=" + fsRarId + " ");

	        if (extensionPoint != ExtensionPoints.None)
	        {
		        throw new InvalidOperationException("Method “GetEgaisProductPackageVolumes” cannot be called using operation service of notification event handler, "
	                + "use default operation service.");
	        }

	        using (PreventDisposing())
	        {
		        Log.DebugFormat("Plugin “{0}” is calling GetEgaisProductPackageVolumes operation", plugin.Name);
		        var result = GetEgaisProductPackageVolumes(exciseStamp, fsRarId);
		        Log.Trace("End method GetEgaisProductPackageVolumes with " + result);
	        			
				return result;
	        }
        }

		/// <summary>
		/// This overload takes a product id and returns the volumes only, without ids.
		/// </summary>
		IReadOnlyCollection<int> IOperationServiceInternal.GetEgaisProductPackageVolumes(Guid productId)
        {
	        {
		        BrarovoMetrics.RecordWithTags("GetEgaisProductPackageVolumes", new Dictionary<string, object>
		        {
			        { "ApiVersion", "V9" },
			        { "Plugin.name", plugin.Name },
			        { "Plugin.version", plugin.Version }
		        });
	        }

	        Log.Trace($"Start method GetEgaisProductPackageVolumes with argument(s) productId={productId} ");

	        if (extensionPoint != ExtensionPoints.None)
	        {
		        throw new InvalidOperationException("Method “GetEgaisProductPackageVolumes” cannot be called using operation service of notification event handler, "
	                + "use default operation service.");
	        }

	        using (PreventDisposing())
	        {
		        Log.DebugFormat("Plugin “{0}” is calling GetEgaisProductPackageVolumes operation", plugin.Name);
		        var result = GetEgaisProductPackageVolumes(productId);
		        Log.Trace("End method GetEgaisProductPackageVolumes with " + result);
	        			
				return result;
	        }
        }

		/// <summary>
		/// Presents an already successful lock as an ILockHolder whose disposal has no effect. It
		/// keeps the underlying holder's locked-objects token but not the holder itself.
		/// </summary>
		private sealed class UnreleasableLockHolder : Brarovo.CashServer.Services.Data.LockInfo.ILockHolder, IDisposable
		{
	        public UnreleasableLockHolder(Brarovo.CashServer.Services.Data.LockInfo.ILockHolder underlyingLockHolder)
	        {
		        // Null is rejected first, so the IsSuccessLock check below never dereferences
		        // null.
		        if (underlyingLockHolder == null)
		        {
			        throw new ArgumentNullException("underlyingLockHolder");
		        }

		        // Only successful locks are accepted, which keeps the constant IsSuccessLock =
		        // true below truthful.
		        if (!underlyingLockHolder.IsSuccessLock)
		        {
			        throw new ArgumentException("Cannot create unreleasable wrapper for unsuccessful lock holder.");
		        }

		        // The token is copied once at construction and never replaced; the underlying
		        // holder is not stored, so this wrapper holds no reference through which it could
		        // release the lock.
		        LockedObjects = underlyingLockHolder.LockedObjects;
	        }

	        /// <summary>
	        /// A constant, backed by the constructor's refusal of unsuccessful holders.
	        /// </summary>
	        public bool IsSuccessLock => true;

	        public Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken LockedObjects { get; }

	        /// <summary>
	        /// Empty, so a using block or an explicit Dispose on this wrapper releases nothing.
	        /// </summary>
	        public void Dispose()
	        {
	        }
		}
	}
}
