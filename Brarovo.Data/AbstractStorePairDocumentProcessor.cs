using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Common.Exceptions;

namespace Brarovo.Data
{
  /// <summary>
  /// Обработчик, отображающий операции, касающиеся процесса <inventory control management>
  /// учета товаров и блюд на складах/в кухонных местах. В документах данного типа участвуют два логических склада/кухненных
  /// места: "откуда" и "куда"
  /// </summary>
  [ DataClass( "AbstractStorePairDocumentProcessor" ) ]
  public abstract class AbstractStorePairDocumentProcessor: AbstractStoreDocumentProcessor
  {
    /// <summary>
    /// Null until assigned, like FromStores on the base class; the two filters are independent and
    /// may hold different stores.
    /// </summary>
    private ICollection<Store> toStores;
    /// <summary>
    /// Defaults to true for the same reason as FromProductCookingPlaceType, but governs the "to"
    /// side of the document.
    /// </summary>
    [HasDefaultValue]
    private bool toProductCookingPlaceType = true;

    /// <summary>
    /// Или набор складов, которые имеет смысл указывать в документах, использующих обработчики этого класса
    /// в качестве фильтров для складов "куда", т.е. в документах, в которых задействованы два клада/кухонных места:"откуда" и "куда"
    /// </summary>
    public ICollection<Store> ToStores
    {
        get { return toStores; }
        set { toStores = value; }
    }

    /// <summary>
    /// Флаг, определяющий, куда должны попадать товары, привязанные к кухонному месту,
    /// отправляемые, используя данный обработчик: на склад(false),
    /// или в кухонный отдел(true).
    /// 
    /// Заметим, что данный флаг определяет область дейтсвия документа для товаров на складе
    /// </summary>
    public bool ToProductCookingPlaceType
    {
        get { return toProductCookingPlaceType; }
        set { toProductCookingPlaceType = value; }
    }
  }
}
