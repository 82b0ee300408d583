using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Controllers
{
    internal partial class OrderEditController
    {
        private abstract partial class StateBaseSelectionMode : StateOrderEditControllerBase
        {
            /// <summary>
            /// Runs on a product line that Order.CreateProduct has just made, before it joins the
            /// order: the size, the weight, the product's mark, the required group modifiers, the
            /// simple modifiers with a default amount (marked ones scanned one by one), the stop
            /// list, then the plug-ins' check. A step that is cancelled removes the line.
            /// A time-pay service line only goes through the stop list and the plug-ins.
            /// </summary>
            private CreateProductAddedAdditionalActionsResult CreateProductAdditionalActions(IOrderItemWithChildrenModelBase item,
                bool hasBarcodeWithWeight, IReadOnlyCollection<IProductSize> allowedSizes, bool markAlreadyChosen,
                bool isCommodityMarkScanningSkipped)
            {
                var permissionForced = false;
                if (item is IOrderItemProductModel product)
                {
                    if (!TrySelectAddedProductSize(product, allowedSizes, ref permissionForced)
                        || !CheckProductWeight(product, hasBarcodeWithWeight))
                    {
                        return CreateProductAddedAdditionalActionsResult.CancelAll;
                    }

                    if (isCommodityMarkScanningSkipped)
                    {
                        product.ProductOrderItem.IsCommodityMarkScanningSkipped = true;
                    }
                    else if (!markAlreadyChosen && !OrderOperationsController.CheckCommodityMark(Order, product.ProductOrderItem, null))
                    {
                        return CreateProductAddedAdditionalActionsResult.CancelAll;
                    }

                    if (ValidateMarkedProduct(product) == CreateProductAddedAdditionalActionsResult.Finish)
                    {
                        return CreateProductAddedAdditionalActionsResult.CancelAll;
                    }

                    foreach (var groupModifier in product.AvailableModifiers.OfType<IAvailableGroupModifierModel>().Where(m => m.IsRequired).ToList())
                    {
                        if (!TryChooseRequiredGroupModifier(product, groupModifier, ref permissionForced, out var result))
                        {
                            return result;
                        }
                    }

                    foreach (var simpleModifier in product.AvailableModifiers.OfType<IAvailableSimpleModifierModel>().Where(m => m.DefaultAmount > 0).ToList())
                    {
                        var simpleModifiers = new List<IOrderItemSimpleModifierModel>();
                        if (simpleModifier.Product.BaseProduct.CanSetMark())
                        {
                            var markResult = Services.License.IsMultiQtyMarksActive
                                ? CreateMultiQtyMarkModifiers(product, simpleModifier, simpleModifiers)
                                : CreateSingleMarkModifiers(product, simpleModifier, simpleModifiers);
                            if (markResult == CreateProductAddedAdditionalActionsResult.Finish)
                            {
                                simpleModifiers.ForEach(m => m.Dispose());
                                return CreateProductAddedAdditionalActionsResult.CancelAll;
                            }
                        }
                        else
                        {
                            var modifier = product.CreateModifierFor(simpleModifier);
                            modifier.ChangeAmount(simpleModifier.DefaultAmount);
                            simpleModifiers.Add(modifier);
                        }

                        simpleModifiers.ForEach(product.AddModifier);
                    }

                    if (!permissionForced && !CheckStopList(GetAllProductAmounts(product.ProductOrderItem), out permissionForced))
                    {
                        return CreateProductAddedAdditionalActionsResult.CancelAll;
                    }
                }
                else if (!CheckStopList(item.Dish, null, item.Amount))
                {
                    return CreateProductAddedAdditionalActionsResult.CancelAll;
                }

                return ActionOnBeforeAddOrderItem(Order.Builder, new[] { item.Id }, CurrentUser)
                    ? CreateProductAddedAdditionalActionsResult.True
                    : CreateProductAddedAdditionalActionsResult.CancelAll;
            }
        }
    }
}
