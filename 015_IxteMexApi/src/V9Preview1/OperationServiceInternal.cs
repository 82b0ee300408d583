/*
 * Private helpers of the operation service: cash register device commands, stop list queries and
 * edits, credential calls, and host and terminal lookup. Each cash register helper first checks
 * the fiscal command permission, then holds a cafe session on the register for the whole call,
 * throwing CafeSessionException when none can be taken. Inside the session it calls the cash
 * server service and converts a successful result to the API type; anything else becomes an
 * external operation failure. Stop list edits check menu editing rights and that the product size
 * fits the product's scale before writing an amount. CheckStopListProductsSellingRestrictions
 * validates requested amounts, computes how far each exceeds the stop list remainder, and turns
 * the overdrafts into a selling verdict for the user.
 */
namespace IxteMex.Api.V9Preview1
{
    using Editors;
    using Exceptions;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.AgentTasks;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Localization;
    using IxteMex.Api.Data.Orders;
    using IxteMex.Api.Extensions;
    using IxteMex.Api.Ipc;
    using IxteMex.Api.V9Preview1.Data;
    using IxteMex.Api.V9Preview1.Extensions;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Reactive.Disposables;

    using CashRegisterStatus = IxteMex.Api.Data.Device.Results.CashRegisterStatus;
    using CashRegisterStatusField = IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField;
    using CheckFfd12MarkingResult = IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult;
    using ChequeSale = IxteMex.Api.Data.Device.Tasks.ChequeSale;
    using CommandExecute = IxteMex.Api.Data.Device.Tasks.CommandExecute;
    using DirectIoResult = IxteMex.Api.Data.Device.Results.DirectIoResult;
    using HostTerminalSettings = IxteMex.Api.V9Preview1.Data.Organization.HostTerminalSettings;
    using ICredentials = IxteMex.Api.Data.Security.ICredentials;
    using IHostTerminalSettings = IxteMex.Api.Data.Organization.IHostTerminalSettings;
    using Permission = Brarovo.Data.Permission;
    using ProductAndSize = IxteMex.Api.Data.Assortment.ProductAndSize;
    using QueryInfoResult = IxteMex.Api.Data.Device.Results.QueryInfoResult;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// The permission check runs before the empty-fields test, so a user without rights is
        /// rejected even for an empty request. With no fields requested, an empty status is
        /// returned without taking a session or contacting the register.
        /// </summary>
        private static CashRegisterStatus GetCashRegisterStatus(IUser user, ICashRegister cashRegister, IReadOnlyList<CashRegisterStatusField> statusFields)
        {
            CheckCashregisterOperationPermission(user);
            if (EnumerableEx.IsEmpty(statusFields))
            {
                return new CashRegisterStatus();
            }
            // The session is disposed when the using block ends, which releases the register on
            // every path, including the thrown exceptions below; a null session is treated as the
            // register being blocked by other cash operations.
            using (var session = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (session == null)
                {
                    throw new CafeSessionException("Cannot get cash register status because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }
                var result = Services.CashRegister.GetCashRegisterStatus(
                    cashRegister,
                    user,
                    statusFields.Select(f => f.ConvertToBrarovo()).ToList());
                // A successful result of an unexpected runtime type is not converted; it falls
                // through to the same failure exception as an unsuccessful result.
                if (result.Success)
                {
                    var status = result as CashServer.Services.Data.Device.CashRegisterStatus;
                    if (status != null)
                    {
                        return status.ConvertToApi();
                    }
                }

                throw GetExternalOperationFailedException(result, string.Format("Cannot get CashRegisterStatus for cash register with id {0}", cashRegister.Id));
            }
        }

        /// <summary>
        /// Follows the same permission, session, call and cast sequence as GetCashRegisterStatus,
        /// but with no request fields and no early return.
        /// </summary>
        private static QueryInfoResult GetQueryInfo(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);
            using (var session = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (session == null)
                {
                    throw new CafeSessionException("Cannot get queryInfo because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }
                var result = Services.CashRegister.GetQueryInfo(cashRegister);
                if (result.Success)
                {
                    var status = result as Brarovo.Data.QueryInfoResult;
                    if (status != null)
                    {
                        return status.ConvertToApi();
                    }
                }

                throw GetExternalOperationFailedException(result, string.Format("Cannot get queryInfoResult for cash register with id {0}", cashRegister.Id));
            }
        }

        /// <summary>
        /// The API command is converted and wrapped in a DirectIoTask together with the register id
        /// and the user; the user is also passed separately to the DirectIo call.
        /// </summary>
        private static DirectIoResult CashRegisterDirectIO(IUser user, ICashRegister cashRegister, CommandExecute command)
        {
            CheckCashregisterOperationPermission(user);
            using (var session = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (session == null)
                {
                    throw new CafeSessionException("Cannot get directIO result because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }
                var task = new DirectIoTask(cashRegister.Id, user, command.ConvertToBrarovo());
                var result = Services.CashRegister.DirectIo(cashRegister, task, user);
                if (result.Success)
                {
                    var status = result as CashServer.Services.Data.AgentTasks.DirectIoResult;
                    if (status != null)
                    {
                        return status.ConvertToApi();
                    }
                }

                throw GetExternalOperationFailedException(result, string.Format("Cannot get directIO for cash register with id {0}", cashRegister.Id));
            }
        }

        /// <summary>
        /// Unlike the query helpers, start and stop report failure as a boolean plus an error
        /// string, so the error text is embedded directly in the exception message.
        /// </summary>
        private static void CashRegisterStart(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);
            using (var session = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (session == null)
                {
                    throw new CafeSessionException("Cannot start because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }
                string error;
                // The third argument is passed as false; the out error is only read when Start
                // returns false.
                if (!Services.Hardware.Start(cashRegister.Id, out error, false))
                {
                    throw new ExternalOperationFailedException(string.Format("Cannot start cash register with id {0}. Error = {1}", cashRegister.Id, error));
                }
            }
        }

        /// <summary>
        /// Same shape as CashRegisterStart, using Hardware.Stop with the same false flag.
        /// </summary>
        private static void CashRegisterStop(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);
            using (var session = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (session == null)
                {
                    throw new CafeSessionException("Cannot stop because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }
                string error;
                if (!Services.Hardware.Stop(cashRegister.Id, out error, false))
                {
                    throw new ExternalOperationFailedException(string.Format("Cannot stop cash register with id {0}. Error = {1}", cashRegister.Id, error));
                }
            }
        }

        /// <summary>
        /// The sale cheque is converted to cash server form and sent inside a
        /// CheckFfd12MarkingTask; only a successful result of the expected runtime type is
        /// converted back.
        /// </summary>
        private static CheckFfd12MarkingResult CheckFfd12Marking(IUser user, ICashRegister cashRegister, ChequeSale chequeSale)
        {
            CheckCashregisterOperationPermission(user);
            using (var session = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (session == null)
                {
                    throw new CafeSessionException("Cannot get CheckFfd12Markingresult because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }
                var task = new CheckFfd12MarkingTask(cashRegister.Id, user, chequeSale.ConvertToBrarovo());
                var result = Services.CashRegister.CheckFfd12Marking(cashRegister, task, user);
                if (result.Success)
                {
                    var status = result as CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult;
                    if (status != null)
                    {
                        return status.ConvertToApi();
                    }
                }

                throw GetExternalOperationFailedException(result, string.Format("Cannot get CheckFfd12Markingresult for cash register with id {0}", cashRegister.Id));
            }
        }
       
        /// <summary>
        /// Shared by all six cash register helpers above; the action text is passed to
        /// CheckPermission together with the permission to execute fiscal register commands.
        /// </summary>
        private static void CheckCashregisterOperationPermission(IUser user)
        {
            EditSessionWriter.CheckPermission(user, "perform cash register operation", Permission.CAN_EXECUTE_FISCAL_REGISTER_COMMANDS);
        }
        
        /// <summary>
        /// One Projector converts every stop list key to API objects, and a null size stays null.
        /// If two entries projected to equal ProductAndSize keys, ToDictionary would throw
        /// ArgumentException.
        /// </summary>
        private static Dictionary<ProductAndSize, decimal> GetStopListProductsRemainingAmounts()
        {
            var projector = new Projector();
            return
                Services.StopList.GetStopList()
                    .ToDictionary(
                        x =>
                        new ProductAndSize(
                            projector.CreateFrom(x.Key.Product),
                            x.Key.ProductSize == null ? null : projector.CreateFrom(x.Key.ProductSize)),
                        x => x.Value.Amount);
        }
        
        /// <summary>
        /// Asks the stop list whether a single unit (1m) of the product in this size can be sold.
        /// </summary>
        private static bool IsStopListProductSellingRestricted(IProduct product, IProductSize productSize)
        {
            return Services.StopList.IsInStopList(product, productSize, 1m);
        }

        private static void ClearStopList(IUser user)
        {
            EditSessionWriter.CheckPermission(user, "clear stop list", Permission.CAN_EDIT_MENU);
            Services.StopList.ClearStopList();
        }

        private static void RemoveProductFromStopList(IUser user, IProduct product, IProductSize productSize)
        {
            EditSessionWriter.CheckPermission(user, "remove product from stop list", Permission.CAN_EDIT_MENU);
            Services.StopList.RemoveProductFromStopList(product, productSize);
        }
        
        /// <summary>
        /// The amount is validated before the permission check, so an invalid amount is rejected
        /// first even for a user without menu rights.
        /// </summary>
        private static void SetStopListProductRemainingAmount(IUser user, IProduct product, IProductSize productSize, decimal amount)
        {
            EditSessionWriter.CheckProductAmount(amount);
            EditSessionWriter.CheckPermission(user, "set stop list product remaining amount", Permission.CAN_EDIT_MENU);
            if (!IsProductSizeInStopListApplicable(product, productSize))
            {
                throw new ArgumentException(
                    $"Product size \'{productSize?.Name}\' not applicable to product \'{product.Name}\'");
            }
            Services.StopList.SetProductAmount(
                product,
                amount,
                user,
                productSize);
        }

        /// <summary>
        /// Adding a product to the stop list is the same write as
        /// SetStopListProductRemainingAmount, with the remainder set to zero.
        /// </summary>
        private static void AddProductToStopList(IUser user, IProduct product, IProductSize productSize)
        {
            EditSessionWriter.CheckPermission(user, "add product to stop list", Permission.CAN_EDIT_MENU);
            if (!IsProductSizeInStopListApplicable(product, productSize))
            {
                throw new ArgumentException(
                    $"Product size \'{productSize?.Name}\' not applicable to product \'{product.Name}\'");
            }
            Services.StopList.SetProductAmount(
                product,
                Decimal.Zero,
                user,
                productSize);
        }

        /// <summary>
        /// A null product throws. A null size is accepted whether or not the product has a scale; a
        /// given size must carry exactly the product's scale. For example, a size on scale A fits a
        /// product on scale A but not one on scale B, and a size with a scale fits nothing when the
        /// product has no scale.
        /// </summary>
        private static bool IsProductSizeInStopListApplicable(IProduct product, IProductSize productSize)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            var scale = Services.Products.GetProductScale(product);
            if (productSize == null && scale != null)
            {
                return true;
            }
            return productSize?.Scale == scale;
        }

        /// <summary>
        /// Amounts must lie in the inclusive range 0.001 to 999.999; only the first out-of-range
        /// entry is reported, by its source product name and id, plus the size when there is one.
        /// </summary>
        private ProductsSellingRestrictions CheckStopListProductsSellingRestrictions(IUser user, Dictionary<ProductAndSize, decimal> productsAndAmount)
        {
            var incorrectAmountProducts =
                productsAndAmount.Where(
                    p => p.Value < 0.001m || p.Value > 999.999m)
                .ToList();
            if (incorrectAmountProducts.Count > 0)
            {
                var incorrectAmountProduct = GetProductSource(incorrectAmountProducts[0].Key.Product);
                if (incorrectAmountProducts[0].Key.ProductSize != null)
                {
                    var productSize = GetProductSizeSource(incorrectAmountProducts[0].Key.ProductSize);
                    throw new ConstraintViolationException("Invalid product '{0}' ({1}) amount '{2}' with size '{3}' ({4}). Amount must be between {5} and {6}.", incorrectAmountProduct.Name, incorrectAmountProduct.Id, incorrectAmountProducts[0].Value, productSize.Name, productSize.Id, 0.001m, 999.999m);    
                }
                throw new ConstraintViolationException("Invalid product '{0}' ({1}) amount '{2}'. Amount must be between {3} and {4}.", incorrectAmountProduct.Name, incorrectAmountProduct.Id, incorrectAmountProducts[0].Value, 0.001m, 999.999m);
            }
            
            // For each requested pair, the overdraft is the requested amount minus the stop list
            // remainder, computed both against the size-less entry and against the size-specific
            // entry. A missing remainder yields a null overdraft.
            var overdrafts = 
                productsAndAmount.Select(
                        pair =>
                        {
                            var res = pair.Key;
                            var inUse = pair.Value;
                            var amountCommon = Services.StopList.GetAmount(GetProductSource(pair.Key.Product), null);
                            var overdraftCommon = amountCommon == null ? null : (decimal?) (inUse - amountCommon);
                            // When the sized remainder is null, the lifted subtraction also gives
                            // null, so only the common overdraft can apply for that pair.
                            var overdraftSized = pair.Key.ProductSize == null ? null : 
                                 (inUse -
                                  Services.StopList.GetAmount(GetProductSource(pair.Key.Product),
                                      GetProductSizeSource(pair.Key.ProductSize)));

                            return new
                            {
                                productAndSize = res,
                                overdraftCommon = overdraftCommon,
                                overdraftSized = overdraftSized
                            };
                        })
                    .ToList();

            var resultOverdrafts = new Dictionary<ProductAndSize, decimal>();
            // Each pair contributes at most one entry, and a positive sized overdraft wins even
            // when the common one is larger. Example: request 5, common remainder 3, sized
            // remainder 4 gives sized overdraft 1 and records 1 under the product and size, not 2.
            // Null overdrafts compare as not greater than zero.
            foreach (var overdraft in overdrafts)
            {
                if (overdraft.overdraftSized > 0)
                {
                    resultOverdrafts[overdraft.productAndSize] = (decimal)overdraft.overdraftSized;
                }
                else if (overdraft.overdraftCommon > 0)
                {
                    // Common overdrafts are keyed by the product with a null size, so several
                    // sizes of one product overwrite the same key and the last pair processed
                    // wins.
                    resultOverdrafts[new ProductAndSize(overdraft.productAndSize.Product, null)] = (decimal)overdraft.overdraftCommon;
                }
            }

            return new ProductsSellingRestrictions(GetSellingPossibility(resultOverdrafts, user), resultOverdrafts);
        }

        /// <summary>
        /// No overdrafts means Allowed. Otherwise a user with menu editing rights gets Restricted
        /// and any other user gets NoRights.
        /// </summary>
        private static ProductsSellingPossibility GetSellingPossibility(Dictionary<ProductAndSize, decimal> overdrafts, IUser user)
        {
            if (overdrafts.Count <= 0)
            {
                return ProductsSellingPossibility.Allowed;
            }
            if (!user.Allowed(Permission.CAN_EDIT_MENU))
            {
                return ProductsSellingPossibility.NoRights;
            }
            return ProductsSellingPossibility.Restricted;
        }

        #region Constructors, destructors

        /// <summary>
        /// Initializes new instance of <see cref="OperationServiceInternal"/>.
        /// </summary>
        /// <param name="plugin">Plugin.</param>
        /// <param name="extensionPoint">Extension point.</param>
        /// <param name="lockedObjectsToken">Locked objects token.</param>
        /// <param name="isContinuous">If true, locks taken by continuous operations are tracked
        ///     and released when the service is disposed.</param>
        public OperationServiceInternal(IPluginHost plugin, ExtensionPoints extensionPoint,
            ILockedObjectsToken lockedObjectsToken, bool isContinuous = false)
        {
            // The plugin and the locked objects token are required, while extensionPoint is stored
            // without a check.
            if (plugin == null)
                throw new ArgumentNullException("plugin");
            if (lockedObjectsToken == null)
                throw new ArgumentNullException("lockedObjectsToken");
            this.plugin = plugin;
            this.extensionPoint = extensionPoint;
            this.lockedObjectsToken = lockedObjectsToken;
            // continuousLocks exists only for continuous services; otherwise it stays null, which
            // Dispose handles with the null-conditional call.
            if (isContinuous)
            {
                this.continuousLocks = new CompositeDisposable();
            }
        }

        public override void Dispose()
        {
            // The write lock serializes disposal with anything holding the read side of
            // disposingLock. Dispose returns early when Disposed is already set, so the continuous
            // locks are not disposed a second time.
            using (disposingLock.GetWriteLock())
            {
                if (Disposed)
                {
                    return;
                }

                base.Dispose();
                this.continuousLocks?.Dispose();
            }
        }
        #endregion

        #region Fields

        private IPluginHost plugin;

        private int editSessionCounter = int.MinValue;

        /// <summary>
        /// SupportsRecursion lets a thread that already holds this lock acquire it again instead of
        /// getting a LockRecursionException.
        /// </summary>
        private readonly ReaderWriterLockSlim disposingLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        #endregion

        #region Properties

        /// <summary>
        /// Reads ServiceFactory.Instance on every access instead of caching it in a field.
        /// </summary>
        private static IServiceFactory Services
        {
            get { return ServiceFactory.Instance; }
        }

        #endregion

        #region Methods

        #region Credentials

        /// <summary>
        /// Each credential helper delegates to the plugin's authentication service, passing
        /// authFailed along as its last argument.
        /// </summary>
        private ICredentials GetDefaultCredentials()
        {
            return plugin.Authentication.GetDefaultCredentials(authFailed);
        }

        private ICredentials AuthenticateByPin(string pin)
        {
            return plugin.Authentication.AuthenticateByPin(pin, authFailed);
        }

        private ICredentials AuthenticateByUser(IUser user, Guid clientId)
        {
            return plugin.Authentication.AuthenticateByUser(user, clientId, authFailed);
        }

        /// <summary>
        /// The user is looked up by the credentials' id alone, with noCredentials passed along.
        /// </summary>
        private IUser GetUser(ICredentials credentials)
        {
            return plugin.Authentication.GetUser(credentials.Id, noCredentials);
        }

        #endregion

        #region System things

        private static Guid GetHostAgentId()
        {
            return Services.Config.CashServerConfig.AgentId;
        }

        private static ITerminal GetHostTerminal()
        {
            return Services.LocalDevices.LocalTerminal;
        }

        /// <summary>
        /// The settings are built fresh on each call from the local terminal id; Culture and
        /// UICulture both take the current Localizer.Culture.
        /// </summary>
        private static IHostTerminalSettings GetHostTerminalSettings()
        {
            return new HostTerminalSettings(Services.LocalDevices.LocalTerminal.Id)
            {
                IsMainTerminal = Services.MainCash.IsMainCash,
                Culture = Localizer.Culture.ToApi(),
                UICulture = Localizer.Culture.ToApi(),
            };
        }

        private static IEnumerable<ITerminal> GetTerminals()
        {
            // Terminals whose AgentId is Guid.Empty are excluded, along with deleted ones.
            return Services.ServerEntities.GetAllNotDeleted<ITerminal>(x => x.AgentId != Guid.Empty);
        }

        private static IGroup GetHostTerminalsGroup()
        {
            return Services.Config.Group.Current;
        }

        private static IEnumerable<IPointOfSale> GetTerminalsGroupPointsOfSale(IGroup group)
        {
            return group.PointsOfSale;
        }

        private static IEnumerable<IRestaurantSection> GetTerminalsGroupRestaurantSections(IGroup group)
        {
            // Deleted restaurant sections are filtered out here, while points of sale are returned
            // unfiltered.
            return group.RestaurantSections.Where(rs => !rs.Deleted);
        }

        /// <summary>
        /// Combines three sources into one hash set: terminals whose agent runs a cash register of
        /// the group's points of sale, terminals of the group's non-deleted sections, and the main
        /// terminal when set. The set absorbs duplicates across the sources.
        /// </summary>
        private static IEnumerable<ITerminal> GetTerminalsGroupTerminals(IGroup group)
        {
            var agentIds = GetTerminalsGroupPointsOfSale(group)
                .Select(pos => pos.CashRegister)
                .Where(cr => cr != null)
                .ToHashSet(cr => cr.AgentId, GuidComparer.Default);
            var terminals = GetTerminals()
                .Where(i => agentIds.Contains(i.AgentId))
                .ToHashSet();
            terminals.AddRange(GetTerminalsGroupRestaurantSections(group).SelectMany(section => section.Terminals));
            if (group.MainTerminal != null)
            {
                terminals.Add(group.MainTerminal);
            }

            return terminals;
        }

        /// <summary>
        /// Returns null when no agent entity exists for the terminal's AgentId; otherwise returns
        /// the networking service's address for that agent.
        /// </summary>
        public string TryGetTerminalAddress(ITerminal terminal)
        {
            if (terminal == null)
            {
                throw new ArgumentNullException("terminal");
            }

            var agent = ServiceFactory.Instance.ServerEntities.TryGet<IAgent>(terminal.AgentId);
            if (agent != null)
            {
                return ServiceFactory.Instance.Networking.GetAgentAddress(agent);
            }

            return null;
        }

        private static IFrontCorporatedProperties GetHostRestaurant()
        {
            return Services.Config.CorporatedProps;
        }
        
        private static IDeliverySettings GetHostDeliverySettings()
        {
            return Services.Config.DeliverySettings;
        }

        #endregion

        #endregion
    }
}
