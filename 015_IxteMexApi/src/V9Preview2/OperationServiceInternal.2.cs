/*
 * Adapts API calls to cash server services for fiscal register tasks, device start and stop,
 * printer driver parameters and stop-list edits. The cash register methods check the
 * fiscal-commands permission, build a task converted to Brarovo types and call the service. They
 * return the result converted back to the API type only when it reports success and has the
 * expected type; otherwise they throw. The stop-list methods check the menu-edit permission and
 * validate amounts and product-size applicability before writing.
 * CheckStopListProductsSellingRestrictions compares ordered amounts with the remaining stop-list
 * amounts to find overdrafts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview2.Editors;
using IxteMex.Api.V9Preview2.Data;
using IxteMex.Api.V9Preview2.Extensions;
using Brarovo.Data;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductSize = Brarovo.CashServer.Services.Data.IProductSize;

namespace IxteMex.Api.V9Preview2
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region FiscalRegister service

		/// <summary>
		/// Holds a cafe session while the service is called. A null session means other cash
		/// operations are blocking the register, so no task is sent. A failed result, or a
		/// successful result of another type, is turned into an exception by
		/// GetExternalOperationFailedException.
		/// </summary>
		private static FiscalTagsResult GetDocumentFiscalTags(IUser user, ICashRegister cashRegister, GetFiscalTagsTask task)
		{
			CheckCashregisterOperationPermission(user);

			// The using block disposes the session when the call returns or throws, so the
			// register is released on every path.
			using (var cafeSession = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				if (cafeSession == null)
					throw new CafeSessionException("Cannot call CashRegisterGetDocumentFiscalTags because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

				var result = Services.CashRegister.GetDocumentFiscalTags(
					cashRegister, task.ConvertToBrarovo(cashRegister.Id, user), user);

				if (result.Success)
				{
					// The as cast yields null for a successful result of an unexpected type, which
					// falls through to the throw below.
					var fiscalTagsResult = result as Brarovo.CashServer.Services.Data.AgentTasks.FiscalTagsResult;
					if (fiscalTagsResult != null)
						return fiscalTagsResult.ConvertToApi();
				}

				throw GetExternalOperationFailedException(result, string.Format("Cannot get FiscalTagsResult for cash register with id {0}", cashRegister.Id));
			}
		}

		/// <summary>
		/// Runs without a cafe session. The failure message carries only the register id, not
		/// details taken from the result.
		/// </summary>
		private static AutosearchDeviceSettingsResult AutosearchSettings(IUser user, ICashRegister cashRegister)
		{
			CheckCashregisterOperationPermission(user);

			var task = new Brarovo.CashServer.Services.Data.AgentTasks.AutosearchDeviceSettingsTask(cashRegister.Id, user);

			var result = Services.CashRegister.AutosearchSettings(cashRegister, task, user);

			if (result.Success)
			{
				var autosearchDeviceSettingsResult = result as Brarovo.CashServer.Services.Data.AgentTasks.AutosearchDeviceSettingsResult;
				if (autosearchDeviceSettingsResult != null)
					return autosearchDeviceSettingsResult.ConvertToApi();
			}

			throw new ExternalOperationFailedException(string.Format("Couldnt get AutosearchDeviceSettingsResult for cash register with id {0}.", cashRegister.Id));
		}

		/// <summary>
		/// Each API setting is converted before the task is built. A null settings list makes the
		/// LINQ query throw ArgumentNullException.
		/// </summary>
		private static ConfigureDeviceSettingsResult ConfigureSettings(IUser user, ICashRegister cashRegister, List<DeviceSetting> settings)
		{
			CheckCashregisterOperationPermission(user);

			// ToList materialises the converted settings, so the task receives a concrete list
			// rather than a deferred query.
			var brarovoSettings = (from setting in settings select setting.ConvertToBrarovo()).ToList();

			var task = new Brarovo.CashServer.Services.Data.AgentTasks.ConfigureDeviceSettingsTask(cashRegister.Id, user, brarovoSettings);

			var result = Services.CashRegister.ConfigureSettings(cashRegister, task, user);

			if (result.Success)
			{
				var configureDeviceSettingsResult = result as Brarovo.CashServer.Services.Data.AgentTasks.ConfigureDeviceSettingsResult;
				if (configureDeviceSettingsResult != null)
					return configureDeviceSettingsResult.ConvertToApi();
			}

			throw new ExternalOperationFailedException(string.Format("Couldnt get ConfigureDeviceSettingsResult for cash register with id {0}.", cashRegister.Id));
		}

		/// <summary>
		/// Hardware.Start reports failure through its return value and fills error, which is copied
		/// into the exception message.
		/// </summary>
		private static void CashRegisterStart(IUser user, ICashRegister cashRegister)
		{
			CheckCashregisterOperationPermission(user);

			using (var cafeSession = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				if (cafeSession == null)
					throw new CafeSessionException("Cannot start because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

				string error;
				if (!Services.Hardware.Start(cashRegister.Id, out error, false))
					throw new ExternalOperationFailedException(string.Format("Cannot start cash register with id {0}. Error = {1}", cashRegister.Id, error));
			}
		}

		/// <summary>
		/// Mirrors CashRegisterStart: it needs the same permission and session, and reports the
		/// error from Hardware.Stop the same way.
		/// </summary>
		private static void CashRegisterStop(IUser user, ICashRegister cashRegister)
		{
			CheckCashregisterOperationPermission(user);

			using (var cafeSession = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				if (cafeSession == null)
					throw new CafeSessionException("Cannot stop because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

				string error;
				if (!Services.Hardware.Stop(cashRegister.Id, out error, false))
					throw new ExternalOperationFailedException(string.Format("Cannot stop cash register with id {0}. Error = {1}", cashRegister.Id, error));
			}
		}

		/// <summary>
		/// The cheque sale is converted only after the session is obtained, so a blocked register
		/// throws before any conversion.
		/// </summary>
		private static CheckFfd12MarkingResult CheckFfd12Marking(IUser user, ICashRegister cashRegister, ChequeSale chequeSale)
		{
			CheckCashregisterOperationPermission(user);

			using (var cafeSession = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				if (cafeSession == null)
					throw new CafeSessionException("Cannot get CheckFfd12Markingresult because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

				var task = new Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingTask(cashRegister.Id, user, chequeSale.ConvertToBrarovo());

				var result = Services.CashRegister.CheckFfd12Marking(cashRegister, task, user);

				if (result.Success)
				{
					var checkFfd12MarkingResult = result as Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult;
					if (checkFfd12MarkingResult != null)
						return checkFfd12MarkingResult.ConvertToApi();
				}

				throw GetExternalOperationFailedException(result, string.Format("Cannot get CheckFfd12Markingresult for cash register with id {0}", cashRegister.Id));
			}
		}

		#endregion

		#region Hardware service

		/// <summary>
		/// A null printer is looked up with Guid.Empty instead of throwing at once. The method
		/// throws only if the service returns null parameters.
		/// </summary>
		private static PrinterDriverParameters GetPrinterDriverParameters(IPrintingDevice printer)
		{
			var driverParameters = Services.Hardware.GetDriverParameters(printer?.Id ?? Guid.Empty);
			if (driverParameters == null)
				throw new ExternalOperationFailedException(string.Format("Failed to get driver parameters for device id: {0}", printer?.Id ?? Guid.Empty));

			return driverParameters.ConvertToApi();
		}

		#endregion

		#region StopList service

		/// <summary>
		/// Shared by every cash register operation. It requires
		/// CAN_EXECUTE_FISCAL_REGISTER_COMMANDS and names the action for the permission error.
		/// </summary>
		private static void CheckCashregisterOperationPermission(IUser user)
		{
			EditSessionWriter.CheckPermission(user, "perform cash register operation", Permission.CAN_EXECUTE_FISCAL_REGISTER_COMMANDS);
		}

		/// <summary>
		/// Maps each stop-list entry to its projected product and size, with a null size kept as
		/// null, and pairs it with the remaining amount. ToDictionary throws ArgumentException if
		/// two entries produce equal keys.
		/// </summary>
		private static Dictionary<ProductAndSize, decimal> GetStopListProductsRemainingAmounts()
		{
			var projector = new Projector();
			return Services.StopList.GetStopList().ToDictionary(
				x => new ProductAndSize(projector.CreateFrom(x.Key.Product), x.Key.ProductSize == null ? null : projector.CreateFrom(x.Key.ProductSize)),
				x => x.Value.Amount);
		}

		private static bool IsStopListProductSellingRestricted(IProduct product, IProductSize productSize)
		{
			// Queries the stop list with a fixed quantity of 1.
			return Services.StopList.IsInStopList(product, productSize, 1);
		}

		private static void ClearStopList(IUser user)
		{
			// Clearing needs the same CAN_EDIT_MENU permission as the other stop-list edits.
			EditSessionWriter.CheckPermission(user, "clear stop list", Permission.CAN_EDIT_MENU);
			Services.StopList.ClearStopList();
		}

		private static void RemoveProductFromStopList(IUser user, IProduct product, IProductSize productSize)
		{
			EditSessionWriter.CheckPermission(user, "remove product from stop list", Permission.CAN_EDIT_MENU);
			Services.StopList.RemoveProductFromStopList(product, productSize);
		}

		private void RemoveProductsFromStopList(IUser user, IReadOnlyList<(IxteMex.Api.Data.Assortment.IProduct product, IxteMex.Api.Data.Assortment.IProductSize productSize)> productsWithSizes)
		{
			// An empty list is rejected before the permission check, so even an unauthorised
			// caller gets ArgumentException for empty input.
			if (productsWithSizes.IsEmpty())
				throw new ArgumentException($"{nameof(productsWithSizes)} cannot be empty.");

			EditSessionWriter.CheckPermission(user, "remove products from stop list", Permission.CAN_EDIT_MENU);

			// Resolves the API product and size to their source objects. A null size stays null.
			var stopListSizedProducts = productsWithSizes
				.Select(pws => (GetProductSource(pws.product), pws.productSize != null ? GetProductSizeSource(pws.productSize) : null))
				.ToList();

			Services.StopList.RemoveProductsFromStopList(stopListSizedProducts);
		}

		private static void SetStopListProductRemainingAmount(IUser user, IProduct product, IProductSize productSize, decimal amount)
		{
			// The amount is validated before the permission check, and size applicability is
			// checked only after both pass.
			EditSessionWriter.CheckProductAmount(amount);
			EditSessionWriter.CheckPermission(user, "set stop list product remaining amount", Permission.CAN_EDIT_MENU);

			if (!IsProductSizeInStopListApplicable(product, productSize))
				throw new ArgumentException($@"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");

			Services.StopList.SetProductAmount(product, amount, user, productSize);
		}

		private void SetStopListProductsRemainingAmounts(IUser user, IReadOnlyList<(IxteMex.Api.Data.Assortment.IProduct product, IxteMex.Api.Data.Assortment.IProductSize productSize, decimal amount)> stopListItems)
		{
			if (stopListItems.IsEmpty())
				throw new ArgumentException($"{nameof(stopListItems)} cannot be empty.");

			EditSessionWriter.CheckPermission(user, "set stop list products remaining amounts", Permission.CAN_EDIT_MENU);

			// Every amount is checked before any conversion or write.
			foreach (var stopListItem in stopListItems)
				EditSessionWriter.CheckProductAmount(stopListItem.amount);

			var stopListSizedProducts = stopListItems
				.Select(psa => (GetProductSource(psa.product), psa.productSize != null ? GetProductSizeSource(psa.productSize) : null, psa.amount))
				.ToList();

			// All items are checked for size applicability before the single batch call. One
			// mismatch throws, and the stop list is not written.
			foreach (var (product, productSize, _) in stopListSizedProducts)
			{
				if (!IsProductSizeInStopListApplicable(product, productSize))
					throw new ArgumentException($@"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");
			}
			Services.StopList.SetProductsAmounts(stopListSizedProducts, user);
		}

		private static void AddProductToStopList(IUser user, IProduct product, IProductSize productSize)
		{
			EditSessionWriter.CheckPermission(user, "add product to stop list", Permission.CAN_EDIT_MENU);

			if (!IsProductSizeInStopListApplicable(product, productSize))
				throw new ArgumentException($@"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");

			// Adding a product is done by setting its remaining amount to 0.
			Services.StopList.SetProductAmount(product, 0, user, productSize);
		}

		private void AddProductsToStopList(IUser user, IReadOnlyList<(IxteMex.Api.Data.Assortment.IProduct product, IxteMex.Api.Data.Assortment.IProductSize productSize)> stopListItems)
		{
			if (stopListItems.IsEmpty())
				throw new ArgumentException($"{nameof(stopListItems)} cannot be empty.");

			EditSessionWriter.CheckPermission(user, "add products to stop list", Permission.CAN_EDIT_MENU);

			// Each item is given amount 0m, matching AddProductToStopList, and sent as one batch
			// after all applicability checks pass.
			var stopListSizedProducts = stopListItems
				.Select(psa => (GetProductSource(psa.product), psa.productSize != null ? GetProductSizeSource(psa.productSize) : null, 0m))
				.ToList();

			foreach (var (product, productSize, _) in stopListSizedProducts)
			{
				if (!IsProductSizeInStopListApplicable(product, productSize))
					throw new ArgumentException($@"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");
			}
			Services.StopList.SetProductsAmounts(stopListSizedProducts, user);
		}

		/// <summary>
		/// When a size is given, or the product has no scale, the size must carry exactly the
		/// product's scale. When the product has a scale and no size is given, the entry is always
		/// applicable. For example, with no size and no scale, null equals null and the result is
		/// true. A size with scale S on a product with scale S is also true. A size on a product
		/// without a scale compares the size's scale with null.
		/// </summary>
		private static bool IsProductSizeInStopListApplicable(IProduct product, IProductSize productSize)
		{
			if (product == null)
				throw new ArgumentNullException(nameof(product));

			var productScale = Services.Products.GetProductScale(product);
			if (productSize != null || productScale == null)
				return productSize?.Scale == productScale;
			return true;
		}

		private ProductsSellingRestrictions CheckStopListProductsSellingRestrictions(IUser user, Dictionary<ProductAndSize, decimal> productsAndAmount)
		{
			// Accepts amounts from 0.001 to 999.999 inclusive. For example, 0.0005 or 1000 fails.
			// Only the first invalid pair is reported, with its size details when a size is
			// present.
			var invalidProducts = productsAndAmount.Where(p => p.Value < 0.001m || p.Value > 999.999m).ToList();
			if (invalidProducts.Count > 0)
			{
				var product = GetProductSource(invalidProducts[0].Key.Product);
				if (invalidProducts[0].Key.ProductSize != null)
				{
					var productSize = GetProductSizeSource(invalidProducts[0].Key.ProductSize);
					throw new ConstraintViolationException(
						"Invalid product '{0}' ({1}) amount '{2}' with size '{3}' ({4}). Amount must be between {5} and {6}.",
						product.Name, product.Id, invalidProducts[0].Value, productSize.Name, productSize.Id, 0.001m, 999.999m);
				}
				throw new ConstraintViolationException(
					"Invalid product '{0}' ({1}) amount '{2}'. Amount must be between {3} and {4}.",
					product.Name, product.Id, invalidProducts[0].Value, 0.001m, 999.999m);
			}

			var stopListData = productsAndAmount
				.Select(pair =>
				{
					var productAndSize = pair.Key;
					var orderAmount = pair.Value;
					// The size-less (common) remaining amount. Null means the product has no
					// common stop-list entry, so the common overdraft is null. For example,
					// ordering 3 with 2 remaining gives an overdraft of 1.
					var amount = Services.StopList.GetAmount(GetProductSource(pair.Key.Product), null);
					var overdraftCommon = amount == null ? (decimal?)null : orderAmount - amount;
					decimal? overdraftSized;
					if (pair.Key.ProductSize != null)
					{
						orderAmount = pair.Value;
						// For a sized key, the remaining amount for that exact size is also read.
						// The sized overdraft is the order minus that amount, or null if the size
						// has no entry.
						amount = Services.StopList.GetAmount(GetProductSource(pair.Key.Product), GetProductSizeSource(pair.Key.ProductSize));
						overdraftSized = amount == null ? (decimal?)null : orderAmount - amount;
					}
					else
						overdraftSized = null;
					return new { productAndSize, overdraftCommon, overdraftSized };
				}).ToList();

			var productsWithOverdraft = new Dictionary<ProductAndSize, decimal>();
			foreach (var stopListItem in stopListData)
			{
				// A null overdraft compares as false. The sized overdraft wins; otherwise a
				// positive common overdraft is recorded under the product with a null size.
				// Several sizes of one product that exceed only the common limit write to the same
				// key, so the last item's value is kept.
				if (stopListItem.overdraftSized > 0)
				{
					productsWithOverdraft[stopListItem.productAndSize] = stopListItem.overdraftSized.Value;
				}
				else if (stopListItem.overdraftCommon > 0)
				{
					productsWithOverdraft[new ProductAndSize(stopListItem.productAndSize.Product, null)] = stopListItem.overdraftCommon.Value;
				}
			}

			// Both the computed selling possibility and the overdraft map used to derive it go
			// into the result.
			return new ProductsSellingRestrictions(GetSellingPossibility(productsWithOverdraft, user), productsWithOverdraft);
		}

		#endregion
	}
}
