using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services
{
    /// <summary> Продукты </summary>
    public interface IProductService : IInitable
    {
        /// <summary> Возвращает номер секции для пробития чека по позиции заказа.</summary>
        /// <param name="orderEntry"> Позиция заказа</param>
        /// <param name="parentOrderItem"> Корневая позиция заказа</param>
        /// <returns> Номер секции. 0 - если секция может быть определена автоматически </returns>
        int GetFiscalSectionNumber(IDishOrderEntry orderEntry, IRootOrderItem parentOrderItem);

        /// <summary> Получить настройки весового товара для указанного товара </summary>
        IProductScale GetProductScale(IProduct product);

        /// <summary> Проверяет видимость блюда в текущем отделе</summary>
        bool IsVisibleInCurrentDepartment(IProductTreeEntity productTreeEntity);

        /// <summary> Проверяет включен ли товар в разрешенные для выводы в меню данной секции. </summary>
        /// <param name="product">Товар для проверки</param>
        /// <param name="restaurantSection">Секция зала</param>
        /// <param name="priceCategory">Выбранная ценовая категория клиента</param>
        /// <param name="priceListDocumentId">Перечисление текущих прайс-листов для секции</param>
        /// <param name="pricingTime">Время с которым сопоставляется скидка с товаром в прайс-листе</param>
        /// <returns>True - если товар включен в разрешенные для вывода в секцию.</returns>
        bool IsIncludedInSectionMenu(IProduct product, IRestaurantSection restaurantSection, IClientPriceCategory priceCategory, Guid? priceListDocumentId, DateTime? pricingTime);

        /// <summary> Проверяет, включен ли товар в меню (возможно динамическое) для секции </summary>
        /// <param name="product">Товар для проверки</param>
        /// <param name="priceCategories">может понадобиться для товаров с динамическими меню, так как нужен участок печати </param>
        /// <returns> true - если товар включен в меню. </returns>
        bool IsIncludedInStopListMenu(IProduct product, IEnumerable<IClientPriceCategory> priceCategories = null);

        /// <summary>
        /// Закрыт ли товар для выбора<br />
        /// Учитываются такие параметры:<br />
        ///   - собственная закрытость товара (<see cref="IProduct.IsAvailableForSelection"/>)<br />
        ///   - закрытость по ограничению (<see cref="IGroupChoiceBinding.ValidatePriceCategories"/>, <see cref="IGroupChoiceBinding.Restrictions" />, <see cref="IGroupChoiceBinding.MinAmount" />, <see cref="IGroupChoiceBinding.MaxAmount" />)<br />
        ///   - закрытость по ограничениям прайс-листов<br />
        /// Для комбо также учитывается закрытость комбо компонента.<br />
        ///
        /// Ограничения без прайс-листов: <see cref="IProduct.IsAvailableForSelection"/> и ограничения групп с выбором в модификаторе (<see cref="IGroupChoiceBinding" />).<br />
        /// Ограничения с прайс-листами: ограничения комбо <see cref="IComboItemBinding" />, ограничения наличия цены по выбранной ценовой категории <see cref="IInPrices.ContainsPriceForPriceCategory"/> и 
        /// ценовой группы <see cref="IInPrices.FindPriceOrNull" />, ограничения групп <see cref="IGroupChoiceParentBinding" />, ограничения модификаторов <see cref="ISimpleChoiceParentBinding" />,
        /// ограничения рабочего времени групп с выбором и модификаторов <see cref="IKeepTimeIntervals.IsActiveAt" />.
        /// </summary>
        /// <param name="product"> товар для проверки. </param>
        /// <returns> true - если доступен для выбора в блюда в заказе. </returns>
        bool IsAvailableForSelectionInOrder(IProduct product, IRestaurantSection restaurantSection, IClientPriceCategory selectedPriceCategory,
            Guid? priceListId, bool isFastFoodOrder);

        /// <summary> Проверяет закрытость товара. Только <see cref="IProduct.IsAvailableForSelection"/>.</summary>
        bool IsAvailableForSelectionCore(IProduct product);

        /// <summary> Возвращает номер начала по умолчанию для продукта </summary>
        int GetDefaultCourseFor(IProduct dish, IBaseOrder order);

        /// <summary>
        /// Returns the child products of the given group as a read-only collection; the interface
        /// does not state whether nested subgroups are walked or only direct children are returned.
        /// </summary>
        IReadOnlyCollection<IProduct> GetChildProducts(IProductGroup parent);

        /// <summary>
        /// Проверяет является ли запись из простого модификатора валидной с точки зрения действия прайс-листов: веса, бинарного признака включения, закрытости
        /// и расширенных групп модификаторов
        /// </summary>
        bool IsValid(ISimpleChoiceBinding simpleChoiceBinding, IProductSize productSize, IClientPriceCategory priceCategory, 
            IPriceListDocument selectedPriceListDocumentBySchedule, bool useBasePriceListDocument);

        /// <summary>
        /// Проверяет является ли запись из группы модификаторов валидной с точки зрения действия прайс-листов: веса, бинарного признака включения, закрытости
        /// и расширенных групп модификаторов
        /// </summary>
        bool IsValid(IGroupChoiceBinding groupChoiceBinding, IProductSize productSize,
            IClientPriceCategory priceCategory, IPriceListDocument selectedPriceListDocumentBySchedule, bool useBasePriceListDocument);

        /// <summary>
        /// Возвращает коллекцию активных дочерних бинд групп модификаторов
        /// </summary>
        IReadOnlyCollection<IChildChoiceBinding> GetChildBindings(IGroupChoiceBinding groupChoiceBinding, IProductSize productSize,
            IClientPriceCategory priceCategory, IPriceListDocument selectedPriceListDocumentBySchedule, bool useBasePriceListDocument);
    }
}
