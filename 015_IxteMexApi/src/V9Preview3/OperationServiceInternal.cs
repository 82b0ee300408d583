using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview3.Data;

namespace IxteMex.Api.V9Preview3
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {



        #region IMenuService.GetChildGroupsByProductGroup Members
        /// <summary>
        /// Возвращает список дочерних групп, вложенных в заданную группу
        /// </summary>
        /// <param name="productGroup">Проверяемая группа</param>
        /// <returns>Список дочерних групп или null, если группа не найдена</returns>
        IReadOnlyList<IxteMex.Api.Data.Assortment.IProductGroup> IOperationServiceInternal.TryGetChildGroupsByProductGroup(
            IxteMex.Api.Data.Assortment.IProductGroup productGroup)
        {
            if (productGroup == null) throw new ArgumentNullException(nameof(productGroup));

            // A null source means the group does not resolve to a host entity; the method then
            // returns null rather than an empty list, so callers can tell "not found" from "no
            // children".
            var source = TryGetProductGroupSource(productGroup);
            if (source == null) return null;

            // One projector is shared across the whole projection rather than created per element.
            var projector = new Projector();
            // Only non-deleted groups whose Parent is the resolved source are returned, ordered by
            // Position and then by Name so groups with equal positions still come back in a stable
            // order. A group with no children yields an empty list, not null.
            return Services.ServerEntities.GetAllNotDeleted<CashServer.Services.Data.IProductGroup>()
                .Where(subGroup => subGroup.Parent == source)
                .OrderBy(subGroup => subGroup.Position)
                .ThenBy(subGroup => subGroup.Name)
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }
        #endregion

        #region IOperationServiceInternal Members

        /// <summary>
        /// Возвращает учетные данные по умолчанию
        /// </summary>
        /// <returns>Учетные данные</returns>
        IxteMex.Api.Data.Security.ICredentials IOperationServiceInternal.GetDefaultCredentials()
        {
            // PreventDisposing holds off disposal of this service for the duration of the call;
            // every operation below runs its host work inside such a block so a shutdown cannot
            // tear the service down mid-call.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetDefaultCredentials operation", plugin.Name);
                return GetDefaultCredentials();
            }
        }

        /// <summary>
        /// Аутентифицирует пользователя по пин-коду
        /// </summary>
        /// <param name="pin">Пин-код</param>
        /// <returns>Учетные данные аутентифицированного пользователя</returns>
        IxteMex.Api.Data.Security.ICredentials IOperationServiceInternal.AuthenticateByPin(string pin)
        {
            // An empty pin is allowed through; only null is rejected here.
            if (pin == null) throw new ArgumentNullException(nameof(pin));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AuthenticateByPin operation", plugin.Name);
                return AuthenticateByPin(pin);
            }
        }

        /// <summary>
        /// Производит аутентификацию пользователя.
        /// </summary>
        /// <param name="user">Пользователь, которого необходимо аутентифицировать</param>
        /// <param name="clientId">Идентификатор рабочего места</param>
        /// <returns>Возвращает учетные данные пользователя</returns>
        IxteMex.Api.Data.Security.ICredentials IOperationServiceInternal.AuthenticateByUser(
            IxteMex.Api.Data.Security.IUser user,
            Guid clientId)
        {
            // The user is resolved to a host entity before the guard is entered, so an unknown
            // user fails without holding off shutdown.
            if (user == null) throw new ArgumentNullException($"{nameof(user)}");
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AuthenticateByUser operation", plugin.Name);
                return AuthenticateByUser(userSource, clientId);
            }
        }


        /// <summary>
        /// Возвращает пользователя по учетным данным
        /// </summary>
        /// <param name="credentials">Учетные данные</param>
        /// <returns>Пользователь</returns>
        IxteMex.Api.Data.Security.IUser IOperationServiceInternal.GetUser(IxteMex.Api.Data.Security.ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            using (PreventDisposing())
            {
                // The user is fetched before the call is logged, so a credentials lookup failure
                // leaves no debug entry for GetUser.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetUser operation", plugin.Name);
                // The host user is projected into the plugin-facing type before it leaves the
                // guard.
                return new Projector().CreateFrom(user);
            }
        }

        /// <summary>
        /// Возвращает список всех пользователей
        /// </summary>
        /// <param name="fromAllDepartments">True - получать пользователей сразу со всех филиалов, false - только активных филиалов</param>
        /// <returns>Список пользователей</returns>
        IReadOnlyList<IxteMex.Api.Data.Security.IUser> IOperationServiceInternal.GetUsers(bool fromAllDepartments)
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUsers operation", plugin.Name);
                var projector = new Projector();
                return GetUsers(fromAllDepartments)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <summary>
        /// Возвращает полное имя пользователя.
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <returns> Полное имя пользователя</returns>
        IxteMex.Api.Data.Users.UserFullName IOperationServiceInternal.GetUserFullName(IxteMex.Api.Data.Security.IUser user)
        {
            // No null check precedes this lookup, unlike the other user methods, so a null user
            // goes straight to GetUserSource.
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUserFullName operation", plugin.Name);
                return GetUserFullName(userSource);
            }
        }

        /// <summary>
        /// Возвращает текущие заказы этого рабочего места
        /// </summary>
        /// <param name="includeDeleted">Включая удаленные</param>
        /// <param name="excludeDeliveryOrders">Исключая заказы в доставку</param>
        /// <returns>Список заказов</returns>
        IReadOnlyList<IxteMex.Api.Data.Orders.IOrder> IOperationServiceInternal.GetOrders(bool includeDeleted, bool excludeDeliveryOrders)
        {
            using (PreventDisposing())
            {
                // GetOrders and the other order and reserve readers below log nothing; only the
                // operations with a Log call leave a debug entry.
                var projector = new Projector();
                return GetOrders(includeDeleted, excludeDeliveryOrders)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <summary>
        /// Возвращает список заказов в доставку, которые были оформлены на текущем рабочем месте
        /// </summary>
        /// <param name="includeDeleted">Включая удаленные</param>
        /// <returns>Список заказов</returns>
        IReadOnlyList<IxteMex.Api.Data.Orders.IDeliveryOrder> IOperationServiceInternal.GetDeliveryOrders(bool includeDeleted)
        {
            using (PreventDisposing())
            {
                var projector = new Projector();
                return GetDeliveryOrders(includeDeleted)
                    .Select(e => (IxteMex.Api.Data.Orders.IDeliveryOrder)projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <summary>
        /// Возвращает все резервы, находящиеся в базе
        /// </summary>
        /// <returns> Список резервов</returns>
        IReadOnlyList<IxteMex.Api.Data.Brd.IReserve> IOperationServiceInternal.GetReserves()
        {
            using (PreventDisposing())
            {
                var projector = new Projector();
                return GetReserves()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <summary>
        /// Загружает список изменившихся заказов
        /// </summary>
        /// <param name="revisionFrom">Номер ревизии, начиная с которой необходимо загружать заказы</param>
        /// <param name="excludeDeliveryOrders">Исключая заказы в доставку</param>
        /// <returns>Изменившиеся данные с номером последней ревизии</returns>
        IxteMex.Api.Data.Common.ChangedEntities<IxteMex.Api.Data.Orders.IOrder> IOperationServiceInternal.GetChangedOrders(int revisionFrom, bool excludeDeliveryOrders)
        {
            using (PreventDisposing())
            {
                // The revision number is passed through unchecked; the result carries the latest
                // revision, which the caller feeds back as revisionFrom on the next poll.
                return GetChangedOrders(revisionFrom, excludeDeliveryOrders);
            }
        }

        /// <summary>
        /// Загружает список изменившихся заказов в доставку для текущего рабочего места
        /// </summary>
        /// <param name="revisionFrom">Номер ревизии, начиная с которой необходимо загружать заказы</param>
        /// <returns>Изменившиеся данные с номером последней ревизии</returns>
        IxteMex.Api.Data.Common.ChangedEntities<IxteMex.Api.Data.Orders.IDeliveryOrder> IOperationServiceInternal.GetChangedDeliveryOrders(int revisionFrom)
        {
            using (PreventDisposing())
            {
                return GetChangedDeliveryOrders(revisionFrom);
            }
        }

        /// <summary>
        /// Загружает список изменившихся кухонных заказов
        /// </summary>
        /// <param name="revisionFrom">Номер ревизии, начиная с которой необходимо загружать заказы</param>
        /// <returns>Изменившиеся данные с номером последней ревизии</returns>
        IxteMex.Api.Data.Common.ChangedEntities<IxteMex.Api.Data.Kitchen.IKitchenOrder> IOperationServiceInternal.GetChangedKitchenOrders(int revisionFrom)
        {
            using (PreventDisposing())
            {
                return GetChangedKitchenOrders(revisionFrom);
            }
        }

        /// <summary>
        /// Загружает список изменившихся резервов
        /// </summary>
        /// <param name="revisionFrom">Номер ревизии, начиная с которой необходимо загружать резервы</param>
        /// <returns>Изменившиеся данные с номером последней ревизии</returns>
        IxteMex.Api.Data.Common.ChangedEntities<IxteMex.Api.Data.Brd.IReserve> IOperationServiceInternal.GetChangedReserves(int revisionFrom)
        {
            using (PreventDisposing())
            {
                return GetChangedReserves(revisionFrom);
            }
        }

        /// <summary>
        /// Проверяет, может ли данный тип скидки быть активен для заказов в доставку
        /// </summary>
        /// <param name="discountType">Тип скидки</param>
        /// <returns>True - может, false - нет</returns>
        bool IOperationServiceInternal.IsActiveForDeliveries(IxteMex.Api.Data.Orders.IDiscountType discountType)
        {
            if (discountType == null) throw new ArgumentNullException(nameof(discountType));
            var discountTypeSource = GetDiscountTypeSource(discountType);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsActiveForDeliveries operation", plugin.Name);
                // The discount type was resolved before entering the guard, so an unknown discount
                // type throws without reaching the implementation.
                return IsActiveForDeliveriesImpl(discountTypeSource);
            }
        }

        /// <summary>
        /// Рассчитывает загрузку терминала доставки.
        /// </summary>
        /// <returns> Загрузка терминала доставки</returns>
        IxteMex.Api.Data.Orders.IDeliveryTerminalWorkload IOperationServiceInternal.CalculateDeliveryTerminalWorkload()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CalculateDeliveryTerminalWorkload operation", plugin.Name);
                // The workload is calculated by the host and then projected; no caching happens
                // here, so each call recalculates.
                return new Projector().CreateFrom(CalculateDeliveryTerminalWorkload()); 
            }
        }

        /// <summary>
        /// Возвращает зал, используемый для доставки
        /// </summary>
        /// <returns>Зал</returns>
        IxteMex.Api.Data.Organization.Sections.IRestaurantSection IOperationServiceInternal.GetDeliverySection()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetDeliverySection operation", plugin.Name);
                return new Projector().CreateFrom(GetDeliverySectionImpl());
            }
        }

        /// <summary>
        /// Возвращает признак включенности Доставки
        /// </summary>
        /// <returns>Признак включенности Доставки</returns>
        bool IOperationServiceInternal.IsDeliveryActive()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsDeliveryActive operation", plugin.Name);
                return IsDeliveryActive();
            }
        }

        /// <summary>
        /// Возвращает признак наличия счет-фактуры у заказа
        /// </summary>
        /// <param name="orderId">ID заказа</param>
        /// <returns>True, если заказ содержит счета-фактуры, иначе False</returns>
        bool IOperationServiceInternal.IsOrderHasVatInvoice(Guid orderId)
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsOrderHasVatInvoice operation", plugin.Name);
                return IsOrderHasVatInvoice(orderId);
            }
        }

        /// <summary>
        /// Возвращает признак необходимости подтверждения Доставки
        /// </summary>
        /// <returns>Признак необходимости подтверждения Доставки</returns>
        bool IOperationServiceInternal.IsDeliveryConfirmationActive()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsDeliveryConfirmationActive operation", plugin.Name);
                return IsDeliveryConfirmationActive();
            }
        }

        /// <summary>
        /// Продвигает заказ в доставку в статус "Отменен."
        /// </summary>
        /// <param name="delivery">Заказ в доставку</param>
        /// <param name="cancelCause">Причина отмены</param>
        /// <param name="cancelComment">Комментарий к отмене</param>
        /// <param name="credentials">Учетные данные пользователя, от имени которого выполняется операция</param>
        void IOperationServiceInternal.CancelNewDelivery(
            IxteMex.Api.Data.Orders.IDeliveryOrder delivery,
            IxteMex.Api.Data.Brd.IDeliveryCancelCause cancelCause,
            string cancelComment,
            IxteMex.Api.Data.Security.ICredentials credentials)
        {
            // Arguments are checked in this order: credentials, delivery, cancel cause. The cancel
            // comment may be null because it is not checked.
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (delivery == null) throw new ArgumentNullException(nameof(delivery));
            if (cancelCause == null) throw new ArgumentNullException(nameof(cancelCause));
            // Delivery actions are refused when this service instance belongs to a notification
            // event handler; any extension point other than None throws before anything is
            // resolved or changed, so the plugin must use its default operation service instead.
            if (extensionPoint != ExtensionPointType.None)
                throw new InvalidOperationException(
                    "Method “CancelNewDelivery” cannot be called using operation service of notification event handler, use default operation service.");
            // Plugin-facing objects are resolved to host entities before PreventDisposing is
            // entered, so a lookup failure throws without taking the shutdown guard.
            var deliveryOrderSource = GetDeliveryOrderSource(delivery);
            var deliveryCancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);
            using (PreventDisposing())
            {
                // Credentials are resolved to a user inside the guard, after the argument and
                // extension point checks, so an invalid credential is reported only for a call
                // that is otherwise allowed.
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDelivery operation", plugin.Name);
                CancelNewDelivery(userSource, deliveryOrderSource, deliveryCancelCauseSource, cancelComment);
            }
        }

        /// <summary>
        /// Добавляет заказ к очереди заказов, готовых к отправке
        /// </summary>
        /// <param name="delivery">Заказ в доставку</param>
        /// <param name="credentials">Учетные данные пользователя, от имени которого выполняется операция</param>
        /// <param name="throwOnChanges">Признак, должна ли операция вернуть ошибку, если заказ был изменен другим пользователем</param>
        void IOperationServiceInternal.PrepareDeliveryForSending(
            IxteMex.Api.Data.Orders.IDeliveryOrder delivery,
            IxteMex.Api.Data.Security.ICredentials credentials,
            bool throwOnChanges)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (delivery == null) throw new ArgumentNullException(nameof(delivery));
            // Same rule as CancelNewDelivery: queuing a delivery for sending is refused from
            // notification handlers.
            if (extensionPoint != ExtensionPointType.None)
                throw new InvalidOperationException(
                    "Method “PrepareDeliveryForSending” cannot be called using operation service of notification event handler, use default operation service.");
            var deliveryOrderSource = GetDeliveryOrderSource(delivery);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrepareDeliveryForSending operation", plugin.Name);
                // With throwOnChanges set, the operation is expected to fail if another user
                // changed the order; with it cleared the flag is passed through unchanged and the
                // host decides.
                PrepareDeliveryForSending(userSource, deliveryOrderSource, throwOnChanges);
            }
        }

        /// <summary>
        /// Отправляет заказ в доставку
        /// </summary>
        /// <param name="delivery">Заказ в доставку</param>
        /// <param name="credentials">Учетные данные пользователя, от имени которого выполняется операция</param>
        void IOperationServiceInternal.SendDelivery(
            IxteMex.Api.Data.Orders.IDeliveryOrder delivery,
            IxteMex.Api.Data.Security.ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (delivery == null) throw new ArgumentNullException(nameof(delivery));
            // Same notification handler restriction as the other delivery actions.
            if (extensionPoint != ExtensionPointType.None)
                throw new InvalidOperationException(
                    "Method “SendDelivery” cannot be called using operation service of notification event handler, use default operation service.");
            var deliveryOrderSource = GetDeliveryOrderSource(delivery);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SendDelivery operation", plugin.Name);
                SendDelivery(userSource, deliveryOrderSource);
            }
        }

        /// <summary>
        /// Печатает кассовый чек на заказ в доставку
        /// </summary>
        /// <param name="delivery">Заказ в доставку</param>
        /// <param name="credentials">Учетные данные пользователя, от имени которого выполняется операция</param>
        void IOperationServiceInternal.PrintDeliveryBill(
            IxteMex.Api.Data.Orders.IDeliveryOrder delivery,
            IxteMex.Api.Data.Security.ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (delivery == null) throw new ArgumentNullException(nameof(delivery));
            // Printing a delivery bill is also refused from notification handlers.
            if (extensionPoint != ExtensionPointType.None)
                throw new InvalidOperationException(
                    "Method “PrintDeliveryBill” cannot be called using operation service of notification event handler, use default operation service.");
            var deliveryOrderSource = GetDeliveryOrderSource(delivery);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintDeliveryBill operation", plugin.Name);
                PrintDeliveryBill(userSource, deliveryOrderSource);
            }
        }

        /// <summary>
        /// Выполняет изменение оценки и комментария к уже свершившейся доставке.
        /// </summary>
        /// <param name="DeliveryId">ID свершившейся доставки</param>
        /// <param name="OpinionComment">Комментарий клиента</param>
        /// <param name="Marks">Оценки заказчика по критериям</param>
        void IOperationServiceInternal.ChangeDeliveryOpinion(Guid DeliveryId, string OpinionComment, IDictionary<Guid, int> Marks)
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeDeliveryOpinion operation", plugin.Name);
                // Delivery id, comment and marks are passed through without null checks; marks map
                // a criterion id to its score.
                ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);
            }
        }
        #region Базовый уровень


        /// <summary>
        /// Загружает id агента текущего сервера
        /// </summary>
        /// <returns> id агента</returns>
        Guid IOperationServiceInternal.GetHostAgentId()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostAgentId operation", plugin.Name);
                return GetHostAgentId();
            }
        }

        /// <summary>
        /// Загружает id базы данных текущего сервера
        /// </summary>
        /// <returns> id базы данных</returns>
        Guid IOperationServiceInternal.GetHostDatabaseId()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostDatabaseId operation", plugin.Name);
                return GetHostDatabaseId();
            }
        }

        /// <summary>
        /// Возвращает терминал текущего сервера
        /// </summary>
        /// <returns>Терминал</returns>
        IxteMex.Api.Data.Organization.ITerminal IOperationServiceInternal.GetHostTerminal()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminal operation", plugin.Name);
                return new Projector().CreateFrom(GetHostTerminal());
            }
        }

        /// <summary>
        /// Возвращает терминалы
        /// </summary>
        /// <returns>Список терминалов</returns>
        IReadOnlyList<IxteMex.Api.Data.Organization.ITerminal> IOperationServiceInternal.GetTerminals()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminals operation", plugin.Name);
                var projector = new Projector();
                return GetTerminals()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <summary>
        /// Возвращает настройки терминала текущего сервера
        /// </summary>
        /// <returns>Настройки терминала</returns>
        IxteMex.Api.Data.Organization.IHostTerminalSettings IOperationServiceInternal.GetHostTerminalSettings()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalSettings operation", plugin.Name);
                return GetHostTerminalSettings();
            }
        }

        /// <summary>
        /// Загружает список касс, привязанных к данному рабочему месту
        /// </summary>
        /// <returns>Список касс</returns>
        IReadOnlyList<IxteMex.Api.Data.Organization.IPointOfSale> IOperationServiceInternal.GetHostTerminalPointsOfSale()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalPointsOfSale operation", plugin.Name);
                var projector = new Projector();
                // Points of sale come straight from the local device list, so only the ones
                // attached to this machine are returned, not those of the whole terminals group.
                return Services.LocalDevices.PointsOfSale
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <summary>
        /// Возвращает группу терминалов, к которой относится данный терминал
        /// </summary>
        /// <returns>Группа терминалов</returns>
        IxteMex.Api.Data.Organization.ITerminalsGroup IOperationServiceInternal.GetHostTerminalsGroup()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalsGroup operation", plugin.Name);
                return new Projector().CreateFrom(GetHostTerminalsGroup());
            }
        }

        /// <summary>
        /// Загружает список касс, привязанных терминалам, относящимся к данной группе терминалов
        /// </summary>
        /// <param name="terminalsGroup">Группа терминалов</param>
        /// <returns>Список касс</returns>
        IReadOnlyList<IxteMex.Api.Data.Organization.IPointOfSale> IOperationServiceInternal.GetTerminalsGroupPointsOfSale(
            IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            if (terminalsGroup == null) throw new ArgumentNullException(nameof(terminalsGroup));

            // The terminals group is resolved before the guard, the same ordering as the other
            // lookups by plugin object.
            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupPointsOfSale operation", plugin.Name);
                var projector = new Projector();
                return GetTerminalsGroupPointsOfSale(terminalsGroupSource)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <summary>
        /// Загружает список залов ресторана, относящиеся к данной группе терминалов
        /// </summary>
        /// <param name="terminalsGroup">Группа терминалов</param>
        /// <returns>Список залов ресторана</returns>
        IReadOnlyList<IxteMex.Api.Data.Organization.Sections.IRestaurantSection> IOperationServiceInternal.GetTerminalsGroupRestaurantSections(
            IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            if (terminalsGroup == null) throw new ArgumentNullException(nameof(terminalsGroup));

            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupRestaurantSections operation", plugin.Name);
                var projector = new Projector();
                return GetTerminalsGroupRestaurantSections(terminalsGroupSource)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <summary>
        /// Загружает список терминалов, относящихся к данной группе терминалов
        /// </summary>
        /// <param name="terminalsGroup">Группа терминалов</param>
        /// <returns>Список терминалов</returns>
        IReadOnlyList<IxteMex.Api.Data.Organization.ITerminal> IOperationServiceInternal.GetTerminalsGroupTerminals(
            IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            if (terminalsGroup == null) throw new ArgumentNullException(nameof(terminalsGroup));

            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupTerminals operation", plugin.Name);
                var projector = new Projector();
                return GetTerminalsGroupTerminals(terminalsGroupSource)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <summary>
        /// Загружает IP-адрес терминала
        /// </summary>
        /// <param name="terminal">Терминал</param>
        /// <returns>IP-адрес</returns>
        string IOperationServiceInternal.TryGetTerminalAddress(IxteMex.Api.Data.Organization.ITerminal terminal)
        {
            if (terminal == null) throw new ArgumentNullException(nameof(terminal));

            // Returns whatever the host lookup gives; by the method name a terminal without a
            // known address may yield null rather than an exception.
            var terminalSource = GetTerminalSource(terminal);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetTerminalAddress operation", plugin.Name);
                return TryGetTerminalAddress(terminalSource);
            }
        }

        /// <summary>
        /// Загружает ресторан текущего сервера
        /// </summary>
        /// <returns>Ресторан</returns>
        IxteMex.Api.Data.Organization.IRestaurant IOperationServiceInternal.GetHostRestaurant()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostRestaurant operation", plugin.Name);
                return new Projector().CreateFrom(GetHostRestaurant());
            }
        }

        /// <summary>
        /// Загружает настройки доставки ресторана на текущем сервере
        /// </summary>
        /// <returns>Настройки доставки ресторана</returns>
        IxteMex.Api.Data.Organization.IDeliverySettings IOperationServiceInternal.GetHostDeliverySettings()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostDeliverySettings operation", plugin.Name);
                return new Projector().CreateFrom(GetHostDeliverySettings());
            }
        }

        /// <summary>
        /// Загружает настройки доставки на текущем сервере
        /// </summary>
        /// <returns>Настройки доставки</returns>
        IxteMex.Api.Data.Orders.IFrontDeliverySettings IOperationServiceInternal.GetFrontDeliverySettings()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetFrontDeliverySettings operation", plugin.Name);
                // Front delivery settings are read as a singleton entity and projected on every
                // call.
                return new Projector().CreateFrom(Services.FrontEntities.GetSingleton<Brarovo.CashServer.Services.Data.IFrontDeliverySettings>());
            }
        }

        /// <summary>
        /// Регистрирует терминал доставки на текущий компьютер.
        /// </summary>
        /// <param name="deliveryTerminalId">Id терминала доставки</param>
        void IOperationServiceInternal.RegisterDeliveryTerminal(
            Guid deliveryTerminalId)
        {
            // Registering a delivery terminal changes host state, so it carries the same
            // notification handler restriction as the delivery actions, even though it takes no
            // credentials.
            if (extensionPoint != ExtensionPointType.None)
                throw new InvalidOperationException(
                    "Method “RegisterDeliveryTerminal” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterDeliveryTerminal operation", plugin.Name);
                // The id is passed on as given; an empty Guid is not rejected here.
                Services.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);
            }
        }





        /// <summary>
        /// Загружает данные заказа по ключу
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="key">Ключ</param>
        /// <returns> Значение ключа</returns>
        string IOperationServiceInternal.TryGetOrderExternalDataByKey(IxteMex.Api.Data.Orders.IOrder order, string key)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            // A null key is rejected, but an empty key is passed on to the lookup.
            if (key == null) throw new ArgumentNullException(nameof(key));
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetOrderExternalDataByKey operation", plugin.Name);
                // The Try prefix means a missing key gives a null result rather than an error.
                return TryGetOrderExternalDataByKey(orderSource, key);
            }
        }

        /// <summary>
        /// Загружает все доступные данные заказа
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="publicDataOnly">Признак получения только публичных данных</param>
        /// <returns> Ключ-значение</returns>
        IReadOnlyDictionary<string, string> IOperationServiceInternal.GetOrderAllExternalData(IxteMex.Api.Data.Orders.IOrder order, bool publicDataOnly)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetOrderAllExternalData operation", plugin.Name);
                // With publicDataOnly set, only public entries are requested; otherwise all
                // external data of the order is returned as key-value pairs.
                return GetOrderAllExternalData(orderSource, publicDataOnly);
            }
        }
        #endregion
        #endregion
    }
}
