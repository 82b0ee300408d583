extern alias IxteMexApiV9;
using System;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IConception = Brarovo.CashServer.Services.Data.IConception;
using IGroup = Brarovo.CashServer.Services.Data.IGroup;
using IOrderType = Brarovo.CashServer.Services.Data.IOrderType;
using IPointOfSale = Brarovo.CashServer.Services.Data.IPointOfSale;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductCategory = Brarovo.CashServer.Services.Data.IProductCategory;
using IProductGroup = Brarovo.CashServer.Services.Data.IProductGroup;
using IProductItemCategory = Brarovo.CashServer.Services.Data.IProductItemCategory;
using IProductScale = Brarovo.CashServer.Services.Data.IProductScale;
using IRestaurantSection = Brarovo.CashServer.Services.Data.IRestaurantSection;
using ITable = Brarovo.CashServer.Services.Data.ITable;
using ITerminal = Brarovo.CashServer.Services.Data.ITerminal;
using ITerminalsGroup = IxteMexApiV9::IxteMex.Api.Data.Organization.ITerminalsGroup;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal_GetTableSource // a repeat: OperationServiceInternal.GetTableSource is built in OperationServiceInternal.UserAndOrganizationSources.cs
        /// <summary>
        /// Maps a public table to its server-side table record by Id. Throws
        /// EntityNotFoundException when no server entity has that Id. The exception names the
        /// public interface type rather than the server one, so callers see the type they passed
        /// in.
        /// </summary>
        internal ITable GetTableSource(IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.ITable table)
        {
            // The start trace is written before the null check, so a null argument is still
            // logged, as an empty interpolation, before the exception.
            Log.Trace($"Start method GetTable with {table}");
            // A null reference can't be resolved and is refused outright. The Try variants keep
            // the same rule, so null input never gives a null result.
            if (table == null) throw new ArgumentNullException(nameof(table));

            // TryGet returns null on a miss, and the throw expression turns that into the
            // exception in one step. The end trace below is therefore skipped whenever the entity
            // is missing.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ITable>(table.Id) ?? throw new EntityNotFoundException(table.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.ITable));
            Log.Trace($"End method GetTable with {result}");
            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetTableSource // a repeat: OperationServiceInternal.TryGetTableSource is built in OperationServiceInternal.UserAndOrganizationSources.cs
        /// <summary>
        /// Same lookup as GetTableSource, but a missing entity gives null instead of an exception.
        /// Callers must null-check the result. Only a null argument throws.
        /// </summary>
        internal ITable TryGetTableSource(IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.ITable table)
        {
            Log.Trace($"Start method TryGetTable with {table}");
            if (table == null) throw new ArgumentNullException(nameof(table));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<ITable>(table.Id);
            // Here the result may be null, so the end trace can show an empty value for a missing
            // table.
            Log.Trace($"End method TryGetTable with {result}");
            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetRestaurantSectionSource // a repeat: OperationServiceInternal.GetRestaurantSectionSource is built in OperationServiceInternal.MenuAndModifiers.cs
        /// <summary>
        /// Resolves a public restaurant section to the server record with the same Id. Throws
        /// EntityNotFoundException, naming the public section type, when nothing matches.
        /// </summary>
        internal IRestaurantSection GetRestaurantSectionSource(IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection)
        {
            Log.Trace($"Start method GetRestaurantSection with {restaurantSection}");
            if (restaurantSection == null) throw new ArgumentNullException(nameof(restaurantSection));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSection>(restaurantSection.Id) ?? throw new EntityNotFoundException(restaurantSection.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection));
            Log.Trace($"End method GetRestaurantSection with {result}");
            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetRestaurantSectionSource // a repeat: OperationServiceInternal.TryGetRestaurantSectionSource is built in OperationServiceInternal.UserAndOrganizationSources.cs
        /// <summary>
        /// Non-throwing form of GetRestaurantSectionSource. It returns null when the Id is unknown,
        /// but still throws on a null argument.
        /// </summary>
        internal IRestaurantSection TryGetRestaurantSectionSource(IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection)
        {
            Log.Trace($"Start method TryGetRestaurantSection with {restaurantSection}");
            if (restaurantSection == null) throw new ArgumentNullException(nameof(restaurantSection));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSection>(restaurantSection.Id);
            Log.Trace($"End method TryGetRestaurantSection with {result}");
            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetTerminalsGroupSource // a repeat: OperationServiceInternal.GetTerminalsGroupSource is built in OperationServiceInternal.DeliverySendingAndHostTerminal.cs
        /// <summary>
        /// The public terminals group resolves to the server IGroup type, not to a type with a
        /// matching name. The lookup key is still the shared Id.
        /// </summary>
        internal IGroup GetTerminalsGroupSource(ITerminalsGroup terminalsGroup)
        {
            Log.Trace($"Start method GetTerminalsGroup with {terminalsGroup}");
            if (terminalsGroup == null) throw new ArgumentNullException(nameof(terminalsGroup));

            // The server type is IGroup, but the not-found exception reports the public
            // ITerminalsGroup type.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IGroup>(terminalsGroup.Id) ?? throw new EntityNotFoundException(terminalsGroup.Id, typeof(ITerminalsGroup));
            Log.Trace($"End method GetTerminalsGroup with {result}");
            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetTerminalsGroupSource // a repeat: OperationServiceInternal.TryGetTerminalsGroupSource is built in OperationServiceInternal.UserAndOrganizationSources.cs
        /// <summary>
        /// Non-throwing form of GetTerminalsGroupSource. It returns null for an unknown Id.
        /// </summary>
        internal IGroup TryGetTerminalsGroupSource(ITerminalsGroup terminalsGroup)
        {
            Log.Trace($"Start method TryGetTerminalsGroup with {terminalsGroup}");
            if (terminalsGroup == null) throw new ArgumentNullException(nameof(terminalsGroup));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IGroup>(terminalsGroup.Id);
            Log.Trace($"End method TryGetTerminalsGroup with {result}");
            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetTerminalSource // a repeat: OperationServiceInternal.GetTerminalSource is built in OperationServiceInternal.DeliverySendingAndHostTerminal.cs
        /// <summary>
        /// Maps a public terminal to the server terminal with the same Id. Throws
        /// EntityNotFoundException when none exists.
        /// </summary>
        internal ITerminal GetTerminalSource(IxteMexApiV9::IxteMex.Api.Data.Organization.ITerminal terminal)
        {
            Log.Trace($"Start method GetTerminal with {terminal}");
            if (terminal == null) throw new ArgumentNullException(nameof(terminal));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<ITerminal>(terminal.Id) ?? throw new EntityNotFoundException(terminal.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Organization.ITerminal));
            Log.Trace($"End method GetTerminal with {result}");
            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetTerminalSource // a repeat: OperationServiceInternal.TryGetTerminalSource is built in OperationServiceInternal.UserAndOrganizationSources.cs
        /// <summary>
        /// Returns null instead of throwing when the terminal Id is unknown. A null argument still
        /// throws.
        /// </summary>
        internal ITerminal TryGetTerminalSource(IxteMexApiV9::IxteMex.Api.Data.Organization.ITerminal terminal)
        {
            Log.Trace($"Start method TryGetTerminal with {terminal}");
            if (terminal == null) throw new ArgumentNullException(nameof(terminal));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<ITerminal>(terminal.Id);
            Log.Trace($"End method TryGetTerminal with {result}");
            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetConceptionSource // a repeat: OperationServiceInternal.GetConceptionSource is built in OperationServiceInternal.UserAndOrganizationSources.cs
        /// <summary>
        /// Resolves a public conception to its server record by Id. Throws EntityNotFoundException
        /// on a miss.
        /// </summary>
        internal IConception GetConceptionSource(IxteMexApiV9::IxteMex.Api.Data.Organization.IConception conception)
        {
            Log.Trace($"Start method GetConception with {conception}");
            if (conception == null) throw new ArgumentNullException(nameof(conception));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IConception>(conception.Id) ?? throw new EntityNotFoundException(conception.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Organization.IConception));
            Log.Trace($"End method GetConception with {result}");
            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetConceptionSource // a repeat: OperationServiceInternal.TryGetConceptionSource is built in OperationServiceInternal.UserAndOrganizationSources.cs
        /// <summary>
        /// Non-throwing form of GetConceptionSource. Callers must handle a null result.
        /// </summary>
        internal IConception TryGetConceptionSource(IxteMexApiV9::IxteMex.Api.Data.Organization.IConception conception)
        {
            Log.Trace($"Start method TryGetConception with {conception}");
            if (conception == null) throw new ArgumentNullException(nameof(conception));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IConception>(conception.Id);
            Log.Trace($"End method TryGetConception with {result}");
            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetPointOfSaleSource // a repeat: OperationServiceInternal.GetPointOfSaleSource is built in OperationServiceInternal.UserAndOrganizationSources.cs
        /// <summary>
        /// Resolves a public point of sale to its server record by Id. Throws
        /// EntityNotFoundException on a miss.
        /// </summary>
        internal IPointOfSale GetPointOfSaleSource(IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale pointOfSale)
        {
            Log.Trace($"Start method GetPointOfSale with {pointOfSale}");
            if (pointOfSale == null) throw new ArgumentNullException(nameof(pointOfSale));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(pointOfSale.Id) ?? throw new EntityNotFoundException(pointOfSale.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale));
            Log.Trace($"End method GetPointOfSale with {result}");
            return result;
        }
#endif

        /// <summary>
        /// Returns null for an unknown point of sale Id, and throws only on a null argument.
        /// </summary>
        internal IPointOfSale TryGetPointOfSaleSource(IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale pointOfSale)
        {
            Log.Trace($"Start method TryGetPointOfSale with {pointOfSale}");
            if (pointOfSale == null) throw new ArgumentNullException(nameof(pointOfSale));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(pointOfSale.Id);
            Log.Trace($"End method TryGetPointOfSale with {result}");
            return result;
        }

        /// <summary>
        /// Resolves a public order type to its server record by Id. Throws EntityNotFoundException
        /// on a miss.
        /// </summary>
        internal IOrderType GetOrderTypeSource(IxteMexApiV9::IxteMex.Api.Data.Organization.IOrderType orderType)
        {
            Log.Trace($"Start method GetOrderType with {orderType}");
            if (orderType == null) throw new ArgumentNullException(nameof(orderType));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IOrderType>(orderType.Id) ?? throw new EntityNotFoundException(orderType.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Organization.IOrderType));
            Log.Trace($"End method GetOrderType with {result}");
            return result;
        }

        /// <summary>
        /// Non-throwing form of GetOrderTypeSource. It returns null when no server order type has
        /// the Id.
        /// </summary>
        internal IOrderType TryGetOrderTypeSource(IxteMexApiV9::IxteMex.Api.Data.Organization.IOrderType orderType)
        {
            Log.Trace($"Start method TryGetOrderType with {orderType}");
            if (orderType == null) throw new ArgumentNullException(nameof(orderType));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IOrderType>(orderType.Id);
            Log.Trace($"End method TryGetOrderType with {result}");
            return result;
        }

        /// <summary>
        /// Resolves a public assortment product to its server record by Id. Throws
        /// EntityNotFoundException on a miss.
        /// </summary>
        internal IProduct GetProductSource(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct product)
        {
            Log.Trace($"Start method GetProduct with {product}");
            if (product == null) throw new ArgumentNullException(nameof(product));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IProduct>(product.Id) ?? throw new EntityNotFoundException(product.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct));
            Log.Trace($"End method GetProduct with {result}");
            return result;
        }

        /// <summary>
        /// Returns null for an unknown product Id, so callers can test existence without catching
        /// an exception.
        /// </summary>
        internal IProduct TryGetProductSource(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct product)
        {
            Log.Trace($"Start method TryGetProduct with {product}");
            if (product == null) throw new ArgumentNullException(nameof(product));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IProduct>(product.Id);
            Log.Trace($"End method TryGetProduct with {result}");
            return result;
        }

        /// <summary>
        /// Resolves a public product group to its server record by Id. Throws
        /// EntityNotFoundException on a miss.
        /// </summary>
        internal IProductGroup GetProductGroupSource(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductGroup productGroup)
        {
            Log.Trace($"Start method GetProductGroup with {productGroup}");
            if (productGroup == null) throw new ArgumentNullException(nameof(productGroup));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IProductGroup>(productGroup.Id) ?? throw new EntityNotFoundException(productGroup.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductGroup));
            Log.Trace($"End method GetProductGroup with {result}");
            return result;
        }

        /// <summary>
        /// Non-throwing form of GetProductGroupSource. It returns null on a miss.
        /// </summary>
        internal IProductGroup TryGetProductGroupSource(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductGroup productGroup)
        {
            Log.Trace($"Start method TryGetProductGroup with {productGroup}");
            if (productGroup == null) throw new ArgumentNullException(nameof(productGroup));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IProductGroup>(productGroup.Id);
            Log.Trace($"End method TryGetProductGroup with {result}");
            return result;
        }

        /// <summary>
        /// Resolves a public product category to its server record by Id. Throws
        /// EntityNotFoundException on a miss.
        /// </summary>
        internal IProductCategory GetProductCategorySource(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductCategory productCategory)
        {
            Log.Trace($"Start method GetProductCategory with {productCategory}");
            if (productCategory == null) throw new ArgumentNullException(nameof(productCategory));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IProductCategory>(productCategory.Id) ?? throw new EntityNotFoundException(productCategory.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductCategory));
            Log.Trace($"End method GetProductCategory with {result}");
            return result;
        }

        /// <summary>
        /// Non-throwing form of GetProductCategorySource. It returns null on a miss.
        /// </summary>
        internal IProductCategory TryGetProductCategorySource(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductCategory productCategory)
        {
            Log.Trace($"Start method TryGetProductCategory with {productCategory}");
            if (productCategory == null) throw new ArgumentNullException(nameof(productCategory));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IProductCategory>(productCategory.Id);
            Log.Trace($"End method TryGetProductCategory with {result}");
            return result;
        }

        /// <summary>
        /// Resolves a public product item category to its server record by Id. Throws
        /// EntityNotFoundException on a miss.
        /// </summary>
        internal IProductItemCategory GetProductItemCategorySource(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductItemCategory productItemCategory)
        {
            Log.Trace($"Start method GetProductItemCategory with {productItemCategory}");
            if (productItemCategory == null) throw new ArgumentNullException(nameof(productItemCategory));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IProductItemCategory>(productItemCategory.Id) ?? throw new EntityNotFoundException(productItemCategory.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductItemCategory));
            Log.Trace($"End method GetProductItemCategory with {result}");
            return result;
        }

        /// <summary>
        /// Non-throwing form of GetProductItemCategorySource. It returns null on a miss.
        /// </summary>
        internal IProductItemCategory TryGetProductItemCategorySource(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductItemCategory productItemCategory)
        {
            Log.Trace($"Start method TryGetProductItemCategory with {productItemCategory}");
            if (productItemCategory == null) throw new ArgumentNullException(nameof(productItemCategory));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IProductItemCategory>(productItemCategory.Id);
            Log.Trace($"End method TryGetProductItemCategory with {result}");
            return result;
        }

        /// <summary>
        /// Resolves a public product scale to its server record by Id. Throws
        /// EntityNotFoundException on a miss.
        /// </summary>
        internal IProductScale GetProductScaleSource(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductScale productScale)
        {
            Log.Trace($"Start method GetProductScale with {productScale}");
            if (productScale == null) throw new ArgumentNullException(nameof(productScale));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IProductScale>(productScale.Id) ?? throw new EntityNotFoundException(productScale.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductScale));
            Log.Trace($"End method GetProductScale with {result}");
            return result;
        }

        /// <summary>
        /// Non-throwing form of GetProductScaleSource. It returns null on a miss, and a null
        /// argument still throws ArgumentNullException.
        /// </summary>
        internal IProductScale TryGetProductScaleSource(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductScale productScale)
        {
            Log.Trace($"Start method TryGetProductScale with {productScale}");
            if (productScale == null) throw new ArgumentNullException(nameof(productScale));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IProductScale>(productScale.Id);
            Log.Trace($"End method TryGetProductScale with {result}");
            return result;
        }
    }
}
