extern alias IxteMexApiV7;
using System;
using System.Linq;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Print;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.UI;
using ButtonId = System.Guid;
using InternalButtonInfo = System.ValueTuple<System.Guid, string, bool, string>;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PluginUiAndUserSources.cs
        private (Guid id, IDisposable disposer) AddButtonToPaymentScreen(string caption, bool isChecked,
            bool isEnabled, Action<(IOrder order, IOperationService operationService, IViewManager viewManager, InternalButtonInfo buttonInfo)> callback, string iconGeometry)
        {
            // The registry hands back a button id together with a disposer; disposing it is how
            // the plugin removes its button.
            return ServiceProviderFactory.Integrations.PaymentScreenButtons.Add(
                plugin.Name,
                caption,
                isChecked,
                isEnabled,
                (x, buttonId, showError) =>
                {
                    // The plugin receives a projection built from the internal order and its
                    // context, not the internal order entity itself.
                    var order = x.Item1.CreateFrom(x.Item2);
                    // The button information is repacked field by field into InternalButtonInfo,
                    // keeping the same order: id, caption, checked flag, icon geometry.
                    var internalButtonInfo = new InternalButtonInfo(buttonId.Item1, buttonId.Item2,
                        buttonId.Item3, buttonId.Item4);
                    try
                    {
                        // Each click creates a new OperationService and a new ViewManager bound to
                        // the plugin's IDisposableOwner, so nothing is shared between clicks.
                        callback((order, new OperationService(),
                            new ViewManager(plugin.IDisposableOwner),
                            internalButtonInfo));
                        return default;
                    }
                    catch (Exception ex)
                    {
                        // A plugin exception is logged with the order number and id and then
                        // swallowed, so a failing click handler never breaks the payment screen;
                        // the click result is default in both branches.
                        Log.Warn(
                            $"Payment screen’s button click action provided by plugin “{plugin.Name}” thrown an exception for order #{x.Item1.Number} ({x.Item1.Id}): {ex}");
                        return default;
                    }
                },
                iconGeometry);
        }
#endif

        /// <summary>
        /// Null arguments mean "leave this property as it is", so a caller can change one property
        /// without resending the others.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PluginUiAndUserSources.cs
        private static void UpdatePaymentScreenButtonState(
            ButtonId buttonId,
            string caption = null,
            bool? isChecked = null,
            bool? isEnabled = null,
            string iconGeometry = null)
        {
            ServiceProviderFactory.Integrations.PaymentScreenButtons.ApplyButtonState(
                buttonId,
                caption,
                isChecked,
                isEnabled,
                iconGeometry);
        }
#endif

        /// <summary>
        /// Text is limited to 255 characters. For example, a 300-character message keeps its first
        /// 255 characters and the remaining 45 are dropped. A null text throws
        /// NullReferenceException on the length check.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PluginUiAndUserSources.cs
        private IDisposable AddStatusBarInfo(string text, bool isError, byte rank, double widthRate)
        {
            if (text.Length > 255)
            {
                text = text.Substring(0, 255);
            }
            // Rank and widthRate are passed to the status bar as given; no range check is done
            // here.
            var statusBarItem = Services.StatusBar.RegisterStatusBar(rank, widthRate);
            statusBarItem.ChangeStatus(text, isError);
            // The status bar item itself is returned as the disposer, so disposing it removes the
            // message from the status bar.
            return statusBarItem;
        }

        private IDisposable RegisterCustomRoundingHandler(Func<IOrder, decimal> handler)
        {
            // The handler is wrapped so that a plugin exception never reaches the rounding code:
            // it is logged and turned into Maybe<decimal>.Empty, which leaves the choice of
            // rounding to the rounding method itself.
            var disposer = ServiceProviderFactory.Integrations.TryRegisterCustomRoundingHandler(x =>
                {
                    var projector = new Data.Projector();
                    // The incoming order is either a finished order entity or an order builder; a
                    // builder is first converted with ToBaseOrder so the projector always receives
                    // an IBaseOrderEntity.
                    var order = x.Item1 is Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderEntity
                        ? orderEntity
                        : ((Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder)x.Item1).ToBaseOrder();
                    // The visual order is built outside the try block, so a failure while
                    // projecting the order is not caught here and propagates to the caller of the
                    // handler.
                    var visualOrder = projector.CreateFrom(order, x.Item2, x.Item3, x.Item4);
                    try
                    {
                        // The plugin's decimal result is returned from a lambda whose other branch
                        // yields Maybe<decimal>.Empty, so the value is passed on as a Maybe
                        // holding that decimal.
                        return handler(visualOrder);
                    }
                    catch (Exception ex)
                    {
                        Log.Warn($"Custom rounding handler provided by plugin “{plugin.Name}” thrown an exception for order #{order.Number} ({order.Id}): {ex}");
                        // NOTE: Пустой результат — плагин не может определить скидку/наценку для округления.
                        //       Решить, как именно округлить операцию — уже задача метода округления.
                        return Maybe<decimal>.Empty;
                    }
                },
                plugin.Name);
            // A null disposer means TryRegisterCustomRoundingHandler refused the registration
            // because another handler is already in place; only one custom rounding handler can be
            // active at a time.
            if (disposer == null)
            {
                throw new InvalidOperationException("Custom rounding handler has already been registered.");
            }
            // Disposing the returned object is the plugin's way to unregister its rounding
            // handler.
            return disposer;
        }

        private IDisposable RegisterBeforePrintDocumentHandler(Func<(Guid, Document), IxteMexApiV7::IxteMex.Api.Data.Cheques.TextDocumentExtensions> handler)
        {
            // Every exception from the plugin handler leaves this lambda: cancellation is rethrown
            // unchanged, and any other failure is rethrown as BrarovoException after logging.
            return ServiceProviderFactory.DevicesIntegrations.RegisterBeforePrintDocumentHandler((printingDeviceId, documentMarkup) =>
            {
                try
                {
                    var document = new Document {Markup = documentMarkup};
                    var extensions = handler((printingDeviceId, document));
                    // The plugin may return null or an object with both parts null; either case
                    // returns null, meaning the document is printed without extensions and nothing
                    // is logged.
                    if (extensions?.BeforeDocument == null && extensions?.AfterDocument == null)
                    {
                        return null;
                    }
                    Log.Info($"BeforePrintDocumentHandler of the “{plugin.Name}” plugin added extensions for printing on device {printingDeviceId}");
                    // The API-side extensions are copied into the cash server's own
                    // TextDocumentExtensions type, carrying the before and after parts in the same
                    // order.
                    return new Brarovo.CashServer.Services.Data.TextDocumentExtensions(extensions.BeforeDocument, extensions.AfterDocument);
                }
                catch (System.OperationCanceledException)
                {
                    Log.Info($"BeforePrintDocumentHandler of the “{plugin.Name}” plugin canceled printing on device {printingDeviceId}");
                    throw;
                }
                catch (Exception ex)
                {
                    Log.Warn($"BeforePrintDocumentHandler of the “{plugin.Name}” plugin failed printing on device {printingDeviceId}", ex);
                    // Only the message of the original exception is kept in the new
                    // BrarovoException; the full exception object is recorded in the warning log
                    // just above.
                    throw new BrarovoException(ex.Message);
                }
            });
        }

        private static Brarovo.CashServer.Services.Data.IProduct GetProductByBarcode(string barcode, bool includeDeleted)
        {
            // With includeDeleted the search also covers deleted products. In both branches, when
            // several products share the barcode, the first one the query returns is used, and
            // null is returned when none match.
            if (includeDeleted)
            {
                return Services.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IProduct>(p => p.Barcode == barcode).FirstOrDefault();
            }
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProduct>(p => p.Barcode == barcode).FirstOrDefault();
        }
#endif

        /// <summary>
        /// Возвращает связанный со слоем обработки данных пользователь
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <returns>Пользователь со слоя обработки данных</returns>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PluginUiAndUserSources.cs
        internal Brarovo.CashServer.Services.Data.IUser GetUserSource(IxteMexApiV7::IxteMex.Api.Data.Security.IUser user)
        {
            // The Get*Source methods below all follow the same rule: a null argument throws
            // ArgumentNullException, and an id with no matching entity throws
            // EntityNotFoundException carrying the API-side interface type.
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            // The lookup goes by Id alone; any other data on the plugin object is not checked
            // against the stored entity.
            var userEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(user.Id);
            if (userEntity == null)
            {
                throw new EntityNotFoundException(user.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Security.IUser));
            }
            return userEntity;
        }
#endif

        /// <summary>
        /// Возвращает связанного со слоем обработки данных пользователя или null, если не найден
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <returns>Пользователь со слоя обработки данных или null, если не найден</returns>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PluginUiAndUserSources.cs
        internal Brarovo.CashServer.Services.Data.IUser TryGetUserSource(IxteMexApiV7::IxteMex.Api.Data.Security.IUser user)
        {
            // The TryGet*Source methods below also reject a null argument, but they return null
            // instead of throwing when the id is not found.
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(user.Id);
        }
#endif

        /// <summary>
        /// Возвращает связанную со слоем обработки данных роль
        /// </summary>
        /// <param name="role">Роль</param>
        /// <returns>Роль со слоя обработки данных</returns>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PluginUiAndUserSources.cs
        internal Brarovo.CashServer.Services.Data.IRole GetRoleSource(IRole role)
        {
            if (role == null)
            {
                throw new ArgumentNullException("role");
            }

            var roleEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRole>(role.Id);
            if (roleEntity == null)
            {
                throw new EntityNotFoundException(role.Id, typeof(IRole));
            }
            return roleEntity;
        }
#endif

        /// <summary>
        /// Возвращает связанной со слоем обработки данных роль или null, если не найден
        /// </summary>
        /// <param name="role">Роль</param>
        /// <returns>Роль со слоя обработки данных или null, если не найден</returns>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PluginUiAndUserSources.cs
        internal Brarovo.CashServer.Services.Data.IRole TryGetRoleSource(IxteMexApiV7::IxteMex.Api.Data.Security.IRole role)
        {
            if (role == null)
            {
                throw new ArgumentNullException("role");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRole>(role.Id);
        }
#endif

        /// <summary>
        /// Возвращает связанный со слоем обработки данных стол
        /// </summary>
        /// <param name="table">Стол</param>
        /// <returns>Стол со слоя обработки данных</returns>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PluginUiAndUserSources.cs
        internal Brarovo.CashServer.Services.Data.ITable GetTableSource(IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            var tableEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(table.Id);
            if (tableEntity == null)
            {
                throw new EntityNotFoundException(table.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable));
            }
            return tableEntity;
        }
#endif

        /// <summary>
        /// Возвращает связанной со слоем обработки данных стол или null, если не найден
        /// </summary>
        /// <param name="table">Стол</param>
        /// <returns>Стол со слоя обработки данных или null, если не найден</returns>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PluginUiAndUserSources.cs
        internal Brarovo.CashServer.Services.Data.ITable TryGetTableSource(IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(table.Id);
        }
#endif

        /// <summary>
        /// Возвращает связанную со слоем обработки данных секцию столов
        /// </summary>
        /// <param name="restaurantSection">Секция столов</param>
        /// <returns>Секция столов со слоя обработки данных</returns>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PluginUiAndUserSources.cs
        internal Brarovo.CashServer.Services.Data.IRestaurantSection GetRestaurantSectionSource(IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection)
        {
            if (restaurantSection == null)
            {
                throw new ArgumentNullException("restaurantSection");
            }

            var restaurantSectionEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(restaurantSection.Id);
            if (restaurantSectionEntity == null)
            {
                throw new EntityNotFoundException(restaurantSection.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.IRestaurantSection));
            }
            return restaurantSectionEntity;
        }
#endif

        /// <summary>
        /// Возвращает связанной со слоем обработки данных секцию столов или null, если не найден
        /// </summary>
        /// <param name="restaurantSection">Секция столов</param>
        /// <returns>Секция столов со слоя обработки данных или null, если не найден</returns>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PluginUiAndUserSources.cs
        internal Brarovo.CashServer.Services.Data.IRestaurantSection TryGetRestaurantSectionSource(IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection)
        {
            if (restaurantSection == null)
            {
                throw new ArgumentNullException("restaurantSection");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(restaurantSection.Id);
        }
#endif

        /// <summary>
        /// Возвращает связанную со слоем обработки данных группу терминалов
        /// </summary>
        /// <param name="terminalsGroup">Группа терминалов</param>
        /// <returns>Группа терминалов со слоя обработки данных</returns>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PluginUiAndUserSources.cs
        internal Brarovo.CashServer.Services.Data.IGroup GetTerminalsGroupSource(ITerminalsGroup terminalsGroup)
        {
            if (terminalsGroup == null)
            {
                throw new ArgumentNullException("terminalsGroup");
            }

            // Terminal groups are stored as IGroup entities in the server entity store.
            var loyaltyProgramEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(terminalsGroup.Id);
            if (loyaltyProgramEntity == null)
            {
                throw new EntityNotFoundException(terminalsGroup.Id, typeof(ITerminalsGroup));
            }
            return loyaltyProgramEntity;
        }
#endif

        /// <summary>
        /// Возвращает связанной со слоем обработки данных группу терминалов или null, если не найден
        /// </summary>
        /// <param name="terminalsGroup">Группа терминалов</param>
        /// <returns>Группа терминалов со слоя обработки данных или null, если не найден</returns>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PluginUiAndUserSources.cs
        internal Brarovo.CashServer.Services.Data.IGroup TryGetTerminalsGroupSource(ITerminalsGroup terminalsGroup)
        {
            if (terminalsGroup == null)
            {
                throw new ArgumentNullException("terminalsGroup");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(terminalsGroup.Id);
        }
#endif

        /// <summary>
        /// Возвращает связанный со слоем обработки данных терминал
        /// </summary>
        /// <param name="terminal">Терминал</param>
        /// <returns>Терминал со слоя обработки данных</returns>
        internal Brarovo.CashServer.Services.Data.ITerminal GetTerminalSource(ITerminal terminal)
        {
            if (terminal == null)
            {
                throw new ArgumentNullException("terminal");
            }

            var terminalEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITerminal>(terminal.Id);
            if (terminalEntity == null)
            {
                throw new EntityNotFoundException(terminal.Id, typeof(ITerminal));
            }
            return terminalEntity;
        }

        /// <summary>
        /// Возвращает связанной со слоем обработки данных терминал или null, если не найден
        /// </summary>
        /// <param name="terminal">Терминал</param>
        /// <returns>Терминал со слоя обработки данных или null, если не найден</returns>
        internal Brarovo.CashServer.Services.Data.ITerminal TryGetTerminalSource(ITerminal terminal)
        {
            if (terminal == null)
            {
                throw new ArgumentNullException("terminal");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITerminal>(terminal.Id);
        }

        /// <summary>
        /// Возвращает связанную со слоем обработки данных концепцию
        /// </summary>
        /// <param name="conception">Концепция</param>
        /// <returns>Концепция со слоя обработки данных</returns>
        internal Brarovo.CashServer.Services.Data.IConception GetConceptionSource(IConception conception)
        {
            if (conception == null)
            {
                throw new ArgumentNullException("conception");
            }

            var conceptionEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IConception>(conception.Id);
            if (conceptionEntity == null)
            {
                throw new EntityNotFoundException(conception.Id, typeof(IConception));
            }
            return conceptionEntity;
        }

        /// <summary>
        /// Возвращает связанной со слоем обработки данных концепцию или null, если не найден
        /// </summary>
        /// <param name="conception">Концепция</param>
        /// <returns>Концепция со слоя обработки данных или null, если не найден</returns>
        internal Brarovo.CashServer.Services.Data.IConception TryGetConceptionSource(IConception conception)
        {
            if (conception == null)
            {
                throw new ArgumentNullException("conception");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IConception>(conception.Id);
        }

        /// <summary>
        /// Возвращает связанную со слоем обработки данных торговую точку
        /// </summary>
        /// <param name="pointOfSale">Торговая точка</param>
        /// <returns>Торговая точка со слоя обработки данных</returns>
        internal Brarovo.CashServer.Services.Data.IPointOfSale GetPointOfSaleSource(IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale pointOfSale)
        {
            if (pointOfSale == null)
            {
                throw new ArgumentNullException("pointOfSale");
            }

            var pointOfSaleEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(pointOfSale.Id);
            if (pointOfSaleEntity == null)
            {
                throw new EntityNotFoundException(pointOfSale.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale));
            }
            return pointOfSaleEntity;
        }

        /// <summary>
        /// Возвращает связанной со слоем обработки данных торговую точку или null, если не найден
        /// </summary>
        /// <param name="pointOfSale">Торговая точка</param>
        /// <returns>Торговая точка со слоя обработки данных или null, если не найден</returns>
        internal Brarovo.CashServer.Services.Data.IPointOfSale TryGetPointOfSaleSource(IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale pointOfSale)
        {
            if (pointOfSale == null)
            {
                throw new ArgumentNullException("pointOfSale");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(pointOfSale.Id);
        }

        /// <summary>
        /// Возвращает связанный со слоем обработки данных тип заказа
        /// </summary>
        /// <param name="orderType">Тип заказа</param>
        /// <returns>Тип заказа со слоя обработки данных</returns>
        internal Brarovo.CashServer.Services.Data.IOrderType GetOrderTypeSource(IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType orderType)
        {
            if (orderType == null)
            {
                throw new ArgumentNullException("orderType");
            }

            var orderTypeEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(orderType.Id);
            if (orderTypeEntity == null)
            {
                throw new EntityNotFoundException(orderType.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType));
            }
            return orderTypeEntity;
        }

        /// <summary>
        /// Возвращает связанный со слоем обработки данных тип заказа или null, если не найден
        /// </summary>
        /// <param name="orderType">Тип заказа</param>
        /// <returns>Тип заказа со слоя обработки данных или null, если не найден</returns>
        internal Brarovo.CashServer.Services.Data.IOrderType TryGetOrderTypeSource(IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType orderType)
        {
            if (orderType == null)
            {
                throw new ArgumentNullException("orderType");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(orderType.Id);
        }

        /// <summary>
        /// Возвращает связанный со слоем обработки данных товар
        /// </summary>
        /// <param name="product">Товар</param>
        /// <returns>Товар со слоя обработки данных</returns>
        internal Brarovo.CashServer.Services.Data.IProduct GetProductSource(IProduct product)
        {
            if (product == null)
            {
                throw new ArgumentNullException("product");
            }

            var productEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(product.Id);
            if (productEntity == null)
            {
                throw new EntityNotFoundException(product.Id, typeof(IProduct));
            }
            return productEntity;
        }

        /// <summary>
        /// Возвращает связанной со слоем обработки данных товар или null, если не найден
        /// </summary>
        /// <param name="product">Товар</param>
        /// <returns>Товар со слоя обработки данных или null, если не найден</returns>
        internal Brarovo.CashServer.Services.Data.IProduct TryGetProductSource(IProduct product)
        {
            if (product == null)
            {
                throw new ArgumentNullException("product");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(product.Id);
        }

        /// <summary>
        /// Возвращает связанную со слоем обработки данных категорию товаров
        /// </summary>
        /// <param name="productGroup">Категория товаров</param>
        /// <returns>Категория товаров со слоя обработки данных</returns>
        internal Brarovo.CashServer.Services.Data.IProductGroup GetProductGroupSource(IProductGroup productGroup)
        {
            if (productGroup == null)
            {
                throw new ArgumentNullException("productGroup");
            }

            var productGroupEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(productGroup.Id);
            if (productGroupEntity == null)
            {
                throw new EntityNotFoundException(productGroup.Id, typeof(IProductGroup));
            }
            return productGroupEntity;
        }

        /// <summary>
        /// Возвращает связанной со слоем обработки данных категорию товаров или null, если не найден
        /// </summary>
        /// <param name="productGroup">Категория товаров</param>
        /// <returns>Категория товаров со слоя обработки данных или null, если не найден</returns>
        internal Brarovo.CashServer.Services.Data.IProductGroup TryGetProductGroupSource(IProductGroup productGroup)
        {
            if (productGroup == null)
            {
                throw new ArgumentNullException("productGroup");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(productGroup.Id);
        }

        /// <summary>
        /// Возвращает связанную со слоем обработки данных категорию товаров (дополнительная группа)
        /// </summary>
        /// <param name="productCategory">Категория</param>
        /// <returns>Категория со слоя обработки данных</returns>
        internal Brarovo.CashServer.Services.Data.IProductCategory GetProductCategorySource(IProductCategory productCategory)
        {
            if (productCategory == null)
            {
                throw new ArgumentNullException("productCategory");
            }

            var productCategoryEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(productCategory.Id);
            if (productCategoryEntity == null)
            {
                throw new EntityNotFoundException(productCategory.Id, typeof(IProductCategory));
            }
            return productCategoryEntity;
        }

        /// <summary>
        /// Возвращает связанной со слоем обработки данных категорию товаров или null, если не найден
        /// </summary>
        /// <param name="productCategory">Категория</param>
        /// <returns>Категория со слоя обработки данных или null, если не найден</returns>
        internal Brarovo.CashServer.Services.Data.IProductCategory TryGetProductCategorySource(IProductCategory productCategory)
        {
            if (productCategory == null)
            {
                throw new ArgumentNullException("productCategory");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(productCategory.Id);
        }

        /// <summary>
        /// Возвращает связанную со слоем обработки данных шкалу товара
        /// </summary>
        /// <param name="productScale">Шкала товара</param>
        /// <returns>Шкала товара со слоя обработки данных</returns>
        internal Brarovo.CashServer.Services.Data.IProductScale GetProductScaleSource(IProductScale productScale)
        {
            if (productScale == null)
            {
                throw new ArgumentNullException("productScale");
            }

            var productScaleEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(productScale.Id);
            if (productScaleEntity == null)
            {
                throw new EntityNotFoundException(productScale.Id, typeof(IProductScale));
            }
            return productScaleEntity;
        }

        /// <summary>
        /// Возвращает связанной со слоем обработки данных шкалу товара или null, если не найден
        /// </summary>
        /// <param name="productScale">Шкала товара</param>
        /// <returns>Шкала товара со слоя обработки данных или null, если не найден</returns>
        internal Brarovo.CashServer.Services.Data.IProductScale TryGetProductScaleSource(IProductScale productScale)
        {
            if (productScale == null)
            {
                throw new ArgumentNullException("productScale");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(productScale.Id);
        }

        /// <summary>
        /// Возвращает связанный со слоем обработки данных размер порции товара
        /// </summary>
        /// <param name="productSize">Порция товара</param>
        /// <returns>Порция товара со слоя обработки данных</returns>
        internal Brarovo.CashServer.Services.Data.IProductSize GetProductSizeSource(IProductSize productSize)
        {
            if (productSize == null)
            {
                throw new ArgumentNullException("productSize");
            }

            var productSizeEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(productSize.Id);
            if (productSizeEntity == null)
            {
                throw new EntityNotFoundException(productSize.Id, typeof(IProductSize));
            }
            return productSizeEntity;
        }

        /// <summary>
        /// Возвращает связанной со слоем обработки данных размер порции товара или null, если не найден
        /// </summary>
        /// <param name="productSize">Порция товара</param>
        /// <returns>Порция товара со слоя обработки данных или null, если не найден</returns>
        internal Brarovo.CashServer.Services.Data.IProductSize TryGetProductSizeSource(IProductSize productSize)
        {
            if (productSize == null)
            {
                throw new ArgumentNullException("productSize");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(productSize.Id);
        }

        /// <summary>
        /// Возвращает связанный со слоем обработки данных шаблон блюда, группируемоего из компонентов
        /// </summary>
        /// <param name="compoundItemTemplate">Шаблон блюда, группируемоего из компонентов</param>
        /// <returns>Шаблон блюда, группируемоего из компонентов со слоя обработки данных</returns>
        internal Brarovo.CashServer.Services.Data.IModifierSchema GetCompoundItemTemplateSource(ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException("compoundItemTemplate");
            }

            // Compound item templates are stored as IModifierSchema entities, so the id is looked
            // up against modifier schemas.
            var compoundItemTemplateEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>(compoundItemTemplate.Id);
            if (compoundItemTemplateEntity == null)
            {
                throw new EntityNotFoundException(compoundItemTemplate.Id, typeof(ICompoundItemTemplate));
            }
            return compoundItemTemplateEntity;
        }

        /// <summary>
        /// Возвращает связанной со слоем обработки данных шаблон блюда, группируемоего из компонентов или null, если не найден
        /// </summary>
        /// <param name="compoundItemTemplate">Шаблон блюда, группируемоего из компонентов</param>
        /// <returns>Шаблон блюда, группируемоего из компонентов со слоя обработки данных или null, если не найден</returns>
        internal Brarovo.CashServer.Services.Data.IModifierSchema TryGetCompoundItemTemplateSource(ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException("compoundItemTemplate");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>(compoundItemTemplate.Id);
        }

        /// <summary>
        /// Возвращает связанный со слоем обработки данных вид удаления
        /// </summary>
        /// <param name="removalType">Вид удаления</param>
        /// <returns>Вид удаления со слоя обработки данных</returns>
        internal Brarovo.CashServer.Services.Data.IRemovalType GetRemovalTypeSource(IRemovalType removalType)
        {
            if (removalType == null)
            {
                throw new ArgumentNullException("removalType");
            }

            var removalTypeEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id);
            if (removalTypeEntity == null)
            {
                throw new EntityNotFoundException(removalType.Id, typeof(IRemovalType));
            }
            return removalTypeEntity;
        }

        /// <summary>
        /// Возвращает связанной со слоем обработки данных вид удаления или null, если не найден
        /// </summary>
        /// <param name="removalType">Вид удаления</param>
        /// <returns>Вид удаления со слоя обработки данных или null, если не найден</returns>
        internal Brarovo.CashServer.Services.Data.IRemovalType TryGetRemovalTypeSource(IRemovalType removalType)
        {
            if (removalType == null)
            {
                throw new ArgumentNullException("removalType");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id);
        }

        /// <summary>
        /// Возвращает связанный со слоем обработки данных заказ
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <returns>Заказ со слоя обработки данных</returns>
        internal Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity GetOrderSource(IOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            // Orders are read from FrontEntities, not ServerEntities, unlike the reference data
            // above; an order that is not present there throws even if it exists elsewhere.
            var orderEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id);
            if (orderEntity == null)
            {
                throw new EntityNotFoundException(order.Id, typeof(IOrder));
            }
            return orderEntity;
        }

        /// <summary>
        /// Возвращает связанной со слоем обработки данных заказ или null, если не найден
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <returns>Заказ со слоя обработки данных или null, если не найден</returns>
        internal Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity TryGetOrderSource(IOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id);
        }

        /// <summary>
        /// Возвращает связанный со слоем обработки данных заказ
        /// </summary>
        /// <param name="deliveryOrder">Заказ</param>
        /// <returns>Заказ со слоя обработки данных</returns>
        internal Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity GetDeliveryOrderSource(IDeliveryOrder deliveryOrder)
        {
            if (deliveryOrder == null)
            {
                throw new ArgumentNullException("deliveryOrder");
            }

            // Delivery orders also come from FrontEntities, looked up as IDeliveryOrderEntity by
            // the delivery order's id.
            var orderEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(deliveryOrder.Id);
            if (orderEntity == null)
            {
                throw new EntityNotFoundException(deliveryOrder.Id, typeof(IDeliveryOrder));
            }
            return orderEntity;
        }

        /// <summary>
        /// Возвращает связанной со слоем обработки данных заказ или null, если не найден
        /// </summary>
        /// <param name="deliveryOrder">Заказ</param>
        /// <returns>Заказ со слоя обработки данных или null, если не найден</returns>
        internal Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity TryGetDeliveryOrderSource(IDeliveryOrder deliveryOrder)
        {
            if (deliveryOrder == null)
            {
                throw new ArgumentNullException("deliveryOrder");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(deliveryOrder.Id);
        }

        /// <summary>
        /// Возвращает связанную со слоем обработки данных категорию цен
        /// </summary>
        /// <param name="priceCategory">Категория цен</param>
        /// <returns>Категория цен со слоя обработки данных</returns>
        internal Brarovo.CashServer.Services.Data.IClientPriceCategory GetPriceCategorySource(IPriceCategory priceCategory)
        {
            if (priceCategory == null)
            {
                throw new ArgumentNullException("priceCategory");
            }

            // API price categories map to IClientPriceCategory entities on the server side.
            var priceCategoryEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(priceCategory.Id);
            if (priceCategoryEntity == null)
            {
                throw new EntityNotFoundException(priceCategory.Id, typeof(IPriceCategory));
            }
            return priceCategoryEntity;
        }

        /// <summary>
        /// Возвращает связанной со слоем обработки данных категорию цен или null, если не найден
        /// </summary>
        /// <param name="priceCategory">Категория цен</param>
        /// <returns>Категория цен со слоя обработки данных или null, если не найден</returns>
        internal Brarovo.CashServer.Services.Data.IClientPriceCategory TryGetPriceCategorySource(IPriceCategory priceCategory)
        {
            if (priceCategory == null)
            {
                throw new ArgumentNullException("priceCategory");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(priceCategory.Id);
        }

        /// <summary>
        /// Возвращает связанный со слоем обработки данных вид скидки/наценки
        /// </summary>
        /// <param name="discountType">Вид скидки/наценки</param>
        /// <returns>Вид скидки/наценки со слоя обработки данных</returns>
        internal Brarovo.CashServer.Services.Data.IBaseDiscountType GetDiscountTypeSource(IDiscountType discountType)
        {
            if (discountType == null)
            {
                throw new ArgumentNullException("discountType");
            }

            // The discount type is looked up through the base IBaseDiscountType interface, so any
            // stored discount or surcharge type with this id matches.
            var discountTypeEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id);
            if (discountTypeEntity == null)
            {
                throw new EntityNotFoundException(discountType.Id, typeof(IDiscountType));
            }
            return discountTypeEntity;
        }

        /// <summary>
        /// Возвращает связанной со слоем обработки данных вид скидки/наценки или null, если не найден
        /// </summary>
        /// <param name="discountType">Вид скидки/наценки</param>
        /// <returns>Вид скидки/наценки со слоя обработки данных или null, если не найден</returns>
        internal Brarovo.CashServer.Services.Data.IBaseDiscountType TryGetDiscountTypeSource(IDiscountType discountType)
        {
            if (discountType == null)
            {
                throw new ArgumentNullException("discountType");
            }

            return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id);
        }
    }
}
