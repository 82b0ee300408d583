/*
 * Exposes explicit IOperationServiceInternal members to plugins, and most of them wrap a
 * same-named overload of this partial class in one pattern. A call checks whether trace logging is
 * on, records a metric tagged with the API version and the plugin's name and version, and traces
 * its arguments. It then validates them, refuses calls from a notification-handler instance
 * (extensionPoint not None), and runs the inner overload inside the PreventDisposing scope before
 * tracing the end. GetTables skips the extensionPoint check and instead projects its results. A
 * nested lock holder wrapper reports a successful lock but never releases it on Dispose.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net.Core;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Egais;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Shared by all instances and assigned once in the static constructor below, before any
		/// member of the class is first used.
		/// </summary>
		private static readonly log4net.ILog Log;

		static OperationServiceInternal()
		{
			Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
		}

		#region IOperationServiceInternal members

		/// <summary>
		/// Argument nulls are checked only after the metric and the start trace, so a rejected call
		/// is still counted and traced. Only the reference-type arguments are checked; date is a
		/// value type.
		/// </summary>
		void IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed(IReadOnlyList<(Guid dishId, int? dishSizeId, string dishBraratroCode, string productExciseStamp, decimal productAmount)> productDatas, string fsRarId, DateTime date, IUser user, string cashRegisterNumber, string shift, string chequeNumber)
		{
			// Reading the trace level once lets the GUID creation and both trace lines be skipped
			// when tracing is off.
			var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			// The GUID is the same in the start and end trace lines, which lets them be paired
			// when calls from several plugins interleave in the log.
			var loggingGuid = isLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.add_event_to_process_product_datas_into_closed", new Dictionary<string, object>
			{
				["brarovo.api_version"] = "V10Preview1",
				["brarovo.plugin.name"] = plugin.Name,
				["brarovo.plugin.version"] = plugin.Version
			});
			// The cast to object gives the int? count and the "null" text a common type, so the ??
			// compiles and the message prints "null" for a missing list.
			if (isLoggingEnabled) Log.Trace($"Start method AddEventToProcessProductDatasIntoClosed from plugin “{plugin.Name}” with argument(s) productDatas within {productDatas?.Count() ?? (object)"null"} items fsRarId=\"{fsRarId}\" date=\"{date}\" user=\"{user?.Id}\" cashRegisterNumber=\"{cashRegisterNumber}\" shift=\"{shift}\" chequeNumber=\"{chequeNumber}\" ({loggingGuid})");
			if (productDatas == null) throw new ArgumentNullException(nameof(productDatas));
			if (fsRarId == null) throw new ArgumentNullException(nameof(fsRarId));
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (cashRegisterNumber == null) throw new ArgumentNullException(nameof(cashRegisterNumber));
			if (shift == null) throw new ArgumentNullException(nameof(shift));
			if (chequeNumber == null) throw new ArgumentNullException(nameof(chequeNumber));
			// Instances created for a notification event handler carry a non-None extensionPoint,
			// and this operation is refused on them with InvalidOperationException.
			if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “AddEventToProcessProductDatasIntoClosed” cannot be called using operation service of notification event handler, use default operation service.");
			// The user is converted before entering the PreventDisposing scope, so a failure here
			// happens outside that scope.
			var userSource = GetUserSource(user);
			// The scope is held for the whole inner call and released by the using block even when
			// the call throws; the end trace is written only on success.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddEventToProcessProductDatasIntoClosed operation", plugin.Name);
				AddEventToProcessProductDatasIntoClosed(productDatas, fsRarId, date, userSource, cashRegisterNumber, shift, chequeNumber);
				if (isLoggingEnabled) Log.Trace($"End method AddEventToProcessProductDatasIntoClosed from plugin “{plugin.Name}” ({loggingGuid})");
			}
		}

		/// <summary>
		/// Unlike the other members, this one neither checks extensionPoint nor validates
		/// arguments, and it writes no debug line.
		/// </summary>
		IReadOnlyList<ITable> IOperationServiceInternal.GetTables(bool currentGroupMode)
		{
			var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var loggingGuid = isLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_tables", new Dictionary<string, object>
			{
				["brarovo.api_version"] = "V10Preview1",
				["brarovo.plugin.name"] = plugin.Name,
				["brarovo.plugin.version"] = plugin.Version
			});
			if (isLoggingEnabled) Log.Trace($"Start method GetTables from plugin “{plugin.Name}” with argument(s) currentGroupMode=\"{currentGroupMode}\" ({loggingGuid})");
			using (PreventDisposing())
			{
				// A new projector per call turns each inner table into the plugin-facing ITable.
				var projector = new Data.Projector();
				// ToList forces the projection to run now, inside the PreventDisposing scope; a
				// deferred Select would run only when the plugin enumerated it, after the scope
				// had closed.
				var result = GetTables(currentGroupMode).Select(e => projector.CreateFrom(e)).ToList();
				if (isLoggingEnabled) Log.Trace($"End method GetTables from plugin “{plugin.Name}” with {result.Count} items ({loggingGuid})");
				return result;
			}
		}

		/// <summary>
		/// Neither argument is null-checked here, so a null collection or fsRarId reaches the inner
		/// overload unchanged.
		/// </summary>
		void IOperationServiceInternal.ExistsEgaisMarkInfo(IReadOnlyCollection<string> exciseStamps, string fsRarId)
		{
			var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var loggingGuid = isLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.exists_egais_mark_info", new Dictionary<string, object>
			{
				["brarovo.api_version"] = "V10Preview1",
				["brarovo.plugin.name"] = plugin.Name,
				["brarovo.plugin.version"] = plugin.Version
			});
			if (isLoggingEnabled) Log.Trace($"Start method ExistsEgaisMarkInfo from plugin “{plugin.Name}” with argument(s) exciseStamps=\"{exciseStamps}\" fsRarId=\"{fsRarId}\" ({loggingGuid})");
			if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “ExistsEgaisMarkInfo” cannot be called using operation service of notification event handler, use default operation service.");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ExistsEgaisMarkInfo operation", plugin.Name);
				ExistsEgaisMarkInfo(exciseStamps, fsRarId);
				if (isLoggingEnabled) Log.Trace($"End method ExistsEgaisMarkInfo from plugin “{plugin.Name}” ({loggingGuid})");
			}
		}

		/// <summary>
		/// The inner call's bool result is returned unchanged and is also written into the end
		/// trace.
		/// </summary>
		bool IOperationServiceInternal.IsMainCashConnected()
		{
			var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var loggingGuid = isLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.is_main_cash_connected", new Dictionary<string, object>
			{
				["brarovo.api_version"] = "V10Preview1",
				["brarovo.plugin.name"] = plugin.Name,
				["brarovo.plugin.version"] = plugin.Version
			});
			if (isLoggingEnabled) Log.Trace($"Start method IsMainCashConnected from plugin “{plugin.Name}” ({loggingGuid})");
			if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “IsMainCashConnected” cannot be called using operation service of notification event handler, use default operation service.");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsMainCashConnected operation", plugin.Name);
				var result = IsMainCashConnected();
				if (isLoggingEnabled) Log.Trace($"End method IsMainCashConnected from plugin “{plugin.Name}” with {result} ({loggingGuid})");
				return result;
			}
		}

		/// <summary>
		/// Same wrapper shape as IsMainCashConnected, delegating to the inner IsMainCashPresent.
		/// </summary>
		bool IOperationServiceInternal.IsMainCashPresent()
		{
			var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var loggingGuid = isLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.is_main_cash_present", new Dictionary<string, object>
			{
				["brarovo.api_version"] = "V10Preview1",
				["brarovo.plugin.name"] = plugin.Name,
				["brarovo.plugin.version"] = plugin.Version
			});
			if (isLoggingEnabled) Log.Trace($"Start method IsMainCashPresent from plugin “{plugin.Name}” ({loggingGuid})");
			if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “IsMainCashPresent” cannot be called using operation service of notification event handler, use default operation service.");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsMainCashPresent operation", plugin.Name);
				var result = IsMainCashPresent();
				if (isLoggingEnabled) Log.Trace($"End method IsMainCashPresent from plugin “{plugin.Name}” with {result} ({loggingGuid})");
				return result;
			}
		}

		/// <summary>
		/// Looks up (productId, sizeId) pairs for an excise stamp within an fsRarId. Neither string
		/// is null-checked, so null values reach the inner call.
		/// </summary>
		IReadOnlyCollection<(Guid productId, int sizeId)> IOperationServiceInternal.GetEgaisProductPackageVolumes(string exciseStamp, string fsRarId)
		{
			var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var loggingGuid = isLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_egais_product_package_volumes", new Dictionary<string, object>
			{
				["brarovo.api_version"] = "V10Preview1",
				["brarovo.plugin.name"] = plugin.Name,
				["brarovo.plugin.version"] = plugin.Version
			});
			if (isLoggingEnabled) Log.Trace($"Start method GetEgaisProductPackageVolumes from plugin “{plugin.Name}” with argument(s) exciseStamp=\"{exciseStamp}\" fsRarId=\"{fsRarId}\" ({loggingGuid})");
			if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “GetEgaisProductPackageVolumes” cannot be called using operation service of notification event handler, use default operation service.");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetEgaisProductPackageVolumes operation", plugin.Name);
				var result = GetEgaisProductPackageVolumes(exciseStamp, fsRarId);
				if (isLoggingEnabled) Log.Trace($"End method GetEgaisProductPackageVolumes from plugin “{plugin.Name}” with {result} ({loggingGuid})");
				return result;
			}
		}

		/// <summary>
		/// This overload records the same metric name as the stamp-based overload, so the metric
		/// does not tell the two apart.
		/// </summary>
		IReadOnlyCollection<int> IOperationServiceInternal.GetEgaisProductPackageVolumes(Guid productId)
		{
			var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var loggingGuid = isLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_egais_product_package_volumes", new Dictionary<string, object>
			{
				["brarovo.api_version"] = "V10Preview1",
				["brarovo.plugin.name"] = plugin.Name,
				["brarovo.plugin.version"] = plugin.Version
			});
			if (isLoggingEnabled) Log.Trace($"Start method GetEgaisProductPackageVolumes from plugin “{plugin.Name}” with argument(s) productId=\"{productId}\" ({loggingGuid})");
			if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “GetEgaisProductPackageVolumes” cannot be called using operation service of notification event handler, use default operation service.");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetEgaisProductPackageVolumes operation", plugin.Name);
				// Overload resolution on the Guid argument selects the inner productId variant,
				// not this explicit interface member.
				var result = GetEgaisProductPackageVolumes(productId);
				if (isLoggingEnabled) Log.Trace($"End method GetEgaisProductPackageVolumes from plugin “{plugin.Name}” with {result} ({loggingGuid})");
				return result;
			}
		}

		/// <summary>
		/// Only the list itself is null-checked; tuples inside it, including ones with null
		/// identifier or fsRarId, pass to the inner call unchanged.
		/// </summary>
		void IOperationServiceInternal.AddEgaisMarkStatusIntoQueue(IReadOnlyList<(string identifier, string fsRarId, ExciseStatus status, DateTime lastSessionDate)> data)
		{
			var isLoggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var loggingGuid = isLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.add_egais_mark_status_into_queue", new Dictionary<string, object>
			{
				["brarovo.api_version"] = "V10Preview1",
				["brarovo.plugin.name"] = plugin.Name,
				["brarovo.plugin.version"] = plugin.Version
			});
			if (isLoggingEnabled) Log.Trace($"Start method AddEgaisMarkStatusIntoQueue from plugin “{plugin.Name}” with argument(s) data within {data?.Count() ?? (object)"null"} items ({loggingGuid})");
			if (data == null) throw new ArgumentNullException(nameof(data));
			if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “AddEgaisMarkStatusIntoQueue” cannot be called using operation service of notification event handler, use default operation service.");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkStatusIntoQueue operation", plugin.Name);
				AddEgaisMarkStatusIntoQueue(data);
				if (isLoggingEnabled) Log.Trace($"End method AddEgaisMarkStatusIntoQueue from plugin “{plugin.Name}” ({loggingGuid})");
			}
		}

		#endregion

		#region Nested type: UnreleasableLockHolder
		/// <summary>
		/// Wraps a lock holder that has already acquired its lock and always reports success.
		/// Disposing the wrapper does nothing, so the lock stays held until the underlying holder
		/// is disposed through its own reference.
		/// </summary>
		private sealed class UnreleasableLockHolder : Brarovo.CashServer.Services.Data.LockInfo.ILockHolder
		{
			public UnreleasableLockHolder(Brarovo.CashServer.Services.Data.LockInfo.ILockHolder underlyingLockHolder)
			{
				if (underlyingLockHolder == null)
				{
					throw new ArgumentNullException(nameof(underlyingLockHolder));
				}
				// An unsuccessful holder is rejected so that the constant true returned by
				// IsSuccessLock never misreports a failed lock.
				if (!underlyingLockHolder.IsSuccessLock)
				{
					throw new ArgumentException("Cannot create unreleasable wrapper for unsuccessful lock holder.");
				}
				// The token is read once at construction and stored in a get-only property, so the
				// wrapper keeps exposing that same token whatever the underlying holder does
				// later.
				LockedObjects = underlyingLockHolder.LockedObjects;
			}

			public bool IsSuccessLock => true;

			public Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken LockedObjects { get; }

			/// <summary>
			/// Lets the wrapper be passed to code that disposes its lock holder, such as a using
			/// block, without releasing the underlying lock.
			/// </summary>
			public void Dispose()
			{
				// do nothing
			}
		}
		#endregion
	}
}
