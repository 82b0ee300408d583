using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products
{
  /// <summary>
  /// Access to the product tree and menu builders. The getters come in two forms, one that skips
  /// deleted nodes and one that returns any node.
  /// </summary>
  public interface IAllProductsModel
  {
    /// <summary>
    /// Получить недельтную ноду продукта
    /// </summary>
    /// <param name="productTreeNodeId">Id ноды</param>
    /// <returns>Модель ноды</returns>
    IProductTreeNodeModel GetNotDeletedProductTreeNode(Guid productTreeNodeId);

    /// <summary>
    /// Получить ноду группы продуктов
    /// </summary>
    /// <param name="productGroup">Группа продуктов</param>
    /// <returns>Модель ноды группы продуктов</returns>
    IProductGroupModel GetProductGroup(IProductGroup productGroup);

    /// <summary>
    /// Получить неудаленную ноду продукта
    /// </summary>
    /// <param name="productId">Id продукта</param>
    /// <returns>Модель ноды</returns>
    IProductModel GetNotDeletedProduct(Guid productId);

    /// <summary>
    /// Получить ноду продукта
    /// </summary>
    /// <param name="productId">Id продукта</param>
    /// <returns>Модель ноды</returns>
    IProductModel GetProduct(Guid productId);

    /// <summary>
    /// Получить все продукты
    /// </summary>
    /// <returns>Модели всех продуктов</returns>
    IEnumerable<IProductModel> GetAllProducts();

    /// <summary>
    /// Сейчас трекинг запущен и нужно актуализировать время окончания партий
    /// </summary>
    /// <returns>Индикатор того, что трекинг должен быть инвалидирован</returns>
    IDisposable TrackProductBatchesExpirationInfo();

    /// <summary>
    /// Создает модель меню скидок.
    /// </summary>
    /// <param name="productPriceProvider">Модель провайдера цен.</param>
    /// <returns>Модель меню скидок.</returns>
    ILoyaltyActionsMenuModel CreateLoyaltyActionsMenu(IProductPriceProvider productPriceProvider);

    /// <summary>
    /// Создаёт модель меню с комбо скидками.
    /// </summary>
    /// <param name="productPriceProvider">Модель провайдера цен</param>
    /// <returns>Модель компо меню</returns>
    IComboMenuModel CreateLoyaltyActionsComboMenu(IProductPriceProvider productPriceProvider);
}
}
