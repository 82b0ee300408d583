using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products
{
  /// <summary>
  /// Модель размера продукта для использования в методах <see cref="IOrderModel"/>
  /// </summary>
  public interface IProductSizeModel
  {
    /// <summary>
    /// Базовый размер посуды
    /// </summary>
    IProductSize BaseSize { get; }

    /// <summary>
    /// Доплата за размер
    /// </summary>
    decimal AdditionalCostForSize { get; }
  }
}
