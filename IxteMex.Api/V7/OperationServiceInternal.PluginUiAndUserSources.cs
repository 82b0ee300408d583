/*
 * Adapts calls from plugins written against the V7 API onto the cash server's services: permission
 * checks, buttons on several screens, status bar items, a custom rounding handler, a before-print
 * handler, barcode lookup of products, and mapping API entities back to server entities. Each
 * registration method wraps the plugin's callback in a lambda handed to a registry from
 * ServiceProviderFactory, and returns the handle that registry gives back. Inside those lambdas,
 * objects from the server are turned into API objects with Data.Projector, and a PluginViewManager
 * (sometimes also an OperationService or PluginPrinter) is created for the one call and disposed
 * when the callback ends. Every registration is made under the plugin's Name. The Get and TryGet
 * source methods share one pattern: optional trace logging, a null check and a lookup of the
 * server entity by Id; Get throws when the entity is missing, while TryGet returns null.
 */
extern alias IxteMexApiV7;
using System;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using System.Xml.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Common;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMex.Api.V7.Extensions;
using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using IGroup = Brarovo.CashServer.Services.Data.IGroup;
using IOrder = IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IRestaurantSection = Brarovo.CashServer.Services.Data.IRestaurantSection;
using IRole = Brarovo.CashServer.Services.Data.IRole;
using ITable = Brarovo.CashServer.Services.Data.ITable;
using IUser = Brarovo.CashServer.Services.Data.IUser;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    using IReceiptPrinter = IxteMexApiV7::IxteMex.Api.Extensions.IReceiptPrinter;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Permissions

        /// <summary>
        /// Answers whether user may use the given permissions in the given check mode. It first
        /// rejects bad input, then deduplicates the codes and maps each one to a known Permission,
        /// and finally asks user.Allowed with the mode converted to the server's type.
        /// </summary>
        private bool CheckPermissions(
            IUser user,
            string[] permissionCodes,
            PermissionsCheckMode checkMode,
            IRole role)

        {
            // Null or empty code arrays fail before any lookup, so an empty array is an error here
            // rather than a trivially allowed check.
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            if (permissionCodes is null)
                throw new ArgumentNullException(nameof(permissionCodes));
            if (permissionCodes.Length == 0)
                throw new InvalidOperationException("Permission codes array is empty");

            // Deduplication keeps the count check below honest: without it, ["A","A"] would match
            // only one Permission, and 1 < 2 would wrongly report a missing code.
            permissionCodes = permissionCodes.Distinct().ToArray();

            // Matching is exact string equality against each known Permission's Code.
            var permissions = Permission.VALUES.Where(p => permissionCodes.Contains(p.Code)).ToArray();
            // For example, codes ["A","B"] where only "A" exists give one match; 1 < 2, so the
            // exception message lists "B".
            if (permissions.Length < permissionCodes.Length)
                throw new ArgumentException("Permissions not found: " + permissionCodes.Except(permissions.Select(p => p.Code)).Join(", "), nameof(permissionCodes));

            return user.Allowed(role, checkMode.ToBrarovoType(), permissions);
        }

        #endregion

        #region UI

        /// <summary>
        /// Adds a legacy button to the plugins menu. On each press a new printer and view manager
        /// are created, passed to callback together, and disposed when the callback returns or
        /// throws.
        /// </summary>
        private IDisposable AddButtonToPluginsMenu(
            string caption,
            Action<(IViewManager, IReceiptPrinter)> callback)
            => ServiceProviderFactory
                .Integrations
                .PluginsMenuButtons
                .AddLegacy(
                    plugin.Name,
                    caption,
                    (_, changeMessage) =>
                    {
                        // The using blocks nest, so viewManager is disposed before printer.
                        using (var printer = new PluginPrinter(null))
                        using (var viewManager = new PluginViewManager(changeMessage))
                            callback((viewManager, printer));

                        // The legacy handler's return value is always null here; nothing from the
                        // callback is returned to the menu.
                        return null;
                    },
                    null);

        /// <summary>
        /// Adds a legacy button to the closed order screen. The two items of the screen's tuple are
        /// projected into the API order and the API cash register info before the callback runs,
        /// and iconGeometry is passed to the registry unchanged.
        /// </summary>
        private IDisposable AddButtonToClosedOrderScreen(
            string caption,
            Action<(IViewManager, IOrder, ICashRegisterInfo)> callback,
            string iconGeometry)
        {
            return ServiceProviderFactory
                .Integrations
                .ClosedOrderScreenButtons
                .AddLegacy(
                    plugin.Name,
                    caption,
                    (x, changeMessage) =>
                    {
                        // One projector serves both projections within a single press.
                        var projector = new Data.Projector();
                        using (var viewManager = new PluginViewManager(changeMessage))
                            callback((viewManager, projector.CreateFrom(x.Item1), projector.CreateFrom(x.Item2)));

                        return null;
                    },
                    iconGeometry);
        }

        /// <summary>
        /// Adds a legacy button to the products return screen. The Guid from the screen reaches the
        /// callback unchanged, and only the cash register part is projected.
        /// </summary>
        private IDisposable AddButtonToProductsReturnScreen(
            string caption,
            Action<(IViewManager, Guid, ICashRegisterInfo)> callback)
        {
            return ServiceProviderFactory
                .Integrations
                .ProductsReturnScreenButtons
                .AddLegacy(
                    plugin.Name,
                    caption,
                    (x, changeMessage) =>
                    {
                        using (var viewManager = new PluginViewManager(changeMessage))
                            callback((viewManager, x.Item1, new Data.Projector().CreateFrom(x.Item2)));

                        return null;
                    },
                    null);
        }

        /// <summary>
        /// Adds a legacy button to the order edit screen. It builds an OperationService over the
        /// plugin, the extension point and the screen's second item, so the callback can act on the
        /// order, then disposes it.
        /// </summary>
        private IDisposable AddButtonToOrderEditScreen(
            string caption,
            Action<(IOrder, IOperationService, IViewManager)> callback,
            string iconGeometry)
        {
            return ServiceProviderFactory
                .Integrations
                .OrderEditScreenButtons
                .AddLegacy(
                    plugin.Name,
                    caption,
                    (x, changeMessage) =>
                    {
                        // The OperationService lives only for the length of the callback, so a
                        // plugin must not keep it for later use.
                        using (var operationService = new OperationService(plugin, extensionPoint, x.Item2))
                        using (var viewManager = new PluginViewManager(changeMessage))
                            callback((new Data.Projector().CreateFrom(x.Item1), operationService, viewManager));

                        return null;
                    },
                    iconGeometry);
        }

        /// <summary>
        /// Adds a button to the payment screen with an initial checked and enabled state, using Add
        /// rather than AddLegacy. The registry's (Guid, IDisposable) result is returned, and that
        /// Guid is what UpdatePaymentScreenButtonState expects.
        /// </summary>
        private (Guid buttonId, IDisposable disposable) AddButtonToPaymentScreen(
            string caption,
            bool isChecked,
            bool isEnabled,
            Action<(IOrder, IOperationService, IViewManager, (Guid WindowId, string ButtonId, bool IsChecked, string PayType))> callback,
            string iconGeometry)
        {
            return ServiceProviderFactory
                .Integrations
                .PaymentScreenButtons
                .Add(
                    plugin.Name,
                    caption,
                    isChecked,
                    isEnabled,
                    (x, parameters, changeMessage) =>
                    {
                        using (var operationService = new OperationService(plugin, extensionPoint, x.Item2))
                        using (var viewManager = new PluginViewManager(changeMessage))
                            callback((new Data.Projector().CreateFrom(x.Item1), operationService, viewManager, parameters));

                        // This registry expects a Unit result, not a null object.
                        return Unit.Default;
                    },
                    iconGeometry);
        }

        /// <summary>
        /// Forwards a state change for a payment screen button to ApplyButtonState. Each optional
        /// argument defaults to null and is passed through as given.
        /// </summary>
        private static void UpdatePaymentScreenButtonState(
            Guid buttonId,
            string? caption = null,
            bool? isChecked = null,
            bool? isEnabled = null,
            string? iconGeometry = null)
            => ServiceProviderFactory.Integrations.PaymentScreenButtons.ApplyButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);

        /// <summary>
        /// Registers a status bar item at the given rank and width rate, sets its first status, and
        /// returns the item itself as the disposable handle.
        /// </summary>
        private IDisposable AddStatusBarInfo(
            string text,
            bool isError,
            byte rank,
            double widthRate)
        {
            // Text is capped at 255 characters, so 300 characters keep only the first 255. text
            // must not be null, because Length is read without a check.
            if (text.Length > 255)
                text = text.Substring(0, 255);

            var statusBarItem = Services.StatusBar.RegisterStatusBar(rank, widthRate);
            statusBarItem.ChangeStatus(text, isError);

            return statusBarItem;
        }

        #endregion

        #region Orders

        /// <summary>
        /// Registers the plugin's rounding function through TryRegisterCustomRoundingHandler. The
        /// function's decimal becomes Maybe.Return, and any exception it throws becomes Maybe.Empty
        /// after a warning is logged.
        /// </summary>
        private IDisposable RegisterCustomRoundingHandler(
            Func<IOrder, decimal> handler)
        {
            var result = ServiceProviderFactory
                .Integrations
                .TryRegisterCustomRoundingHandler(x =>
                {
                    var projector = new Data.Projector();
                    // The first item may be a finished order entity or a builder; a builder is
                    // first converted with ToBaseOrder. Anything else fails this cast, which is
                    // outside the try below, so that exception is not caught there.
                    var orderEntity = (x.Item1 as IBaseOrderEntity) ?? ((IBaseOrderBuilder) x.Item1).ToBaseOrder();
                    // The order passed to the plugin is projected from the entity together with
                    // the other three items of the tuple.
                    var order = projector.CreateFrom(orderEntity, x.Item2, x.Item3, x.Item4);

                    try
                    {
                        return Maybe<decimal>.Return(handler(order));
                    }
                    catch (Exception e)
                    {
                        // The warning carries the order number, the Id and the full exception, so
                        // a failing handler can be traced to a single order.
                        Log.Warn($"Custom rounding handler provided by plugin “{plugin.Name}” thrown an exception for order #{orderEntity.Number} ({orderEntity.Id}): {e}");
                        return Maybe<decimal>.Empty;
                    }
                },
                plugin.Name);

            // A null result from the registry is turned into an exception, so callers either get a
            // working handle or a failure.
            if (result == null)
                throw new InvalidOperationException("Custom rounding handler has already been registered.");

            return result;
        }

        #endregion

        #region Devices

        /// <summary>
        /// Registers a hook that runs before a document is printed. The plugin sees the device id
        /// and a Document wrapping the markup, and may return text to add before or after the
        /// document, or cancel printing.
        /// </summary>
        private IDisposable RegisterBeforePrintDocumentHandler(
            Func<(Guid, IxteMexApiV7::IxteMex.Api.Data.Print.Document), IxteMexApiV7::IxteMex.Api.Data.Cheques.TextDocumentExtensions> handler)
        {
            return ServiceProviderFactory.DevicesIntegrations.RegisterBeforePrintDocumentHandler(
                (Guid printingDeviceId, XElement documentMarkup) =>
                {
                    try
                    {
                        var document = new IxteMexApiV7::IxteMex.Api.Data.Print.Document { Markup = documentMarkup };
                        var settings = handler.Invoke((printingDeviceId, document));
                        // A null result, or one with both parts null, means no extensions and
                        // returns null. If only BeforeDocument is set, the method continues and
                        // AfterDocument is passed as null.
                        if (settings?.BeforeDocument == null && settings?.AfterDocument == null)
                            return null;

                        Log.Info($"BeforePrintDocumentHandler of the “{plugin.Name}” plugin added extensions for printing on device {printingDeviceId}");
                        return new Brarovo.CashServer.Services.Data.TextDocumentExtensions(settings.BeforeDocument, settings.AfterDocument);
                    }
                    catch (OperationCanceledException)
                    {
                        Log.Info($"BeforePrintDocumentHandler of the “{plugin.Name}” plugin canceled printing on device {printingDeviceId}");
                        // A plain rethrow keeps the cancellation's type and stack, so the printing
                        // side still sees an OperationCanceledException.
                        throw;
                    }
                    catch (Exception e)
                    {
                        Log.Warn($"BeforePrintDocumentHandler of the “{plugin.Name}” plugin failed printing on device {printingDeviceId}", e);
                        // Other failures are rethrown as BrarovoException carrying only the message;
                        // the full exception is kept in the warning logged above.
                        throw new BrarovoException(e.Message);
                    }
                });
        }

        #endregion

        #region Products

        /// <summary>
        /// Finds a product whose barcode list has an entry whose First contains barcode as a
        /// substring, so "123" also matches "0012345". When several match, the first in the order
        /// returned wins; with no match the result is null. includeDeleted chooses between GetAll
        /// and GetAllNotDeleted.
        /// </summary>
        private static IProduct? GetProductByBarcode(string barcode, bool includeDeleted)
        {
            return includeDeleted
                ? Services.ServerEntities.GetAll<IProduct>(x => x.Barcodes.Any(b => b.First.Contains(barcode))).FirstOrDefault()
                : Services.ServerEntities.GetAllNotDeleted<IProduct>(x => x.Barcodes.Any(b => b.First.Contains(barcode))).FirstOrDefault();
        }

        #endregion

        #region GetEntitySource

        /// <summary>
        /// Maps an API user to the server user with the same Id. A null argument throws
        /// ArgumentNullException, and a missing user throws EntityNotFoundException. The other Get
        /// methods below follow the same pattern.
        /// </summary>
        internal IUser GetUserSource(IxteMexApiV7::IxteMex.Api.Data.Security.IUser user)
        {
            // The trace check is read once and reused. A correlation id is only generated when
            // tracing is on, and the same id appears in the start and end lines so the two can be
            // paired.
            var loggingTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var correlationId = loggingTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // The start line uses user?.Id and is written before the null check, so a null user is
            // still logged before the exception.
            if (loggingTraceEnabled)
                Log.Trace($"Start method GetUserSource from plugin “{plugin.Name}” with user=\"{user?.Id}\" ({correlationId})");

            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // The exception names the API interface type, not the server type, so the plugin sees
            // its own terms.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(user.Id)
                ?? throw new EntityNotFoundException(user.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Security.IUser));

            if (loggingTraceEnabled)
                Log.Trace($"End method GetUserSource from plugin “{plugin.Name}” with {entity} ({correlationId})");
            return entity;
        }

        /// <summary>
        /// Same lookup as GetUserSource, but a missing user returns null. A null argument still
        /// throws.
        /// </summary>
        internal IUser? TryGetUserSource(IxteMexApiV7::IxteMex.Api.Data.Security.IUser user)
        {
            var loggingTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var correlationId = loggingTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (loggingTraceEnabled)
                Log.Trace($"Start method TryGetUserSource from plugin “{plugin.Name}” with user=\"{user?.Id}\" ({correlationId})");

            if (user == null)
                throw new ArgumentNullException(nameof(user));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(user.Id);

            if (loggingTraceEnabled)
                Log.Trace($"End method TryGetUserSource from plugin “{plugin.Name}” with {entity} ({correlationId})");
            return entity;
        }

        /// <summary>
        /// Maps an API role to the server role by Id, throwing EntityNotFoundException when none
        /// exists.
        /// </summary>
        internal IRole GetRoleSource(IxteMexApiV7::IxteMex.Api.Data.Security.IRole role)
        {
            var loggingTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var correlationId = loggingTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (loggingTraceEnabled)
                Log.Trace($"Start method GetRoleSource from plugin “{plugin.Name}” with role=\"{role?.Id}\" ({correlationId})");

            if (role == null)
                throw new ArgumentNullException(nameof(role));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IRole>(role.Id)
                ?? throw new EntityNotFoundException(role.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Security.IRole));

            if (loggingTraceEnabled)
                Log.Trace($"End method GetRoleSource from plugin “{plugin.Name}” with {entity} ({correlationId})");
            return entity;
        }

        /// <summary>
        /// Role lookup that returns null when not found. A null argument still throws
        /// ArgumentNullException.
        /// </summary>
        internal IRole? TryGetRoleSource(IxteMexApiV7::IxteMex.Api.Data.Security.IRole role)
        {
            var loggingTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var correlationId = loggingTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (loggingTraceEnabled)
                Log.Trace($"Start method TryGetRoleSource from plugin “{plugin.Name}” with role=\"{role?.Id}\" ({correlationId})");

            if (role == null)
                throw new ArgumentNullException(nameof(role));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IRole>(role.Id);

            if (loggingTraceEnabled)
                Log.Trace($"End method TryGetRoleSource from plugin “{plugin.Name}” with {entity} ({correlationId})");
            return entity;
        }

        /// <summary>
        /// Maps an API table to the server table by Id, throwing EntityNotFoundException when none
        /// exists.
        /// </summary>
        internal ITable GetTableSource(IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable table)
        {
            var loggingTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var correlationId = loggingTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (loggingTraceEnabled)
                Log.Trace($"Start method GetTableSource from plugin “{plugin.Name}” with table=\"{table?.Id}\" ({correlationId})");

            if (table == null)
                throw new ArgumentNullException(nameof(table));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<ITable>(table.Id)
                ?? throw new EntityNotFoundException(table.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable));

            if (loggingTraceEnabled)
                Log.Trace($"End method GetTableSource from plugin “{plugin.Name}” with {entity} ({correlationId})");
            return entity;
        }

        /// <summary>
        /// Table lookup that returns null when not found. A null argument still throws.
        /// </summary>
        internal ITable? TryGetTableSource(IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable table)
        {
            var loggingTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var correlationId = loggingTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (loggingTraceEnabled)
                Log.Trace($"Start method TryGetTableSource from plugin “{plugin.Name}” with table=\"{table?.Id}\" ({correlationId})");

            if (table == null)
                throw new ArgumentNullException(nameof(table));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<ITable>(table.Id);

            if (loggingTraceEnabled)
                Log.Trace($"End method TryGetTableSource from plugin “{plugin.Name}” with {entity} ({correlationId})");
            return entity;
        }

        /// <summary>
        /// Maps an API restaurant section to the server section by Id, throwing
        /// EntityNotFoundException when none exists.
        /// </summary>
        internal IRestaurantSection GetRestaurantSectionSource(IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection)
        {
            var loggingTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var correlationId = loggingTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (loggingTraceEnabled)
                Log.Trace($"Start method GetRestaurantSectionSource from plugin “{plugin.Name}” with restaurantSection=\"{restaurantSection?.Id}\" ({correlationId})");

            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSection>(restaurantSection.Id)
                ?? throw new EntityNotFoundException(restaurantSection.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.IRestaurantSection));

            if (loggingTraceEnabled)
                Log.Trace($"End method GetRestaurantSectionSource from plugin “{plugin.Name}” with {entity} ({correlationId})");
            return entity;
        }

        /// <summary>
        /// Restaurant section lookup that returns null when not found. A null argument still
        /// throws.
        /// </summary>
        internal IRestaurantSection? TryGetRestaurantSectionSource(IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection)
        {
            var loggingTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var correlationId = loggingTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (loggingTraceEnabled)
                Log.Trace($"Start method TryGetRestaurantSectionSource from plugin “{plugin.Name}” with restaurantSection=\"{restaurantSection?.Id}\" ({correlationId})");

            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSection>(restaurantSection.Id);

            if (loggingTraceEnabled)
                Log.Trace($"End method TryGetRestaurantSectionSource from plugin “{plugin.Name}” with {entity} ({correlationId})");
            return entity;
        }

        /// <summary>
        /// Maps an API terminals group to the server's IGroup by the same Id.
        /// </summary>
        internal IGroup GetTerminalsGroupSource(ITerminalsGroup terminalsGroup)
        {
            var loggingTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var correlationId = loggingTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (loggingTraceEnabled)
                Log.Trace($"Start method GetTerminalsGroupSource from plugin “{plugin.Name}” with terminalsGroup=\"{terminalsGroup?.Id}\" ({correlationId})");

            if (terminalsGroup == null)
                throw new ArgumentNullException(nameof(terminalsGroup));

            // The lookup uses the server IGroup type, but the exception reports ITerminalsGroup,
            // the type the plugin passed in.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IGroup>(terminalsGroup.Id)
                ?? throw new EntityNotFoundException(terminalsGroup.Id, typeof(ITerminalsGroup));

            if (loggingTraceEnabled)
                Log.Trace($"End method GetTerminalsGroupSource from plugin “{plugin.Name}” with {entity} ({correlationId})");
            return entity;
        }

        /// <summary>
        /// Terminals group lookup that returns null when no IGroup has that Id. A null argument
        /// still throws.
        /// </summary>
        internal IGroup? TryGetTerminalsGroupSource(ITerminalsGroup terminalsGroup)
        {
            var loggingTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var correlationId = loggingTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (loggingTraceEnabled)
                Log.Trace($"Start method TryGetTerminalsGroupSource from plugin “{plugin.Name}” with terminalsGroup=\"{terminalsGroup?.Id}\" ({correlationId})");

            if (terminalsGroup == null)
                throw new ArgumentNullException(nameof(terminalsGroup));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IGroup>(terminalsGroup.Id);

            if (loggingTraceEnabled)
                Log.Trace($"End method TryGetTerminalsGroupSource from plugin “{plugin.Name}” with {entity} ({correlationId})");
            return entity;
        }

        #endregion
    }
}
