/*
 * Implements the cash-register, printer and stop-list operations of the API as private helpers of
 * a partial class. Cash-register helpers first check the fiscal-command permission. Most of them
 * then hold a cafe session on the register for the duration of the call, hand a task to the
 * cash-register or hardware service, and convert a successful result to the API type. Any other
 * outcome becomes an exception. Stop-list helpers check the menu-editing permission, map API
 * products to service products, and check that each size fits the product's scale. Only after
 * those checks do they write amounts through the stop-list service.
 */
namespace IxteMex.Api.V9Preview3
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.AgentTasks;
    using Brarovo.CashServer.Services.Data.Device;
    using Brarovo.CashServer.Services.Data.StopList;
    using Brarovo.Data;
    using IxteMex.Api.Data.Assortment;
    using IxteMex.Api.Data.Common;
    using IxteMex.Api.Data.Device.Results;
    using IxteMex.Api.Data.Device.Settings;
    using IxteMex.Api.Data.Device.Tasks;
    using IxteMex.Api.Extensions;
    using IxteMex.Api.V9Preview3.Data;
    using IxteMex.Api.V9Preview3.Editors;
    using IxteMex.Api.V9Preview3.Extensions.AgentResultsExtensions;
    using IxteMex.Api.V9Preview3.Extensions.AgentTasksExtensions;

    using IProduct = IxteMex.Api.Data.Assortment.IProduct;
    using ProductT = Brarovo.CashServer.Services.Data.IProduct;
    using IProductSize = IxteMex.Api.Data.Assortment.IProductSize;
    using ProductSizeT = Brarovo.CashServer.Services.Data.IProductSize;
    using CashRegisterStatus = IxteMex.Api.Data.Device.Results.CashRegisterStatus;
    using CashRegisterStatusField = IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField;
    using QueryInfoResult = IxteMex.Api.Data.Device.Results.QueryInfoResult;
    using DirectIoResult = IxteMex.Api.Data.Device.Results.DirectIoResult;
    using FiscalTagsResult = IxteMex.Api.Data.Device.Results.FiscalTagsResult;
    using AutosearchDeviceSettingsResult = IxteMex.Api.Data.Device.Results.AutosearchDeviceSettingsResult;
    using ConfigureDeviceSettingsResult = IxteMex.Api.Data.Device.Results.ConfigureDeviceSettingsResult;
    using CheckFfd12MarkingResult = IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult;
    using PrinterDriverParameters = IxteMex.Api.Data.Device.Settings.PrinterDriverParameters;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        // private parts

        private static CashRegisterStatus GetCashRegisterStatus(IUser user, ICashRegister cashRegister, IReadOnlyList<CashRegisterStatusField> statusFields)
        {
            // The permission is checked before the empty-list shortcut, so a user without the
            // right is refused even when no fields are asked for.
            CheckCashregisterOperationPermission(user);

            // An empty field list returns a blank status without taking a cafe session or
            // contacting the register.
            if (statusFields.IsEmpty())
            {
                return new CashRegisterStatus();
            }

            // TryUseCafeSession yields null when other cash operations block the register. A
            // non-null session is disposed when the using block ends, so it is held across the
            // whole agent call below.
            using (var _ = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (_ == null)
                {
                    throw new Front.Api.Exceptions.CafeSessionException(
                        "Cannot get cash register status because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }

                // Each requested API field is converted to the service's field type, and the
                // register is queried only for those fields.
                var agentResult = Services.CashRegister.GetCashRegisterStatus(
                                        cashRegister,
                                        user,
                                        statusFields.Select(f => f.ConvertToBrarovo()).ToList());

                // A result is returned only when the call succeeded and the result also has the
                // expected concrete type. A successful result of any other type falls through to
                // the exception below.
                if (agentResult.Success)
                {
                    var result = agentResult as Brarovo.CashServer.Services.Data.Device.CashRegisterStatus;
                    if (result != null)
                    {
                        return result.ConvertToApi();
                    }
                }

                // The failed agent result is passed along with the message, so the thrown
                // exception can be built from what the agent reported.
                throw GetExternalOperationFailedException(
                    agentResult,
                    $"Cannot get CashRegisterStatus for cash register with id {cashRegister.Id}");
            }
        }

        /// <summary>
        /// Follows the same permission, session and convert-or-throw sequence as the status query,
        /// but it sends no task or user to the service.
        /// </summary>
        private static QueryInfoResult GetQueryInfo(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);
            using (var _ = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (_ == null)
                {
                    throw new Front.Api.Exceptions.CafeSessionException(
                        "Cannot get queryInfo because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }

                var agentResult = Services.CashRegister.GetQueryInfo(cashRegister);
                if (agentResult.Success)
                {
                    // The expected result type here comes from the Brarovo.Data namespace, not
                    // from the AgentTasks namespace used by the other helpers.
                    var result = agentResult as Brarovo.Data.QueryInfoResult;
                    if (result != null)
                    {
                        return result.ConvertToApi();
                    }
                }

                throw GetExternalOperationFailedException(
                    agentResult,
                    $"Cannot get queryInfoResult for cash register with id {cashRegister.Id}");
            }
        }

        /// <summary>
        /// Wraps the API command in a DirectIoTask bound to the register id and the user, and runs
        /// it while holding the cafe session.
        /// </summary>
        private static DirectIoResult CashRegisterDirectIO(IUser user, ICashRegister cashRegister, CommandExecute command)
        {
            CheckCashregisterOperationPermission(user);
            using (var _ = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (_ == null)
                {
                    throw new Front.Api.Exceptions.CafeSessionException(
                        "Cannot get directIO result because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }

                var task = new DirectIoTask(cashRegister.Id, user, command.ConvertToBrarovo());
                var agentResult = Services.CashRegister.DirectIo(cashRegister, task, user);

                if (agentResult.Success)
                {
                    // The pattern match covers both the type test and the null test that the other
                    // helpers write as an 'as' cast followed by a null check.
                    if (agentResult is Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult result)
                    {
                        return result.ConvertToApi();
                    }
                }

                throw GetExternalOperationFailedException(
                    agentResult,
                    $"Cannot get directIO for cash register with id {cashRegister.Id}");
            }
        }

        /// <summary>
        /// The API task is converted together with the register id and the user, so the service
        /// task carries both even though the API task does not.
        /// </summary>
        private static FiscalTagsResult GetDocumentFiscalTags(IUser user, ICashRegister cashRegister, GetFiscalTagsTask task)
        {
            CheckCashregisterOperationPermission(user);
            using (var _ = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (_ == null)
                {
                    throw new Front.Api.Exceptions.CafeSessionException(
                        "Cannot call CashRegisterGetDocumentFiscalTags because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }

                var agentResult = Services.CashRegister.GetDocumentFiscalTags(
                                             cashRegister,
                                             task.ConvertToBrarovo(cashRegister.Id, user),
                                             user);

                if (agentResult.Success)
                {
                    var result = agentResult as Brarovo.CashServer.Services.Data.AgentTasks.FiscalTagsResult;
                    if (result != null)
                    {
                        return result.ConvertToApi();
                    }
                }

                throw GetExternalOperationFailedException(
                    agentResult,
                    $"Cannot get FiscalTagsResult for cash register with id {cashRegister.Id}");
            }
        }

        /// <summary>
        /// Unlike the session-guarded helpers, this one calls the service without taking a cafe
        /// session, so it is not refused when other cash operations hold the register.
        /// </summary>
        private static AutosearchDeviceSettingsResult AutosearchSettings(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);

            var task = new AutosearchDeviceSettingsTask(cashRegister.Id, user);
            var agentResult = Services.CashRegister.AutosearchSettings(cashRegister, task, user);
            if (agentResult.Success)
            {
                if (agentResult is Brarovo.CashServer.Services.Data.AgentTasks.AutosearchDeviceSettingsResult result)
                {
                    return result.ConvertToApi();
                }
            }

            // On failure the agent result is not passed on, so the exception carries only this
            // message and the register id.
            throw new Front.Api.Exceptions.ExternalOperationFailedException(
                $"Couldnt get AutosearchDeviceSettingsResult for cash register with id {cashRegister.Id}.");
        }

        /// <summary>
        /// As with autosearch, no cafe session is taken. Converting the settings with LINQ means a
        /// null list throws ArgumentNullException before any task is built.
        /// </summary>
        private static ConfigureDeviceSettingsResult ConfigureSettings(
            IUser user,
            ICashRegister cashRegister,
            List<DeviceSetting> settings)
        {
            CheckCashregisterOperationPermission(user);

            // The whole settings list is converted up front and sent as a single
            // ConfigureDeviceSettingsTask.
            var resultSetting = settings.Select(a => a.ConvertToBrarovo()).ToList();
            var task = new ConfigureDeviceSettingsTask(cashRegister.Id, user, resultSetting);
            var agentResult = Services.CashRegister.ConfigureSettings(cashRegister, task, user);
            if (agentResult.Success)
            {
                if (agentResult is Brarovo.CashServer.Services.Data.AgentTasks.ConfigureDeviceSettingsResult result)
                {
                    return result.ConvertToApi();
                }
            }

            throw new Front.Api.Exceptions.ExternalOperationFailedException(
                $"Couldnt get ConfigureDeviceSettingsResult for cash register with id {cashRegister.Id}.");
        }

        /// <summary>
        /// Starts the register through the hardware service while holding the cafe session. A false
        /// return is reported with the error text that the service put out.
        /// </summary>
        private static void CashRegisterStart(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);
            using (var _ = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (_ == null)
                {
                    throw new Front.Api.Exceptions.CafeSessionException(
                        "Cannot start because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }

                // externalDevice is passed as false, so the register is started as a non-external
                // device.
                if (!Services.Hardware.Start(cashRegister.Id, out var error, externalDevice: false))
                {
                    throw new Front.Api.Exceptions.ExternalOperationFailedException(
                        $"Cannot start cash register with id {cashRegister.Id}. Error = {error}");
                }
            }
        }

        /// <summary>
        /// Mirrors CashRegisterStart: the session guard, then Hardware.Stop, with the service's
        /// error text placed in the failure message.
        /// </summary>
        private static void CashRegisterStop(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);
            using (var _ = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (_ == null)
                {
                    throw new Front.Api.Exceptions.CafeSessionException(
                        "Cannot stop because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }

                if (!Services.Hardware.Stop(cashRegister.Id, out var error, externalDevice: false))
                {
                    throw new Front.Api.Exceptions.ExternalOperationFailedException(
                        $"Cannot stop cash register with id {cashRegister.Id}. Error = {error}");
                }
            }
        }

        /// <summary>
        /// Converts the sale cheque into a CheckFfd12MarkingTask and returns the converted check
        /// result, using the same session guard and convert-or-throw pattern.
        /// </summary>
        private static CheckFfd12MarkingResult CheckFfd12Marking(IUser user, ICashRegister cashRegister, ChequeSale chequeSale)
        {
            CheckCashregisterOperationPermission(user);
            using (var _ = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (_ == null)
                {
                    throw new Front.Api.Exceptions.CafeSessionException(
                        "Cannot get CheckFfd12Markingresult because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }

                var task = new CheckFfd12MarkingTask(cashRegister.Id, user, chequeSale.ConvertToBrarovo());
                var agentResult = Services.CashRegister.CheckFfd12Marking(cashRegister, task, user);

                if (agentResult.Success)
                {
                    if (agentResult is Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult result)
                    {
                        return result.ConvertToApi();
                    }
                }

                throw GetExternalOperationFailedException(
                    agentResult,
                    $"Cannot get CheckFfd12Markingresult for cash register with id {cashRegister.Id}");
            }
        }

        /// <summary>
        /// No permission check is made here. A null printer is looked up as Guid.Empty, and the
        /// same id appears in the failure message.
        /// </summary>
        private static PrinterDriverParameters GetPrinterDriverParameters(IPrintingDevice printer)
        {
            var parameters = Services.Hardware.GetDriverParameters(printer?.Id ?? Guid.Empty);
            // The hardware service signals a missing lookup with null, which is turned into an
            // ExternalOperationFailedException instead of being returned.
            if (parameters == null)
            {
                throw new Front.Api.Exceptions.ExternalOperationFailedException(
                    $"Failed to get driver parameters for device id: {printer?.Id ?? Guid.Empty}");
            }

            return parameters.ConvertToApi();
        }

        /// <summary>
        /// All cash-register helpers share this check. It requires
        /// CAN_EXECUTE_FISCAL_REGISTER_COMMANDS and passes along a text describing the action.
        /// </summary>
        private static void CheckCashregisterOperationPermission(IUser user)
        {
            EditSessionWriter.CheckPermission(user,
                "perform cash register operation",
                Permission.CAN_EXECUTE_FISCAL_REGISTER_COMMANDS);
        }

        /// <summary>
        /// Builds a snapshot keyed by product and optional size. Each value pairs the remaining
        /// amount with the date of its last operation, which is null when there is no operation
        /// info. Because ToDictionary throws ArgumentException on equal keys, two stop-list entries
        /// that project to the same ProductAndSize make the whole call fail.
        /// </summary>
        private static Dictionary<ProductAndSize, (decimal, DateTime?)> GetStopListProductsRemainingAmounts()
        {
            // A single Projector instance is used for every product and size in the snapshot.
            var projector = new Projector();
            return Services.StopList.GetStopList().ToDictionary(
                x => new ProductAndSize(projector.CreateFrom(x.Key.Product), x.Key.ProductSize == null ? null : projector.CreateFrom(x.Key.ProductSize)),
                x => (x.Value.Amount, x.Value.OperationInfo?.Date));
        }

        /// <summary>
        /// The answer comes straight from the stop-list service. No permission check is made.
        /// </summary>
        private static bool IsStopListProductSellingRestricted(ProductT product, ProductSizeT productSize)
        {
            return Services.StopList.IsInStopList(product, productSize, 1);
        }

        /// <summary>
        /// Needs CAN_EDIT_MENU. The stop list is cleared only after the permission check passes.
        /// </summary>
        private static void ClearStopList(IUser user)
        {
            EditSessionWriter.CheckPermission(user, "clear stop list", Permission.CAN_EDIT_MENU);
            Services.StopList.ClearStopList();
        }

        /// <summary>
        /// Removes a single product and size pair. Unlike the add and set helpers, it makes no
        /// scale-applicability check.
        /// </summary>
        private static void RemoveProductFromStopList(IUser user, ProductT product, ProductSizeT productSize)
        {
            EditSessionWriter.CheckPermission(user, "remove product from stop list", Permission.CAN_EDIT_MENU);
            Services.StopList.RemoveProductFromStopList(product, productSize);
        }

        /// <summary>
        /// The empty check comes before the permission check, so an empty list is refused with
        /// ArgumentException whatever the user's rights.
        /// </summary>
        private void RemoveProductsFromStopList(IUser user, IReadOnlyList<(IProduct Product, IProductSize ProductSize)> productsWithSizes)
        {
            if (productsWithSizes.IsEmpty())
            {
                throw new ArgumentException("productsWithSizes cannot be empty.");
            }

            EditSessionWriter.CheckPermission(user, "remove products from stop list", Permission.CAN_EDIT_MENU);

            // A null API size stays null instead of being resolved, so the pair refers to the
            // product without a size.
            var products = productsWithSizes
                    .Select(pws => (GetProductSource(pws.Product), pws.ProductSize != null ? GetProductSizeSource(pws.ProductSize) : null))
                    .ToList();

            Services.StopList.RemoveProductsFromStopList(products);
        }

        /// <summary>
        /// The amount is validated before the permission, so an invalid amount is reported ahead of
        /// a missing right.
        /// </summary>
        private static void SetStopListProductRemainingAmount(IUser user, ProductT product, ProductSizeT productSize, decimal amount)
        {
            EditSessionWriter.CheckProductAmount(amount);
            EditSessionWriter.CheckPermission(user, "set stop list product remaining amount", Permission.CAN_EDIT_MENU);

            // A size whose scale does not match the product's scale is refused before anything is
            // written. A null product throws ArgumentNullException from the check itself.
            if (!IsProductSizeInStopListApplicable(product, productSize))
            {
                throw new ArgumentException("Product size '" + productSize?.Name + "' not applicable to product '" + product.Name + "'");
            }

            Services.StopList.SetProductAmount(product, amount, user, productSize);
        }

        /// <summary>
        /// All items are validated first: the amounts, then the mapping to service products, then
        /// the size checks. The service is called once with the whole list, and only after every
        /// item has passed.
        /// </summary>
        private void SetStopListProductsRemainingAmounts(
            IUser user,
            IReadOnlyList<(IProduct Product, IProductSize ProductSize, decimal RemainingAmount)> stopListItems)
        {
            if (stopListItems.IsEmpty())
            {
                throw new ArgumentException("stopListItems cannot be empty.");
            }

            EditSessionWriter.CheckPermission(user, "set stop list products remaining amounts", Permission.CAN_EDIT_MENU);
            // Every amount is checked before any product is resolved, so one bad amount stops the
            // call before any lookups are made.
            foreach (var psa in stopListItems)
            {
                EditSessionWriter.CheckProductAmount(psa.RemainingAmount);
            }

            var pasas = stopListItems
                .Select(a => (GetProductSource(a.Product), a.ProductSize != null ? GetProductSizeSource(a.ProductSize) : null, a.RemainingAmount))
                .ToList();

            // A single item with an unsuitable size fails the entire batch, and nothing is sent to
            // the service.
            foreach (var psa in pasas)
            {
                if (!IsProductSizeInStopListApplicable(psa.Item1, psa.Item2))
                {
                    throw new ArgumentException("Product size '" + psa.Item2?.Name + "' not applicable to product '" + psa.Item1.Name + "'");
                }
            }

            Services.StopList.SetProductsAmounts(pasas, user);
        }

        /// <summary>
        /// Adding a product is done by setting its remaining amount to zero through the same
        /// service call that sets amounts.
        /// </summary>
        private static void AddProductToStopList(IUser user, ProductT product, ProductSizeT productSize)
        {
            EditSessionWriter.CheckPermission(user, "add product to stop list", Permission.CAN_EDIT_MENU);

            if (!IsProductSizeInStopListApplicable(product, productSize))
            {
                throw new ArgumentException("Product size '" + productSize?.Name + "' not applicable to product '" + product.Name + "'");
            }

            // Zero is the amount written for a newly added product, and it is the same value the
            // batch add uses.
            Services.StopList.SetProductAmount(product, 0, user, productSize);
        }

        /// <summary>
        /// The batch form of AddProductToStopList. Each item is mapped to a triple whose amount is
        /// 0M, so the shared SetProductsAmounts call can serve both adding and setting.
        /// </summary>
        private void AddProductsToStopList(IUser user, IReadOnlyList<(IProduct Product, IProductSize ProductSize)> stopListItems)
        {
            if (stopListItems.IsEmpty())
            {
                throw new ArgumentException("stopListItems cannot be empty.");
            }

            EditSessionWriter.CheckPermission(user,
                "add products to stop list",
                Permission.CAN_EDIT_MENU);

            var products = stopListItems
                .Select(psa => (GetProductSource(psa.Product), psa.ProductSize != null ? GetProductSizeSource(psa.ProductSize) : null, 0M))
                .ToList();

            // As in the batch setter, every size is checked before the single service call, so
            // either all items are written or an exception is thrown first.
            foreach (var psa in products)
            {
                if (!IsProductSizeInStopListApplicable(psa.Item1, psa.Item2))
                {
                    throw new ArgumentException("Product size '" + psa.Item2?.Name + "' not applicable to product '" + psa.Item1.Name + "'");
                }
            }

            Services.StopList.SetProductsAmounts(products, user);
        }

        /// <summary>
        /// Decides whether a size may be used with a product. A null size is always accepted. For
        /// example, with no size and a null scale, null?.Scale == null gives true, and with no size
        /// and a non-null scale the early return gives true. A non-null size is accepted only when
        /// its Scale equals the product's scale, so a sized item for a product without a scale is
        /// refused unless the size's own Scale is null too.
        /// </summary>
        private static bool IsProductSizeInStopListApplicable(ProductT product, ProductSizeT productSize)
        {
            // A null product is refused with ArgumentNullException here, so callers that build
            // messages from product.Name do so only for non-null products.
            if (product == null)
            {
                throw new ArgumentNullException("product");
            }

            // BEWARE: when this method is called, product scale of the given product might not be a fixed scale yet (it may still be null): in this case productSize should be null too, so true should be returned
            var productScale = Services.Products.GetProductScale(product);
            if (productSize == null && productScale != null)
            {
                return true;
            }

            // For a null size this comparison yields true, because both sides are null. Only the
            // early return above handles a null size combined with a non-null scale.
            return productSize?.Scale == productScale;
        }
    }
}
