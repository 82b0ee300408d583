using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Обработчик, отображающий "отпуск" товаров(списание со склада)
  /// компаньону и их "приобретение" на стороне компаньона. 
  /// Для простоты проведения таких документов клиентом используются компаньоны типа "Клиенты".
  /// Продажей считается операция списания со склада продуктов (по их текущей себестоимости)
  /// и "выведении" их из системы учета. Цены, по которым покупаются продукты на стороне клиента
  /// относятся к статье доходов/расходов, соотвествующих его типу, который должен быть "Клиент". 
  /// В результате создается исходящий документ физического движения товаров компаньону
  /// </summary>
  [DataClass("OutgoingInvoiceDocumentProcessor")]
  public class OutgoingInvoiceDocumentProcessor: AbstractSalesProcessor
  {
    /// <summary>
    /// This class keeps its own store set and cooking-place flag because it derives from
    /// AbstractSalesProcessor, not AbstractStoreDocumentProcessor.
    /// </summary>
    private ICollection<Store> fromStores;
      /// <summary>
      /// Defaults to false, which makes the price-category filter the one in use and ToCustomers
      /// ignored.
      /// </summary>
      [HasDefaultValue]
      private bool toPredefinedCustomersList;
    /// <summary>
    /// Used only while ToPredefinedCustomersList is false; it may be null until assigned.
    /// </summary>
    private ICollection<ClientPriceCategory> toPriceCategories;
    /// <summary>
    /// Used only while ToPredefinedCustomersList is true. Changing the flag does not clear the
    /// other collection, so both may hold data at once.
    /// </summary>
    private ICollection<User> toCustomers;
    /// <summary>
    /// Defaults to true, matching the store processors, so cooking-place goods leave from the
    /// kitchen department unless this is set to false.
    /// </summary>
    [HasDefaultValue]
    private bool fromProductCookingPlaceType = true;

    /// <summary>
    /// Или набор складов, которые имеет смысл указывать в документах, использующих обработчики этого класса
    /// </summary>
    public ICollection<Store> FromStores
    {
        get { return fromStores; }
        set { fromStores = value; }
    }

    /// <summary>
    /// Флаг, определяющий, куда должны попадать товары, привязанные к кухонному месту,
    /// отправляемые, используя данный обработчик: на склад(false),
    /// или в кухонный отдел(true).
    /// 
    /// Заметим, что данный флаг определяет область дейтсвия документа для товаров на складе
    /// </summary>
    public bool FromProductCookingPlaceType
    {
        get { return fromProductCookingPlaceType; }
        set { fromProductCookingPlaceType = value; }
    }

    /// <summary>
    /// В качестве значений поля "to" используется предопределенный список компаньонов
    /// </summary>
    public bool ToPredefinedCustomersList
    {
        get { return toPredefinedCustomersList; }
        set { toPredefinedCustomersList = value; }
    }
    /// <summary>
    /// Набор ценовых категорий клиентов, которые можно использовать при создании накладной.
    /// Используется, если "Использовать только предопределенный список клиентов" = false 
    /// </summary>
    public ICollection<ClientPriceCategory> ToPriceCategories
    {
        get { return toPriceCategories; }
        set { toPriceCategories = value; }
    }
    /// <summary>
    /// Набор компаньонов, которых можно использовать при создании накладной.
    /// Используется, если "Использовать только предопределенный список клиентов" = true 
    /// </summary>
    public ICollection<User> ToCustomers
    {
        get { return toCustomers; }
        set { toCustomers = value; }
    }
  }


}
