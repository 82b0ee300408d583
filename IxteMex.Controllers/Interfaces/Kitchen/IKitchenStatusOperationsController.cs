using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Controllers.Interfaces.Kitchen
{
    /// <summary>
    /// Операции смены статуса приготовления позиций на кухонном экране.
    /// </summary>
    public interface IKitchenStatusOperationsController
    {
        /// <summary>
        /// Переводит позиции заказа (целиком) в указанный статус.
        /// </summary>
        void ChangeKitchenProductsStatus(
            IKitchenOrderModel order,
            IEnumerable<IKitchenOrderItemModel> orderItemModels,
            ProductProcessingStatus newStatus,
            IAllKitchenProductsModel allKitchenProductsModel,
            IKitchenScreenController kitchenScreenController);

        /// <summary>
        /// Переводит указанное количество каждой позиции заказа в указанный статус.
        /// </summary>
        void ChangeKitchenProductsStatus(
            IKitchenOrderModel order,
            IEnumerable<(IKitchenOrderItemModel item, decimal amount)> orderItemModelsWithAmounts,
            ProductProcessingStatus newStatus,
            IAllKitchenProductsModel allKitchenProductsModel,
            IKitchenScreenController kitchenScreenController);

        /// <summary>
        /// Переводит позиции заказа в следующий статус.
        /// </summary>
        void ChangeKitchenProductsStatusToNext(
            IKitchenOrderModel orderModel,
            IEnumerable<IKitchenOrderItemModel> orderItemModels,
            IAllKitchenProductsModel allKitchenProductsModel,
            IKitchenScreenController kitchenScreenController,
            bool isChangeRelativeToMinStatus = true);

        /// <summary>
        /// Возвращает позиции заказа в предыдущий статус.
        /// </summary>
        void ChangeKitchenProductsStatusToPrevious(
            IKitchenOrderModel orderModel,
            IEnumerable<IKitchenOrderItemModel> orderItemModels,
            IAllKitchenProductsModel allKitchenProductsModel,
            IKitchenScreenController kitchenScreenController);

        /// <summary>
        /// Сохраняет новый статус отложенно изменяемых позиций.
        /// </summary>
        void SetKitchenProductsStatus(
            IKitchenOrderModel orderModel,
            IReadOnlyCollection<(IKitchenOrderItemModel item, decimal amount)> separateItems,
            ProductProcessingStatus newStatus,
            IAllKitchenProductsModel allKitchenProductsModel);
    }
}
