using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Обработчик, отображающий операции, касающиеся процесса <inventory control management>
  /// учета товаров и блюд на складах/в кухонных местах
  /// </summary>
  [ DataClass( "AbstractStoreDocumentProcessor" ) ]
  public abstract class AbstractStoreDocumentProcessor: AbstractDocumentProcessor
  {
    /// <summary>
    /// Null until assigned; callers that enumerate FromStores must handle a missing set as well as
    /// an empty one.
    /// </summary>
    private ICollection<Store> fromStores;
    /// <summary>
    /// The field starts as true, so a processor built without setting the flag sends cooking-place
    /// goods to the kitchen department rather than the store.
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
  }

}
