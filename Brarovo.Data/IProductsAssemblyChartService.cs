/*
 * Declares the client contract for assembly charts: saving one chart or a collection, deleting
 * one, and several queries that return charts grouped by product, built into trees, or paired with
 * version warnings. Every operation comes in three shapes with the same business parameters. One
 * returns an IServiceMethodCall<T>. One takes an AsyncErrorHandler and a result callback. One
 * returns a Task<T> and takes an asyncState object plus an optional requestTimeout. The result
 * type matches across the shapes, except that operations with an Object result hand their callback
 * no argument.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
  /// <summary>
  /// Методы, связанные с техкартами
  /// </summary>
  public interface IProductsAssemblyChartService
  {
    #region AssemblyChart

		/// <summary>
		/// Сохранить техкарту
		/// </summary>
		/// <param name="chart">техкарта</param>
		/// <param name="overwrite">делать ли overwrite существующей техкарты продукта, если у неё для переданной даты 
		/// действия тот же период действия</param>
    IServiceMethodCall<AssemblyChartSaveResult> SaveAssemblyChart(AssemblyChart chart, bool overwrite);
    /// <summary>
    /// Callback form of the save: the AssemblyChartSaveResult arrives through resultHandler, and
    /// failures go to errorHandler instead of being returned.
    /// </summary>
    void SaveAssemblyChart(AssemblyChart chart, bool overwrite, AsyncErrorHandler errorHandler, Action<AssemblyChartSaveResult> resultHandler);
    /// <summary>
    /// Task form of the save; requestTimeout may be omitted, in which case null is passed, and
    /// asyncState travels with the request as an untyped object.
    /// </summary>
    Task<AssemblyChartSaveResult> SaveAssemblyChart(AssemblyChart chart, bool overwrite, object asyncState, TimeSpan? requestTimeout = null);

    /// <summary>
    /// Saves a whole collection in one call; unlike the single save it takes no overwrite flag, and
    /// its result is typed as Object, so it reports no per-chart outcome.
    /// </summary>
    IServiceMethodCall<Object> SaveAssemblyChartList(ICollection<AssemblyChart> charts);
    /// <summary>
    /// The completion callback takes no arguments, matching the Object result of the other two
    /// forms.
    /// </summary>
    void SaveAssemblyChartList(ICollection<AssemblyChart> charts, AsyncErrorHandler errorHandler, Action resultHandler);
    Task<Object> SaveAssemblyChartList(ICollection<AssemblyChart> charts, object asyncState, TimeSpan? requestTimeout = null);



    /// <summary>
    /// Deletes by id alone, a nullable Guid, rather than by the chart object; like the list save,
    /// its result carries no data.
    /// </summary>
    IServiceMethodCall<Object> DeleteAssemblyChart(Guid? chartId);
    void DeleteAssemblyChart(Guid? chartId, AsyncErrorHandler errorHandler, Action resultHandler);
    Task<Object> DeleteAssemblyChart(Guid? chartId, object asyncState, TimeSpan? requestTimeout = null);

    #endregion    


    #region AssemblyChart

    /// <summary>
    /// Returns charts grouped by product, where each product maps to a collection that can hold
    /// several charts, scoped by a nullable start date and a department.
    /// </summary>
    IServiceMethodCall<Dictionary<Product, ICollection<AssemblyChart>>> GetAllAssemblyCharts(DateTime? dateFrom,
                                                                                             DepartmentEntity department);
    void GetAllAssemblyCharts(DateTime? dateFrom, DepartmentEntity department,
      AsyncErrorHandler errorHandler, Action<Dictionary<Product, ICollection<AssemblyChart>>> resultHandler);
    /// <summary>
    /// As in every Task form here, asyncState and the optional requestTimeout come after the
    /// business parameters.
    /// </summary>
    Task<Dictionary<Product, ICollection<AssemblyChart>>> GetAllAssemblyCharts(DateTime? dateFrom,
                                                                                DepartmentEntity department,
                                                                                object asyncState,
                                                                                TimeSpan? requestTimeout = null);

    /// <summary>
    /// Same result shape as GetAllAssemblyCharts, but the scope is an explicit product list instead
    /// of a department.
    /// </summary>
    IServiceMethodCall<Dictionary<Product, ICollection<AssemblyChart>>> GetAllAssemblyChartsForProducts(DateTime? dateFrom,
                                                                                                         List<Product> products);
    void GetAllAssemblyChartsForProducts(DateTime? dateFrom, List<Product> products,
      AsyncErrorHandler errorHandler, Action<Dictionary<Product, ICollection<AssemblyChart>>> resultHandler);
    Task<Dictionary<Product, ICollection<AssemblyChart>>> GetAllAssemblyChartsForProducts(DateTime? dateFrom,
                                                                                          List<Product> products,
                                                                                          object asyncState,
                                                                                          TimeSpan? requestTimeout = null);

    /// <summary>
    /// Takes both ends of a date range, dateFrom and dateTo, plus the dishes to look up, and
    /// returns a collection of charts per dish.
    /// </summary>
    IServiceMethodCall<Dictionary<Product, ICollection<AssemblyChart>>> GetAssemblyChartsIntersection(DateTime? dateFrom,
                                                                                                       DateTime? dateTo,
                                                                                                       List<Product> dishes);
    void GetAssemblyChartsIntersection(DateTime? dateFrom, DateTime? dateTo, List<Product> dishes,
      AsyncErrorHandler errorHandler, Action<Dictionary<Product, ICollection<AssemblyChart>>> resultHandler);
    Task<Dictionary<Product, ICollection<AssemblyChart>>> GetAssemblyChartsIntersection(DateTime? dateFrom,
                                                                                        DateTime? dateTo,
                                                                                        List<Product> dishes,
                                                                                        object asyncState,
                                                                                        TimeSpan? requestTimeout = null);
    
    /// <summary>
    /// Starts from one chart rather than from a product, and returns a single AssemblyChartsTree
    /// for it.
    /// </summary>
    IServiceMethodCall<AssemblyChartsTree> GetAllAssemblyChartsRecursive(AssemblyChart assemblyChart);
    void GetAllAssemblyChartsRecursive(AssemblyChart assemblyChart,
      AsyncErrorHandler errorHandler, Action<AssemblyChartsTree> resultHandler);
    Task<AssemblyChartsTree> GetAllAssemblyChartsRecursive(AssemblyChart assemblyChart,
                                                           object asyncState,
                                                           TimeSpan? requestTimeout = null);
    
    /// <summary>
    /// Combines a product list, a department and a date, and returns one AssemblyChartsTree per
    /// product instead of a flat collection.
    /// </summary>
    IServiceMethodCall<Dictionary<Product, AssemblyChartsTree>> GetAssemblyChartsTree(DateTime? dateFrom,
                                                                                      List<Product> products, DepartmentEntity department);
    void GetAssemblyChartsTree(DateTime? dateFrom, List<Product> products, DepartmentEntity department,
      AsyncErrorHandler errorHandler, Action<Dictionary<Product, AssemblyChartsTree>> resultHandler);
    Task<Dictionary<Product, AssemblyChartsTree>> GetAssemblyChartsTree(DateTime? dateFrom,
                                                                        List<Product> products,
                                                                        DepartmentEntity department,
                                                                        object asyncState,
                                                                        TimeSpan? requestTimeout = null);
    
    /// <summary>
    /// Lists the charts of one product keyed by the chart itself, each paired with an
    /// AssemblyChartVersionWarning value.
    /// </summary>
    IServiceMethodCall<Dictionary<AssemblyChart, AssemblyChartVersionWarning>> GetAllAssemblyChartsForProduct(Product product);
    void GetAllAssemblyChartsForProduct(Product product,
      AsyncErrorHandler errorHandler, Action<Dictionary<AssemblyChart, AssemblyChartVersionWarning>> resultHandler);
    Task<Dictionary<AssemblyChart, AssemblyChartVersionWarning>> GetAllAssemblyChartsForProduct(Product product,
                                                                                                object asyncState,
                                                                                                TimeSpan? requestTimeout = null);
    
    /// <summary>
    /// Takes no business arguments, only the async plumbing in the other two forms, and yields a
    /// single bool.
    /// </summary>
    IServiceMethodCall<bool> IsAssemblyChartsEditable();
    void IsAssemblyChartsEditable(
      AsyncErrorHandler errorHandler, Action<bool> resultHandler);
    Task<bool> IsAssemblyChartsEditable(object asyncState,
                                        TimeSpan? requestTimeout = null);
    
    /// <summary>
    /// Получить текущие техкарты для всех продуктов из коллекции
    /// </summary>
    /// <param name="products">продукты</param>
    IServiceMethodCall<Dictionary<Product, AssemblyChart>> GetCurrentAssemblyChartForProducts(HashSet<Product> products);
    /// <summary>
    /// Because the input is a HashSet, products that compare equal are passed only once, and the
    /// result maps each product to a single chart, not a collection.
    /// </summary>
    void GetCurrentAssemblyChartForProducts(HashSet<Product> products,
      AsyncErrorHandler errorHandler, Action<Dictionary<Product, AssemblyChart>> resultHandler);
    Task<Dictionary<Product, AssemblyChart>> GetCurrentAssemblyChartForProducts(HashSet<Product> products,
                                                                                object asyncState,
                                                                                TimeSpan? requestTimeout = null);
    

    /// <summary>
    /// Takes only the dishes, with no date or department, and returns the same per-product
    /// collection shape as the other list queries.
    /// </summary>
    IServiceMethodCall<Dictionary<Product, ICollection<AssemblyChart>>> GetLoadedAssemblyCharts(List<Product> dishes);
    void GetLoadedAssemblyCharts(List<Product> dishes,
      AsyncErrorHandler errorHandler, Action<Dictionary<Product, ICollection<AssemblyChart>>> resultHandler);
    Task<Dictionary<Product, ICollection<AssemblyChart>>> GetLoadedAssemblyCharts(List<Product> dishes,
                                                                                  object asyncState,
                                                                                  TimeSpan? requestTimeout = null);

    #endregion
  }
}
