using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
  public interface IProductsAssemblyInfoService
  {
    #region Product outcome

    /// <summary>
    /// Получить список продуктов, которые продаются в выбранны день
    /// </summary>
    /// <param name="date">дата, на  которую продукты продаются, если null - 
    /// то данные за сегодня </param>
    /// <returns>список проданны продуктов и количество проданных единиц; не может вернуть null</returns>
    /// <remarks>грузит со складов, в подразделениях которых была схвачена выручка
    /// или накладные движения которых уже соеденены с выручкой и на основании 
    /// кухонных заказчиков. Предполагается, что продукт на складе в таком случае 
    /// имеет отрицательный баланс. Ишем балансы за отчетных период, в неполных отчетных периодах
    /// ишем по продажам узлов и техкарт. В случае, если в отчетных периодах не было движений продукта
    /// и в период с начала отчетного  до даты отсчета, нет продаж узла, техкарт и есть открытый складской период,
    /// считаем, что продажи продукта равны 0
    /// </remarks>
    IServiceMethodCall<Dictionary<Product, decimal>> GetProductOutcomes(DateTime? date);

    /// <summary>
    /// Получить список продуктов, которые продаются в выбранны день
    /// </summary>
    /// <param name="date">дата, на  которую продукты продаются, если null - 
    /// то данные за сегодня </param>
    /// <remarks>грузит со складов, в подразделениях которых была схвачена выручка
    /// или накладные движения которых уже соеденены с выручкой и на основании 
    /// кухонных заказчиков. Предполагается, что продукт на складе в таком случае 
    /// имеет отрицательный баланс. Ишем балансы за отчетных период, в неполных отчетных периодах
    /// ишем по продажам узлов и техкарт. В случае, если в отчетных периодах не было движений продукта
    /// и в период с начала отчетного  до даты отсчета, нет продаж узла, техкарт и есть открытый складской период,
    /// считаем, что продажи продукта равны 0
    /// </remarks>
    void GetProductOutcomes(DateTime? date,
      AsyncErrorHandler errorHandler, Action<Dictionary<Product, decimal>> resultHandler);

    /// <summary>
    /// Получить список продуктов, которые продаются в выбранны день
    /// </summary>
    /// <param name="date">дата, на  которую продукты продаются, если null - 
    /// то данные за сегодня </param>
    /// <returns>список проданны продуктов и количество проданных единиц; не может вернуть null</returns>
    /// <remarks>грузит со складов, в подразделениях которых была схвачена выручка
    /// или накладные движения которых уже соеденены с выручкой и на основании 
    /// кухонных заказчиков. Предполагается, что продукт на складе в таком случае 
    /// имеет отрицательный баланс. Ишем балансы за отчетных период, в неполных отчетных периодах
    /// ишем по продажам узлов и техкарт. В случае, если в отчетных периодах не было движений продукта
    /// и в период с начала отчетного  до даты отсчета, нет продаж узла, техкарт и есть открытый складской период,
    /// считаем, что продажи продукта равны 0
    /// </remarks>
    Task<Dictionary<Product, decimal>> GetProductOutcomes(DateTime? date,
                                                          object asyncState,
                                                          TimeSpan? requestTimeout = null);
    #endregion
    
    #region DisassembledAmounts

    /// <summary>
    /// Возвращает расход продукта на заданную дату с учетом пересчета исходя из размера порций
    /// </summary>
    /// <param name="productSizeSet">набор из продуктов и размеров. Для всех продуктов один размер</param>
    /// <param name="date">дата</param>
    /// <returns>Словарь, в котором ключ - продукт, а значение - расход продукта</returns>
    IServiceMethodCall<Dictionary<Product, decimal>> GetDisassembledAmounts(
      Dictionary<ProductSizeKey, decimal> productSizeSet, DateTime? date, Store store);

    /// <summary>
    /// Возвращает расход продукта (productSizeSet) с учетом пересчета исходя из размера порций
    /// </summary>
    /// <param name="productSizeSet">набор из продуктов и размеров. Для всех продуктов один размер</param>
    /// <param name="date">дата</param>
    void GetDisassembledAmounts(Dictionary<ProductSizeKey, decimal> productSizeSet, DateTime? date, Store store,
      AsyncErrorHandler errorHandler, Action<Dictionary<Product, decimal>> resultHandler);
    
    /// <summary>
    /// Возвращает расход продукта (productSizeSet) с учетом пересчета исходя из размера порций
    /// </summary>
    /// <param name="productSizeSet">набор из продуктов и размеров. Для всех продуктов один размер</param>
    /// <param name="date">дата</param>
    /// <returns>Словарь, в котором ключ - продукт, а значение - расход продукта</returns>
    Task<Dictionary<Product, decimal>> GetDisassembledAmounts(Dictionary<ProductSizeKey, decimal> productSizeSet,
                                                              DateTime? date,
                                                              Store store,
                                                              object asyncState,
                                                              TimeSpan? requestTimeout = null);
    
    #endregion
    
    #region AllergenGroups
    
    IServiceMethodCall<Dictionary<Product, HashSet<AllergenGroup>>> GetAllergenGroups(DepartmentEntity department, List<Product> products, DateTime? date);
    IServiceMethodCall<AllergenGroupsFrontDto> GetAllProductsWithAllergenGroups(DepartmentEntity department);
    void GetAllergenGroups(DepartmentEntity department, List<Product> products, DateTime? date,
      AsyncErrorHandler errorHandler, Action<Dictionary<Product, HashSet<AllergenGroup>>> resultHandler);
    Task<Dictionary<Product, HashSet<AllergenGroup>>> GetAllergenGroups(DepartmentEntity department,
                                                                        List<Product> products,
                                                                        DateTime? date,
                                                                        object asyncState,
                                                                        TimeSpan? requestTimeout = null);
    
    #endregion
    
    #if !RMS

    /// <summary>
    /// Получить список название модификаторов содержащие продукт.
    /// </summary>
    /// <param name="modifiers">список модификаторов</param>
    /// <param name="product">продукт</param>
    /// <param name="department">подразделение</param>    
    /// <returns>список наименований модификаторов (фиксированного количества) содержащие продукт</returns>
    IServiceMethodCall<ICollection<String>> GetModifiersContainingProduct(List<Product> modifiers, Product product, DepartmentEntity department);
    void GetModifiersContainingProduct(List<Product> modifiers, Product product, DepartmentEntity department,
      AsyncErrorHandler errorHandler, Action<ICollection<String>> resultHandler);
    Task<ICollection<String>> GetModifiersContainingProduct(List<Product> modifiers, Product product,
                                                            DepartmentEntity department,
                                                            object asyncState,
                                                            TimeSpan? requestTimeout = null);

    /// <summary>
    /// Возвращает комменатрии к продуктам
    /// </summary>    
    IServiceMethodCall<Dictionary<Product, String>> GetProductOutputComments(DateTime? date, ICollection<Product> products);
    void GetProductOutputComments(DateTime? date, ICollection<Product> products,
      AsyncErrorHandler errorHandler, Action<Dictionary<Product, String>> resultHandler);
    Task<Dictionary<Product, String>> GetProductOutputComments(DateTime? date,
                                                               ICollection<Product> products,
                                                               object asyncState,
                                                               TimeSpan? requestTimeout = null);

    /// <summary>
    /// Возвращает список названий продуктов из техкарт модификаторных блюд, содержащих указанный модификатор
    /// </summary>
    /// <param name="modifier">модификатор</param>
    /// <param name="modifierProducts">список продуктов модификатора</param>
    /// <param name="department">подразделение</param>
    IServiceMethodCall<List<String>> GetProductsFromModifierAssemblyChartContainingThatSameModifier(Product modifier, List<Product> modifierProducts, DepartmentEntity department);
    void GetProductsFromModifierAssemblyChartContainingThatSameModifier(Product modifier, List<Product> modifierProducts, DepartmentEntity department, 
      AsyncErrorHandler errorHandler, Action<List<String>> resultHandler);
    Task<List<String>> GetProductsFromModifierAssemblyChartContainingThatSameModifier(Product modifier,
                                                                                      List<Product> modifierProducts,
                                                                                      DepartmentEntity department,
                                                                                      object asyncState,
                                                                                      TimeSpan? requestTimeout = null);

    /// <summary>
    /// Возвращает набор ключей (в формате productId:productRsType:productSizeId), продукты с которыми недавно использовались в техкартах по устаревшей шкале
    /// </summary>
    /// <param name="date">дата, на которую продукты еще используются</param>
    /// <param name="products">список проверяемых продуктов</param>
    IServiceMethodCall<HashSet<String>> GetProductsWithDeprecatedProductScale(DateTime? date, List<Product> products);
    void GetProductsWithDeprecatedProductScale(DateTime? date, List<Product> products,
      AsyncErrorHandler errorHandler, Action<HashSet<String>> resultHandler);
    Task<HashSet<String>> GetProductsWithDeprecatedProductScale(DateTime? date,
                                                                List<Product> products,
                                                                object asyncState,
                                                                TimeSpan? requestTimeout = null);
    #endif
  }
} // end namespace Brarovo.Data
