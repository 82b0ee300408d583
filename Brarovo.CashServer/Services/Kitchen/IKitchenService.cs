using System;
using System.Threading.Tasks;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Kitchen
{
    /// <summary>
    /// Приност - Дисплей клиента: отображение заказов, которые необходимо приготовить, и заказов, которые уже готовы.
    /// </summary>
    public interface IKitchenService : IInitable, IDisposable, IExternalIpcService
    {
        /// <summary>
        /// Cтатусы в каких элемент заказа может отображаться на кухне для готовки.
        /// </summary>
        ProductProcessingStatus[] ProcessingStatusesForCooking { get; }

        /// <summary>
        /// Cтатусы в каких элемент заказа может отображаться на кухне для размещения по залу.
        /// </summary>
        ProductProcessingStatus[] ProcessingStatusesForCooked { get; }
        
        /// <summary> 
        /// Статусы, которые должны быть у данного блюда, чтобы находиться в пакетируемом. По идее, в данный список рекомендуется добавлять только те статусы, 
        /// которые есть в OrderItemsStatusesList. 
        /// </summary>
        ProductProcessingStatus[] ProcessingStatusesForPacked { get; }

        /// <summary>
        /// Статус, который должны иметь блюда при выполнении их приготовления.
        /// </summary>
        ProductProcessingStatus ProcessingStatusForCooked { get; }

        /// <summary>
        /// Устанавливает напик квота. Если isManualTimePeak = null, то квота считается в автоматическом режиме
        /// </summary>
        bool SetKitchenTimeMode(bool? isManualTimePeak, DateTime settingsModified, Guid settingsGuid, Guid? userId, Guid? terminalId);

        /// <summary>
        /// Устанавливает статус заказа: null - не готов к готовке, дисплеи его не получают, Cooking - готов к готовке, дисплеи его получают, Cooked - готов.
        /// </summary>
        void SetOrderProcessingStatus(Guid kitchenOrderId, OrderProcessingStatus? newStatus, IUser user = null);

        /// <summary>
        /// Делает элементы заказа видимыми или невидимыми на дисплее.
        /// </summary>
        /// <param name="kitchenOrderId">Идентификатор заказа.</param>
        /// <param name="itemsInfo">Идентификаторы элементов заказа.</param>
        /// <param name="newStatus">Статус сигнальный светильник.</param>
        Task<ItemIdAndRevision[]> SetOrderItemsProcessingStatus(Guid kitchenOrderId, ItemIdAndRevision[] itemsInfo, ProductProcessingStatus newStatus, bool needDelayToPrint = false);

        /// <summary>
        /// Устанавливает элементам заказа сигнал "Готово", то есть готовые блюда.
        /// </summary>
        void SetOrderItemsCooked(Guid orderId, Guid[] itemsIds);

        /// <summary>
        /// Ставит статус обработан всем элементам заказа PrintRequired переданным в этот метод.
        /// </summary>
        /// <param name="itemsIds">Идентификаторы элементов заказа.</param>
        void ChangeKitchenOrderItemsStatusToProcessed(Guid[] itemsIds);

        /// <summary>
        /// Меняет идентификатор заказа, записанный в номерах для кухонных ссобщений.
        /// </summary>
        /// <param name="currentBaseOrderId">Старый идентификатор заказа.</param>
        /// <param name="parentBaseOrderId">Новый идентификатор заказа.</param>
        void ChangeGroupKitchenOrderId(Guid currentBaseOrderId, Guid? parentBaseOrderId);

        /// <summary>
        /// Изменяет количество блюд в заказе для кухни.
        /// <param name="kitchenOrderId">Идентификатор кухонного заказа.</param>
        /// <param name="itemsIdWithAmount">Идентификаторы элементов кухонного заказа и новые количества.</param>
        /// <param name="userId">Идентификатор официанта.</param>
        /// </summary>
        Task<ItemIdAndRevision[]> SetOrderItemsAmount(Guid kitchenOrderId, KeyValuePair<Guid, decimal>[] itemsIdWithAmount, Guid userId);

        /// <summary>
        /// Значение метода меняется в котором проверяется будет ли отображаться элемент заказа на дисплее и если он будет отображаться то важен приоритет,
        /// в зависимости от того к какому принтеру он привязан.
        /// </summary>
        bool IsKitchenOrderEntry(IProduct product, IRestaurantSection cookingPlace);

        /// <summary>
        /// Checks the product alone, with no cooking place, unlike IsKitchenOrderEntry.
        /// </summary>
        bool IsDishKitchenAcceptable(IProduct product);

        /// <summary>
        /// Создаёт заказ для кухни из заказа, переданного в Api.
        /// </summary>
        /// <param name="kitchenOrderDto">Заказ из Api.</param>
        Guid CreateKitchenOrderFromApi(KitchenOrderDto kitchenOrderDto);

        /// <summary>
        /// Удаляет заказ для кухни по его идентификатору, который пришёл из Api.
        /// </summary>
        /// <param name="baseOrderId">Идентификатор заказа в Api.</param>
        void DeleteKitchenOrderItemsFromApi(Guid baseOrderId);

        /// <summary>
        /// Добавляет или обновляет внешние данные для заказа для кухни.
        /// </summary>
        void AddOrUpdateKitchevaldeNexternalData(Guid kitchenOrderId, string key, ExternalDataItem externalDataItem);

        /// <summary>
        /// Удаляет внешние данные для заказа для кухни по ключу.
        /// </summary>
        void DeleteKitchevaldeNexternalData(Guid kitchenOrderId, string key);

        /// <summary>
        /// Добавляет или обновляет внешние данные для элемента заказа для кухни.
        /// </summary>
        void AddOrUpdateKitchenOrderItemExternalData(Guid kitchenOrderId, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem);

        /// <summary>
        /// Удаляет внешние данные для элемента заказа для кухни по ключу.
        /// </summary>
        void DeleteKitchenOrderItemExternalData(Guid kitchenOrderId, Guid baseOrderItemId, string key);

        /// <summary>
        /// Совмещает в одну операцию: AddOrUpdateKitchevaldeNexternalData и AddOrUpdateKitchenOrderItemExternalData
        /// </summary>
        void ComplexAddOrUpdateKitchenOrderAndItemsExternalData(Guid kitchenOrderId, IDictionary<string, ExternalDataItem> orderExternalData, IDictionary<Guid, IDictionary<string, ExternalDataItem>> itemsExternalData);

        /// <summary>
        /// Совмещает в одну операцию: DeleteKitchevaldeNexternalData и DeleteKitchenOrderItemExternalData
        /// </summary>
        void ComplexDeleteKitchenOrderAndItemsExternalData(Guid kitchenOrderId, HashSet<string> orderExternalDataKeys, IDictionary<Guid, HashSet<string>> itemsExternalDataKeys);

        /// <summary>
        /// Обновляет имя вкладки кухонного заказа.
        /// </summary>
        void ChangeTabOfKitchenOrder(Guid kitchenOrderId, string tabName);

        /// <summary>
        /// Получает статус обработки кухонного заказа.
        /// </summary>
        OrderProcessingStatus GetKitchenOrderProcessingStatus(Guid kitchenOrderId);
    }
}
