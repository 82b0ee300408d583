/*
 * Converts kitchen order items that a plugin sends through the API into the server's kitchen DTOs,
 * and also holds two private helpers: a session-to-register match and a wrapper around a plugin's
 * before-print handler. The converter gets its lookup dictionaries once, in its constructor. Every
 * conversion method then turns the ids on an item into server objects through those dictionaries.
 * Modifiers pass through a shared filter, so only kitchen-entry modifiers reach the server DTOs.
 * Compound items also convert their one or two components in the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Extensions;
using ApiKitchen = IxteMex.Api.Data.Kitchen;
using ServerKitchen = Brarovo.CashServer.Services.Kitchen;
using ApiTextDocumentExtensions = IxteMex.Api.Data.Cheques.TextDocumentExtensions;
using ServerTextDocumentExtensions = Brarovo.CashServer.Services.Data.TextDocumentExtensions;

namespace IxteMex.Api.V8Preview6
{
	/// <summary>
	/// Реализация набора операций, доступных плагинам. Расширение для внутренних плагинов.
	/// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Holds no state besides the five lookups, so one instance can convert any number of items
        /// that draw on the same reference data.
        /// </summary>
        private sealed class KitchenOrderItemsConverter
        {
            /// <summary>
            /// These are the caller's own dictionaries, stored by reference, so later changes to
            /// them show up here. Every id an item carries must be a key in the matching
            /// dictionary, or the indexer throws KeyNotFoundException.
            /// </summary>
            private readonly Dictionary<Guid, IRestaurantSection> cookingPlaces;
            private readonly Dictionary<Guid, ICookingPlaceType> cookingPlaceTypes;
            private readonly Dictionary<Guid, IProductSize> productSizes;
            private readonly Dictionary<Guid, IProduct> products;
            private readonly Dictionary<Guid, IModifierSchema> modifiersSchemas;

            public KitchenOrderItemsConverter(
                Dictionary<Guid, IRestaurantSection> cookingPlaces,
                Dictionary<Guid, ICookingPlaceType> cookingPlaceTypes,
                Dictionary<Guid, IProductSize> productSizes,
                Dictionary<Guid, IProduct> products,
                Dictionary<Guid, IModifierSchema> modifiersSchemas)
            {
                this.cookingPlaces = cookingPlaces;
                this.cookingPlaceTypes = cookingPlaceTypes;
                this.productSizes = productSizes;
                this.products = products;
                this.modifiersSchemas = modifiersSchemas;
            }

            /// <summary>
            /// Product size and comment are optional: a missing ProductSizeId or Comment gives
            /// null. Modifiers go through ConvertModifiers, so modifiers that are not kitchen
            /// entries are dropped from the result rather than copied.
            /// </summary>
            public ServerKitchen.KitchenOrderProductItemDto ConvertProductItem(ApiKitchen.KitchenOrderProductItemDto item)
            {
                return new ServerKitchen.KitchenOrderProductItemDto(
                    item.BaseOrderItemId,
                    cookingPlaces[item.CookingPlaceId],
                    cookingPlaceTypes[item.CookingPlaceTypeId],
                    item.CookingTime,
                    item.PrintTime,
                    item.ServeGroupNumber,
                    item.OrderRank,
                    item.GuestName,
                    item.Comment != null ? new ServerKitchen.KitchenOrderItemCommentDto(item.Comment.Comment, item.Comment.Deleted) : null,
                    item.ProductSizeId.HasValue ? productSizes[item.ProductSizeId.Value] : null,
                    products[item.ProductId],
                    item.ItemSaleEventId,
                    item.ItemCookingEventId,
                    item.Amount,
                    ConvertModifiers(item.Modifiers));
            }

            /// <summary>
            /// The checks short-circuit in order: common modifiers, primary product, primary
            /// modifiers, then the secondary component. Both component products are tested against
            /// the compound item's CookingPlaceId, while each modifier is tested against its own
            /// CookingPlaceId.
            /// </summary>
            public bool HasKitchenEntries(ApiKitchen.KitchenOrderCompoundItemDto item)
            {
                return item.CommonModifiers.Any(IsKitchenModifier)
                    || Services.Kitchen.IsKitchenOrderEntry(products[item.PrimaryComponent.ProductId], cookingPlaces[item.CookingPlaceId])
                    || item.PrimaryComponent.Modifiers.Any(IsKitchenModifier)
                    || item.SecondaryComponent != null
                        && (Services.Kitchen.IsKitchenOrderEntry(products[item.SecondaryComponent.ProductId], cookingPlaces[item.CookingPlaceId])
                            || item.SecondaryComponent.Modifiers.Any(IsKitchenModifier));
            }

            /// <summary>
            /// Does not call HasKitchenEntries itself. A compound item with no kitchen entries
            /// still converts, and its modifier lists may come out empty. ModifierSchemaId must be
            /// a key in the schema lookup.
            /// </summary>
            public ServerKitchen.KitchenOrderCompoundItemDto ConvertCompoundItem(ApiKitchen.KitchenOrderCompoundItemDto item)
            {
                return new ServerKitchen.KitchenOrderCompoundItemDto(
                    item.BaseOrderItemId,
                    cookingPlaces[item.CookingPlaceId],
                    cookingPlaceTypes[item.CookingPlaceTypeId],
                    item.CookingTime,
                    item.PrintTime,
                    item.ServeGroupNumber,
                    item.OrderRank,
                    item.GuestName,
                    item.Comment != null ? new ServerKitchen.KitchenOrderItemCommentDto(item.Comment.Comment, item.Comment.Deleted) : null,
                    item.ProductSizeId.HasValue ? productSizes[item.ProductSizeId.Value] : null,
                    modifiersSchemas[item.ModifierSchemaId],
                    ConvertModifiers(item.CommonModifiers),
                    ConvertComponent(item.PrimaryComponent),
                    item.SecondaryComponent != null ? ConvertComponent(item.SecondaryComponent) : null);
            }

            private ServerKitchen.KitchenOrderCompoundItemComponentDto ConvertComponent(ApiKitchen.KitchenOrderCompoundItemComponentDto component)
            {
                return new ServerKitchen.KitchenOrderCompoundItemComponentDto(
                    component.BaseCompoundItemComponentId,
                    products[component.ProductId],
                    component.ItemSaleEventId,
                    component.ItemCookingEventId,
                    component.Amount,
                    ConvertModifiers(component.Modifiers));
            }

            /// <summary>
            /// ToList makes the filtered result a fixed list, so the API sequence is read once.
            /// Empty input gives an empty list, and null input makes Where throw
            /// ArgumentNullException.
            /// </summary>
            private IReadOnlyCollection<ServerKitchen.KitchenOrderModifierItemDto> ConvertModifiers(IEnumerable<ApiKitchen.KitchenOrderModifierItemDto> modifiers)
            {
                return modifiers.Where(IsKitchenModifier).Select(ConvertModifier).ToList();
            }

            /// <summary>
            /// Each modifier is judged by its own product and cooking place, not by its parent's.
            /// </summary>
            private bool IsKitchenModifier(ApiKitchen.KitchenOrderModifierItemDto modifier)
            {
                return Services.Kitchen.IsKitchenOrderEntry(products[modifier.ProductId], cookingPlaces[modifier.CookingPlaceId]);
            }

            private ServerKitchen.KitchenOrderModifierItemDto ConvertModifier(ApiKitchen.KitchenOrderModifierItemDto modifier)
            {
                return new ServerKitchen.KitchenOrderModifierItemDto(
                    modifier.BaseOrderItemId,
                    cookingPlaces[modifier.CookingPlaceId],
                    cookingPlaceTypes[modifier.CookingPlaceTypeId],
                    modifier.CookingTime,
                    modifier.IsSeparate,
                    modifier.OrderRank,
                    modifier.AmountIndependentOfParentAmount,
                    modifier.IsHidden,
                    products[modifier.ProductId],
                    modifier.ItemSaleEventId,
                    modifier.ItemCookingEventId,
                    modifier.Amount);
            }
        }

        private static bool IsSessionOfCashRegister(ICafeSession session, ICashRegister cashRegister)
        {
            // Compares ids rather than object references, so two separate instances of the same
            // register still match.
            return session.CashRegister.Id == cashRegister.Id;
        }

        /// <summary>
        /// Returns null when the handler gives no extensions, or when both parts are null, so
        /// callers print nothing extra. A cancellation is passed on unchanged so that printing can
        /// stop. Any other failure is logged and rethrown as BrarovoException carrying only the
        /// message.
        /// </summary>
        private ServerTextDocumentExtensions GetBeforePrintDocumentExtensions(Func<(Guid, Document), ApiTextDocumentExtensions> handler, Guid printingDeviceId, XElement documentMarkup)
        {
            try
            {
                // Each call wraps the markup in a new Document, and the handler gets the device id
                // together with it.
                var document = new Document { Markup = documentMarkup };
                var extensions = handler((printingDeviceId, document));
                // The null-conditional checks let a null extensions object return here before
                // anything dereferences it. If only one part is set, the other passes on as null.
                if (extensions?.BeforeDocument == null && extensions?.AfterDocument == null)
                    return null;

                // Logged only when the plugin really added something. The empty case above returns
                // without a log line.
                Log.Info($"BeforePrintDocumentHandler of the “{plugin.Name}” plugin added extensions for printing on device {printingDeviceId}");
                return new ServerTextDocumentExtensions(extensions.BeforeDocument, extensions.AfterDocument);
            }
            catch (OperationCanceledException)
            {
                Log.Info($"BeforePrintDocumentHandler of the “{plugin.Name}” plugin canceled printing on device {printingDeviceId}");
                throw;
            }
            catch (Exception exception)
            {
                Log.Warn($"BeforePrintDocumentHandler of the “{plugin.Name}” plugin failed printing on device {printingDeviceId}", exception);
                throw new BrarovoException(exception.Message);
            }
        }
    }
}
