/*
 * Explicit implementations of IOperationServiceInternal that check arguments and then delegate
 * each call to the same-named overload of this class. Most methods first reject calls made through
 * an operation service whose extensionPoint is not None, that is, one handed to a notification
 * event handler. Then they convert API-facing objects into internal sources with the Get…Source
 * helpers and open a PreventDisposing scope. Inside it they log the calling plugin's name and run
 * the operation. The kitchen order external data, cash memo markup, loyalty, kitchen order,
 * external notification and table methods skip the extensionPoint check, so handlers can call them
 * too. A nested lock holder wraps an already successful lock and makes its Dispose a no-op.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.Framework.Common;
using IxteMex.Api.Extensions;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IPointOfSale = IxteMex.Api.Data.Organization.IPointOfSale;
using ITable = IxteMex.Api.Data.Organization.Sections.ITable;
using IxteMex.Api.Data.DataTransferObjects;
using IUser = IxteMex.Api.Data.Security.IUser;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Print;
using Brarovo.CashServer.Services.Data.LockInfo;
using IxteMex.Api.Data.Device;
using IxteMex.Api.V9Preview3.Data;

namespace IxteMex.Api.V9Preview3
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// One static logger is shared by every instance; the debug lines below name the calling
		/// plugin so a trace shows which plugin triggered each operation.
		/// </summary>
		private readonly static ILog Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();

		/// <inheritdoc />
		void IOperationServiceInternal.CashRegisterStart(Api.Data.Device.ICashRegisterInfo cashRegister, Api.Data.Security.ICredentials credentials)
		{
			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (credentials == null) throw new ArgumentNullException(nameof(credentials));

			// Runs after the credentials null check but before any conversion, so a handler's
			// service fails with InvalidOperationException even for a valid cash register.
			if (extensionPoint != ApiExtensionPoint.None) throw new InvalidOperationException($"Method “{nameof(IOperationService.CashRegisterStart)}” cannot be called using operation service of notification event handler, use default operation service.");
			// The cash register is converted outside the scope; if conversion throws,
			// PreventDisposing is never entered.
			var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
			// The using block spans both user resolution and the operation itself, and the
			// returned token is disposed on every exit path, exceptions included.
			using (PreventDisposing())
			{
				// Credentials are resolved to a user with GetUser inside the scope, unlike the
				// IUser-based methods further down, which use GetUserSource before entering it.
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CashRegisterStart operation", plugin.Name);
				CashRegisterStart(userSource, cashRegisterInfoSource);
			}
		}

		/// <inheritdoc />
		void IOperationServiceInternal.CashRegisterStop(Api.Data.Device.ICashRegisterInfo cashRegister, Api.Data.Security.ICredentials credentials)
		{
			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (credentials == null) throw new ArgumentNullException(nameof(credentials));

			// Same guard, conversion and scope order as CashRegisterStart; only the delegated
			// operation differs.
			if (extensionPoint != ApiExtensionPoint.None) throw new InvalidOperationException($"Method “{nameof(IOperationService.CashRegisterStop)}” cannot be called using operation service of notification event handler, use default operation service.");
			var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				// As in CashRegisterStart, the user is resolved only once the scope is open.
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CashRegisterStop operation", plugin.Name);
				CashRegisterStop(userSource, cashRegisterInfoSource);
			}
		}

		/// <inheritdoc />
		CheckFfd12MarkingResult IOperationServiceInternal.CheckFfd12Marking(Api.Data.Device.ICashRegisterInfo cashRegister, Api.Data.Device.Tasks.ChequeSale chequeSale, Api.Data.Security.ICredentials credentials)
		{
			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (credentials == null) throw new ArgumentNullException(nameof(credentials));

			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (chequeSale == null) throw new ArgumentNullException(nameof(chequeSale));

			// Both null checks run before this guard, so a handler passing a null chequeSale gets
			// ArgumentNullException rather than InvalidOperationException.
			if (extensionPoint != ApiExtensionPoint.None) throw new InvalidOperationException($"Method “{nameof(IOperationService.CheckFfd12Marking)}” cannot be called using operation service of notification event handler, use default operation service.");
			// chequeSale is passed on as given; only the cash register is converted to a source.
			var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CheckFfd12Marking operation", plugin.Name);
				// The result is computed inside the using block and the scope is disposed after
				// the return value is taken.
				return CheckFfd12Marking(userSource, cashRegisterInfoSource, chequeSale);
			}
		}

		/// <inheritdoc />
		IPointOfSale IOperationServiceInternal.TryGetPointOfSaleByCookingPlaceType(Api.Data.Orders.ICookingPlaceType cookingPlaceType)
		{
			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (cookingPlaceType == null) throw new ArgumentNullException(nameof(cookingPlaceType));

			// The cooking place type null check runs before this guard.
			if (extensionPoint != ApiExtensionPoint.None) throw new InvalidOperationException($"Method “{nameof(IOperationService.TryGetPointOfSaleByCookingPlaceType)}” cannot be called using operation service of notification event handler, use default operation service.");
			// Unlike its neighbours, this method writes no debug log line for the call.
			var cookingPlaceTypeSource = GetCookingPlaceTypeSource(cookingPlaceType);
			using (PreventDisposing())
			{
				return TryGetPointOfSaleByCookingPlaceType(cookingPlaceTypeSource);
			}
		}

		/// <inheritdoc />
		PrinterDriverParameters IOperationServiceInternal.GetPrinterDriverParameters(Api.Data.Device.IPrintingDeviceInfo printer)
		{
			if (extensionPoint != ApiExtensionPoint.None) throw new InvalidOperationException($"Method “{nameof(IOperationService.GetPrinterDriverParameters)}” cannot be called using operation service of notification event handler, use default operation service.");
			// printer is optional: a null printer skips conversion and reaches
			// GetPrinterDriverParameters as a null source.
			var printingDeviceSource = printer != null ? GetPrintingDeviceInfoSource(printer) : null;
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetPrinterDriverParameters operation", plugin.Name);
				return GetPrinterDriverParameters(printingDeviceSource);
			}
		}

		/// <inheritdoc />
		bool IOperationServiceInternal.IsConnectedToMainTerminal()
		{
			// There are no arguments to validate, so this guard is the only precondition.
			if (extensionPoint != ApiExtensionPoint.None) throw new InvalidOperationException($"Method “{nameof(IOperationService.IsConnectedToMainTerminal)}” cannot be called using operation service of notification event handler, use default operation service.");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsConnectedToMainTerminal operation", plugin.Name);
				return IsConnectedToMainTerminal();
			}
		}

		/// <inheritdoc />
		void IOperationServiceInternal.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(IKitchenOrder order,
			IDictionary<string, Api.Data.Common.ExternalDataItem> orderExternalData,
			IDictionary<IKitchenOrderCookingItem, IDictionary<string, Api.Data.Common.ExternalDataItem>> itemsExternalData)
		{
			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (order == null) throw new ArgumentNullException(nameof(order));

			// No extensionPoint check here, so notification handlers may call this method. Only
			// the order is null-checked; both dictionaries are passed through unchecked, null
			// included.
			var orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ComplexAddOrUpdateKitchenOrderAndItemsExternalData operation", plugin.Name);
				// The item dictionaries keep their API-side IKitchenOrderCookingItem keys; only
				// the order itself is converted.
				ComplexAddOrUpdateKitchenOrderAndItemsExternalData(orderSource, orderExternalData, itemsExternalData);
			}
		}

		/// <inheritdoc />
		void IOperationServiceInternal.ComplexDeleteKitchenOrderAndItemsExternalData(IKitchenOrder order,
			HashSet<string> orderExternalDataKeys,
			IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys)
		{
			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (order == null) throw new ArgumentNullException(nameof(order));

			// Mirrors the add/update method: no handler restriction, and the key sets are not
			// null-checked.
			var orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ComplexDeleteKitchenOrderAndItemsExternalData operation", plugin.Name);
				ComplexDeleteKitchenOrderAndItemsExternalData(orderSource, orderExternalDataKeys, itemsExternalDataKeys);
			}
		}

		/// <inheritdoc />
		void IOperationServiceInternal.PrintCashMemoCheque(PastOrder pastOrder, Api.Data.Device.IPrintingDeviceInfo printer, Api.Data.Security.ICredentials credentials)
		{
			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (credentials == null) throw new ArgumentNullException(nameof(credentials));

			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (pastOrder == null) throw new ArgumentNullException(nameof(pastOrder));

			// credentials and pastOrder are mandatory (both checked above), while printer may be
			// null.
			if (extensionPoint != ApiExtensionPoint.None) throw new InvalidOperationException($"Method “{nameof(IOperationService.PrintCashMemoCheque)}” cannot be called using operation service of notification event handler, use default operation service.");
			// pastOrder needs no conversion and is passed as is; only the printer becomes a
			// source, or null.
			var printingDeviceSource = printer != null ? GetPrintingDeviceInfoSource(printer) : null;
			using (PreventDisposing())
			{
				// The user is resolved from credentials inside the scope, right before the print
				// call.
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintCashMemoCheque operation", plugin.Name);
				PrintCashMemoCheque(userSource, pastOrder, printingDeviceSource);
			}
		}

		/// <summary>
		/// Unlike PrintCashMemoCheque, this method has no extensionPoint guard and no credentials.
		/// It only builds the markup Document for pastOrder and prints nothing here.
		/// </summary>
		Document IOperationServiceInternal.GetCashMemoMarkup(PastOrder pastOrder, IPrintingDeviceInfo printingDeviceInfo)
		{
			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (pastOrder == null) throw new ArgumentNullException(nameof(pastOrder));

			// printingDeviceInfo is optional; a null value reaches GetCashMemoMarkup as a null
			// source.
			var printingDeviceSource = printingDeviceInfo != null ? GetPrintingDeviceInfoSource(printingDeviceInfo) : null;
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetCashMemoMarkup operation", plugin.Name);
				return GetCashMemoMarkup(pastOrder, printingDeviceSource);
			}
		}

		/// <inheritdoc />
		void IOperationServiceInternal.ResetOrderCounter()
		{
			// Guarded like the other state-changing operations, so handlers cannot reset the order
			// counter.
			if (extensionPoint != ApiExtensionPoint.None) throw new InvalidOperationException($"Method “{nameof(IOperationService.ResetOrderCounter)}” cannot be called using operation service of notification event handler, use default operation service.");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ResetOrderCounter operation", plugin.Name);
				ResetOrderCounter();
			}
		}

		/// <inheritdoc />
		IReadOnlyList<CardLoyaltyDiscount> IOperationServiceInternal.GetCardLoyaltyDiscounts(Guid orderId)
		{
			// No guard and no logging; orderId is a value type, so there is nothing to null-check.
			using (PreventDisposing())
			{
				return GetCardLoyaltyDiscounts(orderId);
			}
		}

		/// <inheritdoc />
		IReadOnlyCollection<IKitchenOrder> IOperationServiceInternal.GetKitchenOrders(bool includeExternalData)
		{
			// includeExternalData is forwarded unchanged; the collection is returned from within
			// the scope.
			using (PreventDisposing())
			{
				return GetKitchenOrders(includeExternalData);
			}
		}

		/// <inheritdoc />
		IKitchenOrder IOperationServiceInternal.TryGetKitchenOrderByOrder(IOrder baseOrder)
		{
			// baseOrder is neither null-checked nor converted before the lookup.
			using (PreventDisposing())
			{
				// The Projector turns the internal kitchen order found for baseOrder into the API
				// IKitchenOrder returned to the plugin.
				var projector = new Projector();
				return projector.CreateFrom(TryGetKitchenOrderByOrder(baseOrder));
			}
		}

		/// <summary>
		/// The external notification methods have no handler guard and do not validate their string
		/// arguments.
		/// </summary>
		IObservable<string> IOperationServiceInternal.GetExternalNotificationSubscription(string subscriptionName)
		{
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetExternalNotificationSubscription operation", plugin.Name);
				// The observable is created inside the scope, but values arrive later, after the
				// scope has been disposed.
				return GetExternalNotificationSubscription(subscriptionName);
			}
		}

		/// <summary>
		/// subscriptionName and notificationData are forwarded unchecked.
		/// </summary>
		void IOperationServiceInternal.InvokeExternalNotification(string subscriptionName, string notificationData)
		{
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling InvokeExternalNotification operation", plugin.Name);
				InvokeExternalNotification(subscriptionName, notificationData);
			}
		}

		/// <summary>
		/// Only logs and delegates; no arguments and no guard.
		/// </summary>
		IReadOnlyList<string> IOperationServiceInternal.GetAllExternalNotificationsNames()
		{
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetAllExternalNotificationsNames operation", plugin.Name);
				return GetAllExternalNotificationsNames();
			}
		}

		/// <inheritdoc />
		void IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume(
			(string egaisShortCode, string fsRarId, DateTime informA2Date) egaisUnsealProductData,
			int? volume,
			IUser user,
			IRestaurantSection section)
		{
			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (user == null) throw new ArgumentNullException(nameof(user));

			// Only user is mandatory; volume may be null and section is optional.
			if (extensionPoint != ApiExtensionPoint.None) throw new InvalidOperationException($"Method “{nameof(IOperationService.AddEgaisMarkEventForCocktailsVolume)}” cannot be called using operation service of notification event handler, use default operation service.");
			// This method takes an IUser rather than credentials, so it converts with
			// GetUserSource, outside the scope.
			var userSource = GetUserSource(user);
			// A null section stays null instead of being converted.
			var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkEventForCocktailsVolume operation", plugin.Name);
				// The tuple of short code, identifier and date is passed through as a value.
				AddEgaisMarkEventForCocktailsVolume(egaisUnsealProductData, volume, userSource, sectionSource);
			}
		}

		/// <inheritdoc />
		IReadOnlyCollection<AlcoholMarkingProduct> IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature()
		{
			if (extensionPoint != ApiExtensionPoint.None) throw new InvalidOperationException($"Method “{nameof(IOperationService.GetAlcoholMarkingPluginNomenclature)}” cannot be called using operation service of notification event handler, use default operation service.");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetAlcoholMarkingPluginNomenclature operation", plugin.Name);
				return GetAlcoholMarkingPluginNomenclature();
			}
		}

		/// <inheritdoc />
		void IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed(
			IReadOnlyList<(Guid DishId, int? DishAmountInt, string DishDimensionalUnit, string FsRarId, decimal Weight)> productDatas,
			string fsRarId,
			DateTime date,
			IUser user,
			string cashRegisterNumber,
			string shift,
			string chequeNumber)
		{
			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (productDatas == null) throw new ArgumentNullException(nameof(productDatas));

			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (fsRarId == null) throw new ArgumentNullException(nameof(fsRarId));

			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (user == null) throw new ArgumentNullException(nameof(user));

			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (cashRegisterNumber == null) throw new ArgumentNullException(nameof(cashRegisterNumber));

			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (shift == null) throw new ArgumentNullException(nameof(shift));

			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (chequeNumber == null) throw new ArgumentNullException(nameof(chequeNumber));

			// All six null checks run before this guard. The list's elements, including their own
			// FsRarId strings, are not checked, and an empty list passes.
			if (extensionPoint != ApiExtensionPoint.None) throw new InvalidOperationException($"Method “{nameof(IOperationService.AddEventToProcessProductDatasIntoClosed)}” cannot be called using operation service of notification event handler, use default operation service.");
			// As in the method above, user is converted before the scope opens; the string
			// arguments need no conversion.
			var userSource = GetUserSource(user);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddEventToProcessProductDatasIntoClosed operation", plugin.Name);
				// Arguments are forwarded in the same order they were declared; only user is
				// swapped for its source.
				AddEventToProcessProductDatasIntoClosed(
					productDatas,
					fsRarId,
					date,
					userSource,
					cashRegisterNumber,
					shift,
					chequeNumber);
			}
		}

		/// <inheritdoc />
		IReadOnlyList<ITable> IOperationServiceInternal.GetTables(bool currentGroupMode)
		{
			// No guard, so notification handlers may read tables.
			using (PreventDisposing())
			{
				var projector = new Projector();
				// ToList runs the projection inside the using block. A bare Select would be
				// enumerated by the caller only after the scope had been disposed.
				return GetTables(currentGroupMode).Select(e => projector.CreateFrom(e)).ToList();
			}
		}

		/// <summary>
		/// Lock holder that wraps a successful lock and never releases it.
		/// </summary>
		private sealed class UnreleasableLockHolder : ILockHolder
		{
			/// <summary>
			/// The underlying holder is not kept. Only its LockedObjects token is captured, so
			/// nothing here can ever release the lock.
			/// </summary>
			public UnreleasableLockHolder(ILockHolder underlyingLockHolder)
			{
				// ReSharper disable once ConditionIsAlwaysTrueOrFalse
				if (underlyingLockHolder == null) throw new ArgumentNullException(nameof(underlyingLockHolder));

				// Only successful locks are accepted, which is why IsSuccessLock can always return
				// true.
				if (!underlyingLockHolder.IsSuccessLock) throw new ArgumentException("Cannot create unreleasable wrapper for unsuccessful lock holder.");

				// The same token reference is exposed. Because Dispose is empty, disposing this
				// wrapper leaves the objects locked.
				LockedObjects = underlyingLockHolder.LockedObjects;
			}

			/// <inheritdoc />
			public bool IsSuccessLock => true;

			/// <inheritdoc />
			public ILockedObjectsToken LockedObjects { get; }

			/// <inheritdoc />
			public void Dispose()
			{
			}
		}
	}
}
