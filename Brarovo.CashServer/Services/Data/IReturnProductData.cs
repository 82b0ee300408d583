using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Данные о возврате продукта
    /// </summary>
    public interface IReturnProductData
    {
        /// <summary>
        /// Возвращает данные продукта, по которому происходил возврат
        /// </summary>
        IProduct Dish { get; }

        /// <summary>
        /// Возвращает цену продукта
        /// </summary>
        decimal Price { get; }

        /// <summary>
        /// Возвращает количество продукта
        /// </summary>
        decimal Amount { get; }

        /// <summary>
        /// Возвращает НДС
        /// </summary>
        decimal Nds { get; }

        /// <summary>
        /// Возвращает итоговую сумму возвращаемого блюда
        /// </summary>
        decimal Sum { get; }

        /// <summary>
        /// Возвращает информацию о модификаторах возвращаемого продукта
        /// </summary>
        IList<IReturnProductData> Children { get; }

        /// <summary>
        /// Возвращает участок, от которого происходил возврат продукта
        /// </summary>
        IRestaurantSection CookingPlace { get; }

        /// <summary>
        /// Возвращает тип цеха, от которого происходил возврат продукта
        /// </summary>
        ICookingPlaceType CookingPlaceType { get; }

        /// <summary>
        /// Возвращает склад, который списывается при данном возврате
        /// </summary>
        IStore Store { get; }
    }
}
