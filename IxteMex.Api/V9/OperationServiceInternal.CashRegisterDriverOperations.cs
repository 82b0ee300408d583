extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.Menu;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device.Results;
using IxteMexApiV9::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV9::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using Brarovo.Framework.Data;
using Brarovo.Logging;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductSize = Brarovo.CashServer.Services.Data.IProductSize;
using QueryInfoResult = IxteMexApiV9::IxteMex.Api.Data.Device.Results.QueryInfoResult;
using DirectIoResult = IxteMexApiV9::IxteMex.Api.Data.Device.Results.DirectIoResult;
using FiscalTagsResult = IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalTagsResult;
using AutosearchDeviceSettingsResult = IxteMexApiV9::IxteMex.Api.Data.Device.Results.AutosearchDeviceSettingsResult;
using ConfigureDeviceSettingsResult = IxteMexApiV9::IxteMex.Api.Data.Device.Results.ConfigureDeviceSettingsResult;
using CheckFfd12MarkingResult = IxteMexApiV9::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult;
using IxteMexApiV9::IxteMex.Api.V9;

#nullable enable

namespace IxteMex.Api.V9
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        private static QueryInfoResult GetQueryInfo(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);
            // TryUseCafeSession returns null while other cash operations hold the register.
            // Disposing the session at the end of the using block releases it, including when an
            // exception is thrown.
            using (var session = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (session == null)
                    throw new CafeSessionException(
                        "Cannot get queryInfo because some cash operations are blocking the cash register \"{0}\".",
                        cashRegister.FriendlyName);
                var postResult = Services.CashRegister.GetQueryInfo(cashRegister);
                // A result counts as success only if it reports Success and is also the expected
                // result type. A successful result of another type still goes to the failure path.
                if (postResult.Success && postResult is Brarovo.Data.QueryInfoResult result)
                    return result.ConvertToApi();
                throw GetExternalOperationFailedException(postResult,
                    $"Cannot get queryInfoResult for cash register with id {cashRegister.Id}");
            }
        }

        private static DirectIoResult CashRegisterDirectIO(IUser user, ICashRegister cashRegister,
            Brarovo.Data.CommandExecute command)
        {
            CheckCashregisterOperationPermission(user);
            using (var session = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (session == null)
                    throw new CafeSessionException(
                        "Cannot get directIO result because some cash operations are blocking the cash register \"{0}\".",
                        cashRegister.FriendlyName);
                var task = new Brarovo.CashServer.Services.Data.FrontAgentMessages.DirectIoTask(cashRegister.Id, user, command);
                var postResult = Services.CashRegister.DirectIo(cashRegister, task, user);
                if (postResult.Success &&
                    postResult is Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult result)
                    return result.ConvertToApi();
                throw GetExternalOperationFailedException(postResult,
                    $"Cannot get directIO for cash register with id {cashRegister.Id}");
            }
        }

        private static FiscalTagsResult GetDocumentFiscalTags(IUser user, ICashRegister cashRegister,
            Brarovo.CashServer.Services.Data.AgentTasks.GetFiscalTagsTask task)
        {
            CheckCashregisterOperationPermission(user);
            using (var session = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (session == null)
                    throw new CafeSessionException(
                        "Cannot call CashRegisterGetDocumentFiscalTags " +
                        "because some cash operations are blocking the cash register \"{0}\".",
                        cashRegister.FriendlyName);
                var postResult = Services.CashRegister.GetDocumentFiscalTags(cashRegister,
                    task, user);
                if (postResult.Success && postResult is Brarovo.CashServer.Services.Data.AgentTasks.FiscalTagsResult result)
                    return result.ConvertToApi();
                throw GetExternalOperationFailedException(postResult,
                    $"Cannot get FiscalTagsResult for cash register with id {cashRegister.Id}");
            }
        }

        /// <summary>
        /// Unlike the other device calls, this one and ConfigureSettings take no cafe session, so
        /// they can run while other cash operations hold the register. On failure they throw a
        /// plain message without the postResult details.
        /// </summary>
        private static AutosearchDeviceSettingsResult AutosearchSettings(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);
            var task = new Brarovo.CashServer.Services.Data.FrontAgentMessages.AutosearchDeviceSettingsTask(cashRegister.Id, user);
            var postResult = Services.CashRegister.AutosearchSettings(cashRegister, task, user);
            if (postResult.Success && postResult is Brarovo.CashServer.Services.Data.AgentTasks.AutosearchDeviceSettingsResult result)
                return result.ConvertToApi();
            throw new ExternalOperationFailedException(
                $"Couldnt get AutosearchDeviceSettingsResult for cash register with id {cashRegister.Id}.");
        }

        private static ConfigureDeviceSettingsResult ConfigureSettings(IUser user, ICashRegister cashRegister,
            List<DeviceSetting> settings)
        {
            CheckCashregisterOperationPermission(user);
            // Settings are converted before the task is built. A null list throws in Select before
            // any device call is made.
            var externalDeviceSettings = settings.Select(a => a.ConvertToBrarovo()).ToList();
            var task = new Brarovo.CashServer.Services.Data.FrontAgentMessages.ConfigureDeviceSettingsTask(cashRegister.Id, user, externalDeviceSettings);
            var postResult = Services.CashRegister.ConfigureSettings(cashRegister, task, user);
            if (postResult.Success &&
                postResult is Brarovo.CashServer.Services.Data.AgentTasks.ConfigureDeviceSettingsResult result)
                return result.ConvertToApi();
            throw new ExternalOperationFailedException(
                $"Couldnt get ConfigureDeviceSettingsResult for cash register with id {cashRegister.Id}.");
        }

        private static void CashRegisterStart(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);
            using (var session = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (session == null)
                    throw new CafeSessionException(
                        "Cannot start because some cash operations are blocking the cash register \"{0}\".",
                        cashRegister.FriendlyName);
                // Start reports failure through its return value and out error text, not through
                // an exception, so the error is wrapped here.
                if (!Services.Hardware.Start(cashRegister.Id, out var startError, false))
                    throw new ExternalOperationFailedException(
                        $"Cannot start cash register with id {cashRegister.Id}. Error = {startError}");
            }
        }

        private static void CashRegisterStop(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);
            using (var session = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (session == null)
                    throw new CafeSessionException(
                        "Cannot stop because some cash operations are blocking the cash register \"{0}\".",
                        cashRegister.FriendlyName);
                if (!Services.Hardware.Stop(cashRegister.Id, out var stopError, false))
                    throw new ExternalOperationFailedException(
                        $"Cannot stop cash register with id {cashRegister.Id}. Error = {stopError}");
            }
        }

        private static CheckFfd12MarkingResult CheckFfd12Marking(IUser user, ICashRegister cashRegister,
            Brarovo.Data.ChequeSale chequeSale)
        {
            CheckCashregisterOperationPermission(user);
            using (var session = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (session == null)
                    throw new CafeSessionException(
                        "Cannot get CheckFfd12Markingresult because some cash operations are blocking the cash register \"{0}\".",
                        cashRegister.FriendlyName);
                var task = new Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask(cashRegister.Id, user, chequeSale);
                var postResult = Services.CashRegister.CheckFfd12Marking(cashRegister, task, user);
                if (postResult.Success &&
                    postResult is Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult result)
                    return result.ConvertToApi();
                throw GetExternalOperationFailedException(postResult,
                    $"Cannot get CheckFfd12Markingresult for cash register with id {cashRegister.Id}");
            }
        }

        private static IxteMexApiV9::IxteMex.Api.Data.Device.Settings.PrinterDriverParameters GetPrinterDriverParameters(IPrintingDevice printer)
        {
            // A null printer is looked up as Guid.Empty, and the error message then reports that
            // id.
            var parameters = Services.Hardware.GetDriverParameters(printer?.Id ?? Guid.Empty);
            if (parameters == null)
                throw new ExternalOperationFailedException(
                    $@"Failed to get driver parameters for device id: {printer?.Id ?? Guid.Empty}");
            return parameters.ConvertToApi();
        }

        /// <summary>
        /// All fiscal register operations in this class share one permission,
        /// CAN_EXECUTE_FISCAL_REGISTER_COMMANDS. Stop list edits use CAN_EDIT_MENU instead.
        /// </summary>
        private static void CheckCashregisterOperationPermission(IUser user)
        {
            EditSessionWriter.CheckPermission(user, "perform cash register operation",
                Permission.CAN_EXECUTE_FISCAL_REGISTER_COMMANDS);
        }

#if REPEAT_OF_OperationServiceInternal_GetStopListProductsRemainingAmounts // a repeat: OperationServiceInternal.GetStopListProductsRemainingAmounts is built in OperationServiceInternal.MenuAndModifiers.cs
        private static Dictionary<ProductAndSize, (decimal amount, DateTime? operationDate)>
            GetStopListProductsRemainingAmounts()
        {
            var projector = new Projector();
            // ToDictionary throws if two entries project to the same ProductAndSize key. A null
            // size stays null in the key instead of being projected.
            return Services.StopList.GetStopList()
                .ToDictionary(
                    x => new ProductAndSize(projector.CreateFrom(x.Key.Product),
                        x.Key.ProductSize == null ? null : projector.CreateFrom(x.Key.ProductSize)),
                    x => (x.Value.Amount, x.Value.OperationInfo?.Date));
        }
#endif

#if REPEAT_OF_OperationServiceInternal_IsStopListProductSellingRestricted // a repeat: OperationServiceInternal.IsStopListProductSellingRestricted is built in OperationServiceInternal.StopListStreetsAndClients.cs
        private static bool IsStopListProductSellingRestricted(IProduct product, IProductSize? productSize)
        {
            Debug.Assert(product != null);
            // Asks whether one unit (1m) can be sold. A product with a remaining amount of at
            // least one would not count as restricted, depending on how IsInStopList compares.
            return Services.StopList.IsInStopList(product, productSize, 1m);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_ClearStopList // a repeat: OperationServiceInternal.ClearStopList is built in OperationServiceInternal.StopListStreetsAndClients.cs
        private static void ClearStopList(IUser user)
        {
            // Clearing removes every entry at once, so it needs the same menu edit permission as
            // single removals.
            EditSessionWriter.CheckPermission(user, "clear stop list", Permission.CAN_EDIT_MENU);
            Services.StopList.ClearStopList();
        }
#endif

#if REPEAT_OF_OperationServiceInternal_RemoveProductFromStopList // a repeat: OperationServiceInternal.RemoveProductFromStopList is built in OperationServiceInternal.StopListStreetsAndClients.cs
        private static void RemoveProductFromStopList(IUser user, IProduct product, IProductSize? productSize)
        {
            EditSessionWriter.CheckPermission(user, "remove product from stop list", Permission.CAN_EDIT_MENU);
            Services.StopList.RemoveProductFromStopList(product, productSize);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_RemoveProductsFromStopList // a repeat: OperationServiceInternal.RemoveProductsFromStopList is built in OperationServiceInternal.StopListStreetsAndClients.cs
        private void RemoveProductsFromStopList(IUser user,
            IReadOnlyList<(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct, IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductSize?)> productsWithSizes)
        {
            // An empty list is rejected before the permission check, so the caller gets an
            // argument error even without CAN_EDIT_MENU.
            if (productsWithSizes.IsEmpty())
                throw new ArgumentException($"{nameof(productsWithSizes)} cannot be empty.");
            EditSessionWriter.CheckPermission(user, "remove products from stop list", Permission.CAN_EDIT_MENU);
            // API products and sizes are mapped to their source objects before calling the stop
            // list service. A null size stays null, meaning the product without a size.
            var productsWithSizesSource = productsWithSizes
                .Select(pws => ((IProduct, IProductSize?)) (GetProductSource(pws.Item1),
                    pws.Item2 == null ? null : GetProductSizeSource(pws.Item2)))
                .ToList();
            Services.StopList.RemoveProductsFromStopList(productsWithSizesSource);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_SetStopListProductRemainingAmount // a repeat: OperationServiceInternal.SetStopListProductRemainingAmount is built in OperationServiceInternal.StopListStreetsAndClients.cs
        private static void SetStopListProductRemainingAmount(IUser user, IProduct product, IProductSize? productSize,
            decimal amount)
        {
            // The amount is validated before the permission check, so an invalid amount is
            // reported first.
            EditSessionWriter.CheckProductAmount(amount);
            EditSessionWriter.CheckPermission(user, "set stop list product remaining amount", Permission.CAN_EDIT_MENU);

            // The single setter applies the same size rule as the batch path, but only for its one
            // item.
            if (!IsProductSizeInStopListApplicable(product, productSize))
                throw new ArgumentException(
                    $@"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");

            Services.StopList.SetProductAmount(product, amount, user, productSize);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_SetStopListProductsRemainingAmounts // a repeat: OperationServiceInternal.SetStopListProductsRemainingAmounts is built in OperationServiceInternal.StopListStreetsAndClients.cs
        private void SetStopListProductsRemainingAmounts(IUser user,
            IReadOnlyList<(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct, IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductSize?, decimal)> stopListItems)
        {
            // Empty input is an argument error, not a no-op.
            if (stopListItems.IsEmpty())
                throw new ArgumentException($"{nameof(stopListItems)} cannot be empty.");
            EditSessionWriter.CheckPermission(user, "set stop list products remaining amounts",
                Permission.CAN_EDIT_MENU);
            // All amounts are validated before any conversion or applicability check.
            foreach (var stopListItem in stopListItems)
                EditSessionWriter.CheckProductAmount(stopListItem.Item3);
            var stopListItemsSource = stopListItems
                .Select(psa => ((IProduct, IProductSize?, decimal)) (GetProductSource(psa.Item1),
                    psa.Item2 == null ? null : GetProductSizeSource(psa.Item2), psa.Item3))
                .ToList();
            // Every item is checked before the single SetProductsAmounts call, so one inapplicable
            // size rejects the whole batch and nothing is written.
            foreach (var stopListItemSource in stopListItemsSource)
            {
                if (!IsProductSizeInStopListApplicable(stopListItemSource.Item1, stopListItemSource.Item2))
                    throw new ArgumentException(
                        $@"Product size '{stopListItemSource
                                .Item2?.Name}' not applicable to product '{stopListItemSource.Item1.Name}'");
            }

            Services.StopList.SetProductsAmounts(stopListItemsSource, user);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddProductToStopList // a repeat: OperationServiceInternal.AddProductToStopList is built in OperationServiceInternal.StopListStreetsAndClients.cs
        private static void AddProductToStopList(IUser user, IProduct product, IProductSize? productSize)
        {
            EditSessionWriter.CheckPermission(user, "add product to stop list", Permission.CAN_EDIT_MENU);
            if (!IsProductSizeInStopListApplicable(product, productSize))
                throw new ArgumentException(
                    $@"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");
            // Putting a product on the stop list means storing a remaining amount of zero; there
            // is no separate add operation in the service.
            Services.StopList.SetProductAmount(product, 0m, user, productSize);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddProductsToStopList // a repeat: OperationServiceInternal.AddProductsToStopList is built in OperationServiceInternal.StopListStreetsAndClients.cs
        private void AddProductsToStopList(IUser user,
            IReadOnlyList<(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct, IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductSize?)> stopListItems)
        {
            if (stopListItems.IsEmpty())
                throw new ArgumentException($"{nameof(stopListItems)} cannot be empty.");
            EditSessionWriter.CheckPermission(user, "add products to stop list", Permission.CAN_EDIT_MENU);
            // Each item gets amount 0m, the same as the single add, so adding and setting an
            // amount share SetProductsAmounts.
            var stopListItemsSource = stopListItems
                .Select(psa => ((IProduct, IProductSize?, decimal)) (GetProductSource(psa.Item1),
                    psa.Item2 == null ? null : GetProductSizeSource(psa.Item2), 0m))
                .ToList();
            // Same all-or-nothing check as the batch amount setter: any inapplicable size aborts
            // before anything is stored.
            foreach (var stopListItemSource in stopListItemsSource)
            {
                if (!IsProductSizeInStopListApplicable(stopListItemSource.Item1, stopListItemSource.Item2))
                    throw new ArgumentException(
                        $@"Product size '{stopListItemSource
                                .Item2?.Name}' not applicable to product '{stopListItemSource.Item1.Name}'");
            }
            
            Services.StopList.SetProductsAmounts(stopListItemsSource, user);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_IsProductSizeInStopListApplicable // a repeat: OperationServiceInternal.IsProductSizeInStopListApplicable is built in OperationServiceInternal.EgaisProductsAndStopList.cs
        /// <summary>
        /// Returns whether the product/size pair may be written to the stop list. A null product
        /// throws rather than returning false.
        /// </summary>
        private static bool IsProductSizeInStopListApplicable(IProduct product, IProductSize? productSize)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productScale = Services.Products.GetProductScale(product);
            // && binds tighter than ||, so a null size is always applicable: it passes whether or
            // not the product has a scale, because with no scale both sides of the == are null. A
            // given size passes only when its Scale equals the product's scale; a size of a
            // product with no scale therefore fails unless the size's own Scale is also null.
            return productSize == null && productScale != null || productSize?.Scale == productScale;
        }
#endif
    }
}
