namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products
{
  /// <summary>
  /// Интерфейс для использования продукта в методах <see cref="IOrderModel"/> и <see cref="IBaseOrderModel"/>
  /// Допускаются реализации: <see cref="IProductModel"/> и <see cref="IComboItemModel"/>
  /// </summary>
  public interface IProductWithAdditionalCost
  {
    /// <summary>
    /// Продукт
    /// </summary>
    IProductModel Product { get; }

    /// <summary>
    /// Доплата за продукт
    /// </summary>
    decimal AdditionalCost { get; }

    /// <summary>
    /// Есть ли у группы блюд аллергены
    /// </summary>
    bool HasAllergenGroups { get; }
  }
}
