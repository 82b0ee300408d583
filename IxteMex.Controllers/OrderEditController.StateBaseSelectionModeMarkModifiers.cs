#region Usings

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using log4net;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Clients;
using Brarovo.CashServer.Services.Data.DiscountsAndSurcharges;
using Brarovo.CashServer.Services.Data.Events;
using Brarovo.CashServer.Services.Data.Export;
using Brarovo.CashServer.Services.Data.Help;
using Brarovo.CashServer.Services.Data.History;
using Brarovo.CashServer.Services.Data.Markdowns;
using Brarovo.CashServer.Services.Data.Menu;
using Brarovo.CashServer.Services.Data.Menu.ExternalMenu;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders.DiscountSettings;
using Brarovo.CashServer.Services.Data.Orders.ProductItems;
using Brarovo.CashServer.Services.Data.Orders.SurchargeSettings;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Requests;
using Brarovo.CashServer.Services.Data.RestaurantCharacteristics;
using Brarovo.CashServer.Services.Data.Warehouse;
using Brarovo.CashServer.Services.Discounts;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.ExternalMenu;
using Brarovo.CashServer.Services.EntityBuilders.MenuEntities;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Payents;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.MenuMetadata;
using Brarovo.Data.MenuMetadata.Dto;
using Brarovo.Data.ModifierViews;
using Brarovo.Data.ModifierWithSubgroupsViews;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Localization;
using IxteMex.Localization.Resources;
using EventHandler=System.EventHandler;
using System.Media;
using IxteMex.PrintTemplates;
using Environment = System.Environment;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Controllers.Interfaces;
using Brarovo.Framework;
using Brarovo.CashServer.Services.Data.PriceList.Obsolete;
using Brarovo.Data.MenuMetadata.Dto.Special;
using Brarovo.Framework.Common.Helpers;
#if NET7_0_OR_GREATER
using Brarovo.Internal.BraratroLogging;
using System.Numerics;
#endif

#endregion
namespace IxteMex.Controllers
{
    using CommodityMarkInfo = Brarovo.CashServer.Services.Data.CommodityMarkInfo;

    internal partial class OrderEditController
    {
        private abstract partial class StateBaseSelectionMode : StateOrderEditControllerBase
        {
            protected bool CopyProductAdditionalActions(IProductOrderItemBuilder productOrderItemBuilder)
            {
                var resultStopList = CheckStopList(GetAllProductAmounts(productOrderItemBuilder, productOrderItemBuilder.ProductSize));
                if (resultStopList == false)
                    return false;

                var resultCommodityMark = CheckCommodityMarksOnCopy(productOrderItemBuilder);
                return resultCommodityMark && ActionOnBeforeAddOrderItem(Order.Builder, productOrderItemBuilder.WithIncludedChildren().Select(i=> i.Id).ToList(), CurrentUser);
            }

            protected bool CopyCompoundAdditionalActions(ICompoundOrderItemBuilder compoundOrderItem)
            {
                return ActionOnBeforeAddOrderItem(Order.Builder, compoundOrderItem.WithIncludedChildren().Select(i => i.Id).StartWith(compoundOrderItem.Id).ToList(), CurrentUser);
            }

            private CreateProductAddedAdditionalActionsResult CreateMultiQtyMarkModifiers(IOrderItemProductModel product,
                IAvailableSimpleModifierModel availableSimpleModifier, List<IOrderItemSimpleModifierModel> simpleModifiers)
            {
                var tempModifier = product.CreateModifierFor(availableSimpleModifier);
                var (commodityMarkState, commodityMark, alcoCodes) = OrderOperationsController.GetCommodityMarkForDish(
                    Order,
                    tempModifier.ChoiceBindingEntry,
                    product.ProductOrderItem,
                    false,
                    simpleModifiers
                        .Where(m => m.CommodityMark?.MarkBarcode != null)
                        .Select(m => m.CommodityMark.MarkBarcode)
                        .ToList());
                switch (commodityMarkState)
                {
                    case CommodityMarkState.Canceled:
                        tempModifier.Dispose();
                        return CreateProductAddedAdditionalActionsResult.Finish;
                    case CommodityMarkState.NotAlcoholMark:
                        tempModifier.ChangeAmount(availableSimpleModifier.DefaultAmount);
                        simpleModifiers.Add(tempModifier);
                        return CreateProductAddedAdditionalActionsResult.Continue;
                    case CommodityMarkState.LowAlcoholMark:
                        tempModifier.ChangeAmount(availableSimpleModifier.DefaultAmount);
                        simpleModifiers.Add(tempModifier);
                        return CreateProductAddedAdditionalActionsResult.Continue;
                    case CommodityMarkState.Skipped:

                        var modifier = simpleModifiers.FirstOrDefault(m =>
                            m.ChoiceBinding.Product == tempModifier.Product &&
                            m.ChoiceBindingEntry.IsCommodityMarkScanningSkipped);

                        if (modifier != null)
                        {
                            modifier.ChangeAmount(modifier.Amount + availableSimpleModifier.DefaultAmount);
                            tempModifier.Dispose();
                        }
                        else
                        {
                            tempModifier.ChoiceBindingEntry.IsCommodityMarkScanningSkipped = true;
                            tempModifier.ChangeAmount(availableSimpleModifier.DefaultAmount);
                            simpleModifiers.Add(tempModifier);
                        }

                        return CreateProductAddedAdditionalActionsResult.Continue;
                    default:
                        if (alcoCodes != null && alcoCodes.Count > 0)
                        {
                            var codes = alcoCodes.Select(codeValue => new OrderItemIdentifierCode(
                                Guid.NewGuid(),
                                new IdentifierCode(codeValue),
                                IdentifierCodeFlags.Egais | IdentifierCodeFlags.IsMultiMark |
                                IdentifierCodeFlags.RequestedDeclaration
                            )).ToArray();

                            tempModifier.ChoiceBindingEntry.AddIdentifierCodesToUnit(codes);
                            tempModifier.ChangeAmount(alcoCodes.Count);
                            simpleModifiers.Add(tempModifier);
                            return CreateProductAddedAdditionalActionsResult.Continue;
                        }
                        if (Order.Builder.RestaurantSection.CommodityMarkDelayedScan)
                        {
                            return CreateProductAddedAdditionalActionsResult.Continue;
                        }
                        tempModifier.Dispose();
                        return CreateProductAddedAdditionalActionsResult.Finish;
                }
            }

            private CreateProductAddedAdditionalActionsResult CreateSingleMarkModifiers(IOrderItemProductModel product,
                IAvailableSimpleModifierModel availableSimpleModifier, List<IOrderItemSimpleModifierModel> simpleModifiers)
            {
                foreach (var __ in Enumerable.Range(0, availableSimpleModifier.DefaultAmount))
                {
                    var tempModifier = product.CreateModifierFor(availableSimpleModifier);
                    var (commodityMarkState, commodityMark, alcoCodes) = OrderOperationsController.GetCommodityMarkForDish(
                        Order,
                        tempModifier.ChoiceBindingEntry,
                        product.ProductOrderItem,
                        true,
                        simpleModifiers
                            .Where(m => m.CommodityMark?.MarkBarcode != null)
                            .Select(m => m.CommodityMark.MarkBarcode)
                            .ToList());
                    if (commodityMarkState == CommodityMarkState.Canceled)
                    {
                        tempModifier.Dispose();
                        return CreateProductAddedAdditionalActionsResult.Finish;
                    }
                    if (commodityMarkState == CommodityMarkState.NotAlcoholMark)
                    {
                        tempModifier.ChangeAmount(availableSimpleModifier.DefaultAmount);
                        simpleModifiers.Add(tempModifier);
                        break;
                    }
                    tempModifier.ChoiceBindingEntry.SetMark(commodityMark, alcoCodes);
                    tempModifier.ChoiceBindingEntry.IsCommodityMarkScanningSkipped = commodityMarkState == CommodityMarkState.Skipped;
                    if (commodityMarkState == CommodityMarkState.Skipped)
                    {
                        var modifier = simpleModifiers.FirstOrDefault(m =>
                            m.ChoiceBinding.Product == tempModifier.ChoiceBinding.Product &&
                            m.ChoiceBindingEntry.IsCommodityMarkScanningSkipped);

                        if (modifier != null)
                        {
                            modifier.ChangeAmount(modifier.Amount + 1);
                            tempModifier.Dispose();
                            continue;
                        }
                    }
                    tempModifier.ChangeAmount(1);
                    simpleModifiers.Add(tempModifier); 
                }
                return CreateProductAddedAdditionalActionsResult.Continue;
            }

            private CreateProductAddedAdditionalActionsResult ValidateMarkedProduct(IOrderItemProductModel product)
            {
                var commodityMark = product.ProductOrderItem.CommodityMark;
                if (commodityMark == null)
                {
                    return CreateProductAddedAdditionalActionsResult.Continue;
                }

                var item = Order.Builder.FindFirstExistingMark(commodityMark.MarkBarcode, product.Id);
                if (item == null)
                {
                    return CreateProductAddedAdditionalActionsResult.Continue;
                }

                if (commodityMark.Container == null ||
                    (commodityMark.Container != null && item.Dish.Id != product.Dish.Id))
                {
                    Services.Messages.AddWarningMessage(OrderScreenLocalResources.MarkAlreadyRead,
                        "velvoBex", CommonConstants.RemoveWarningMessagesInterval);
                    return CreateProductAddedAdditionalActionsResult.Finish;
                }

                return CreateProductAddedAdditionalActionsResult.Continue;
            }

            private bool ActionOnBeforeAddOrderItem(IBaseOrderBuilder order, IReadOnlyCollection<Guid> orderItemIds, IUser user)
            {
                if (!Services.ApiExtensions.Notifications.HasBeforeAddOrderItemsHandlers)
                    return true;

                try
                {
                    ViewManager.ExecuteWithProgressBar(
                        changeMessage => { ServiceFactory.Instance.ApiExtensions.ActionOnBeforeAddOrderItem(order, orderItemIds, user, changeMessage); },
                        AdditionalOperationsLocalResources.PerformPluginAction);
                }
                catch (OperationCanceledException e)
                {
                    ViewManager.MessageBox.ShowError(OrderScreenLocalResources.CannotAddOrderItem + (string.IsNullOrWhiteSpace(e.Message) ? string.Empty : " " + e.Message));
                    return false;
                }
                return true;
            }

            private bool TrySelectAddedProductSize(IOrderItemProductModel product, IReadOnlyCollection<IProductSize> allowedSizes, ref bool permissionForced)
            {
                if (product == null) throw new ArgumentNullException(nameof(product));

                var scale = product.Dish.Scale;
                if (scale == null) return true;

                if (product.ProductSize != null)
                {
                    product.UpdateProductSize();
                    product.UpdateSalePrice();
                    return true;
                }

                var defaultSize = scale.GetAvailableDefaultSize(product.Dish, Order.Builder.RestaurantSection, Order.Builder.GetPriceCategory(), product.ProductOrderItem.PriceListDocumentId,
                    Order.Builder.PricingTime ?? product.PrintTime);
                if (defaultSize != null)
                {
                    if (!permissionForced && !CheckStopList(GetAllProductAmounts(product.ProductOrderItem, defaultSize), out permissionForced))
                    {
                        return false;
                    }
                    product.ProductOrderItem.ProductSize = defaultSize;
                    product.UpdateProductSize();
                    product.UpdateSalePrice();
                    return true;
                }

                var sizes = scale.GetAvailableSizes(product.Dish, Order.Builder.RestaurantSection, Order.Builder.GetPriceCategory(), product.ProductOrderItem.PriceListDocumentId,
                    Order.Builder.PricingTime ?? product.PrintTime);
                if (allowedSizes != null) sizes = sizes.Intersect(allowedSizes).ToList();

                if (!ModelFactory.ActiveSession.CurrentUserPermissions.Contains(Permission.CAN_SELL_STOP_LIST) && Services.FrontEntities.GetSingleton<IFrontGroupSettings>().HideOutOfStockItemsFromPos)
                {
                    sizes = sizes.Where((size) => !ServiceFactory.Instance.StopList.IsInStopList(product.Product, size, decimal.One)).ToList();
                }

                switch (sizes.Count)
                {
                    case 0:
                        {
                            var message = string.Format(OrderScreenLocalResources.CannotAddScaledProductWithoutCompatibleSizesMessageFormat, product.Name, scale.Name);
                            MessageBox.ShowError(message);
                        }
                        return false;
                    case 1:
                        var singleSize = sizes.Single();
                        if (!permissionForced && !CheckStopList(GetAllProductAmounts(product.ProductOrderItem, singleSize), out permissionForced))
                        {
                            return false;
                        }
                        product.ProductOrderItem.ProductSize = singleSize;
                        product.UpdateProductSize();
                        product.UpdateSalePrice();
                        return true;
                }

                var sizeFromUser = ViewManager.ShowProductSizeWithStopListChooser(product.Product, sizes, scale);
                if (sizeFromUser == null)
                {
                    return false;
                }
                if (!permissionForced && !CheckStopList(GetAllProductAmounts(product.ProductOrderItem, sizeFromUser), out permissionForced))
                {
                    return false;
                }
                product.ProductOrderItem.ProductSize = sizeFromUser;
                product.UpdateProductSize();
                product.UpdateSalePrice();
                return true;
            }
        }
    }
}
