/*
 * Serves read-only lookups for the V10Preview1 operation service by reading entities from
 * `ServiceFactory.Instance` and mapping each one to its API-facing type with a new
 * `Data.Projector`. List queries read either `FrontEntities` through `GetAll` or `ServerEntities`
 * through `GetAllNotDeleted`, then return a materialized list. The per-product and per-section
 * queries first reject a null argument. They then resolve the backing entity through the class
 * helpers `GetProductSource`, `TryGetProductSource` or `TryGetRestaurantSectionSource`, and
 * project data reached from it. Each method writes a start and an end trace line around its work.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Documents;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.Framework.Common.Log;
using CashServerData = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Reads from `FrontEntities` with `GetAll`, not from `ServerEntities` with
        /// `GetAllNotDeleted`, so no not-deleted filter is applied in this call.
        /// </summary>
        IReadOnlyList<IProductStocksList> IOperationServiceInternal.GetProductStocksLists()
        {
            Log.Trace("Start method GetProductStocksLists");
            // Each call creates its own projector and keeps it in a local, so no projector
            // instance is shared between calls.
            var projector = new Data.Projector();
            // `ToList` runs the projection here, between the two trace lines, rather than later
            // when the caller enumerates. The returned list is a snapshot taken at call time, and
            // an empty store gives an empty list.
            var result = ServiceFactory.Instance.FrontEntities.GetAll<IProductStocksContainer>().Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method GetProductStocksLists with " + result);
            return result;
        }

        /// <summary>
        /// Uses the `ServerEntities` store through `GetAllNotDeleted`, so entities that store
        /// treats as deleted are left out. The same pattern is followed by every server-side list
        /// query below.
        /// </summary>
        IReadOnlyList<IDeliveryCancelCause> IOperationServiceInternal.GetDeliveryCancelCauses()
        {
            Log.Trace("Start method GetDeliveryCancelCauses");
            var projector = new Data.Projector();
            // The source type is the cash-server `IDeliveryCancelCause` from `CashServerData`, and
            // the projector turns each one into the API interface of the same name.
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IDeliveryCancelCause>().Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method GetDeliveryCancelCauses with " + result);
            return result;
        }
        IReadOnlyList<IRegion> IOperationServiceInternal.GetRegions()
        {
            Log.Trace("Start method GetRegions");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IRegion>().Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method GetRegions with " + result);
            return result;
        }
        IReadOnlyList<ICity> IOperationServiceInternal.GetCities()
        {
            Log.Trace("Start method GetCities");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.ICity>().Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method GetCities with " + result);
            return result;
        }
        IReadOnlyList<IMarketingSource> IOperationServiceInternal.GetMarketingSources()
        {
            Log.Trace("Start method GetMarketingSources");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IMarketingSource>().Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method GetMarketingSources with " + result);
            return result;
        }
        IReadOnlyList<ISurveyItem> IOperationServiceInternal.GetSurveyItems()
        {
            Log.Trace("Start method GetSurveyItems");
            var projector = new Data.Projector();
            // The source type comes from the `Survey` sub-namespace of `CashServerData`, unlike
            // the other server-side lists here.
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.Survey.ISurveyItem>().Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method GetSurveyItems with " + result);
            return result;
        }
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypes()
        {
            Log.Trace("Start method GetPaymentTypes");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IPaymentType>().Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method GetPaymentTypes with " + result);
            return result;
        }
        IReadOnlyList<ITaxCategory> IOperationServiceInternal.GetTaxCategories()
        {
            Log.Trace("Start method GetTaxCategories");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.ITaxCategory>().Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method GetTaxCategories with " + result);
            return result;
        }
        /// <summary>
        /// Cash-server `ICashRegister` entities are projected into `ICashRegisterInfo`, so the API
        /// type name differs from the stored type.
        /// </summary>
        IReadOnlyList<ICashRegisterInfo> IOperationServiceInternal.GetCashRegisterInfos()
        {
            Log.Trace("Start method GetCashRegisterInfos");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.ICashRegister>().Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method GetCashRegisterInfos with " + result);
            return result;
        }
        /// <summary>
        /// Stored `IPrintingDevice` entities are returned as `IPrintingDeviceInfo` projections.
        /// </summary>
        IReadOnlyList<IPrintingDeviceInfo> IOperationServiceInternal.GetPrintingDeviceInfos()
        {
            Log.Trace("Start method GetPrintingDeviceInfos");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IPrintingDevice>().Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method GetPrintingDeviceInfos with " + result);
            return result;
        }
        /// <summary>
        /// Cafe sessions, like product stock lists and documents, come from `FrontEntities` through
        /// `GetAll`, so this call does not filter them by a deleted flag.
        /// </summary>
        IReadOnlyList<ICafeSession> IOperationServiceInternal.GetCafeSessions()
        {
            Log.Trace("Start method GetCafeSessions");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.FrontEntities.GetAll<CashServerData.ICafeSession>().Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method GetCafeSessions with " + result);
            return result;
        }
        IReadOnlyList<IWaiterTeam> IOperationServiceInternal.GetWaiterTeams()
        {
            Log.Trace("Start method GetWaiterTeams");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IWaiterTeam>().Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method GetWaiterTeams with " + result);
            return result;
        }

        /// <summary>
        /// Returns every `IDocumentEntity` in the front store, projected to `IDocument`, with no
        /// filtering in this method.
        /// </summary>
        IReadOnlyList<IDocument> IOperationServiceInternal.GetDocuments()
        {
            Log.Trace("Start method GetDocuments");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.FrontEntities.GetAll<CashServerData.Documents.IDocumentEntity>().Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method GetDocuments with " + result);
            return result;
        }

        /// <summary>
        /// A null argument throws `ArgumentNullException`, but a section that cannot be resolved
        /// returns null. Callers must handle both outcomes separately.
        /// </summary>
        ISectionSchema IOperationServiceInternal.TryGetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection)
        {
            Log.Trace("Start method TryGetSectionSchemaByRestaurantSection with " + restaurantSection);
            if (restaurantSection == null)
            {
                throw new ArgumentNullException(nameof(restaurantSection));
            }

            // The helper maps the API-level section back to its backing entity, and a null result
            // means no match was found.
            var source = TryGetRestaurantSectionSource((IRestaurantSection)restaurantSection);
            if (source == null)
            {
                return null;
            }

            var projector = new Data.Projector();
            // Only the `SectionSchema` reached from the resolved section is projected, not the
            // section itself.
            var result = projector.CreateFrom(source.SectionSchema);
            Log.Trace("End method GetSectionSchemaByRestaurantSection with " + result);
            return result;
        }

        /// <summary>
        /// Follows the same contract as the section-schema lookup: a null product throws, and an
        /// unresolved product returns null.
        /// </summary>
        IProductGroup IOperationServiceInternal.TryGetParentByProduct(IProduct product)
        {
            Log.Trace("Start method TryGetParentByProduct with " + product);
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            var source = TryGetProductSource((IProduct)product);
            if (source == null)
            {
                return null;
            }

            var projector = new Data.Projector();
            // The projected value is the product's `Parent` group. What comes back for a product
            // whose `Parent` is null depends on `CreateFrom`.
            var result = projector.CreateFrom(source.Parent);
            Log.Trace("End method GetParentByProduct with " + result);
            return result;
        }

        /// <summary>
        /// This non-Try variant calls `GetProductSource` and never compares its result with null.
        /// How an unresolved product is handled is therefore left to that helper, unlike the Try
        /// variant below.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetIncludedInMenuSectionsByProduct(IProduct product)
        {
            Log.Trace("Start method GetIncludedInMenuSectionsByProduct with " + product);
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            var source = GetProductSource((IProduct)product);
            var projector = new Data.Projector();
            // Sections come from `GetIncludedInMenuSections` on the resolved entity and are
            // projected into API sections. A product in no sections yields an empty list.
            var result = source.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method GetIncludedInMenuSectionsByProduct with " + result);
            return result;
        }

        /// <summary>
        /// Returns null when the product cannot be resolved, but an empty list when it resolves and
        /// belongs to no section. Callers can use this to tell the two cases apart.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.TryGetIncludedInMenuSectionsByProduct(IProduct product)
        {
            Log.Trace("Start method TryGetIncludedInMenuSectionsByProduct with " + product);
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            var source = TryGetProductSource((IProduct)product);
            if (source == null)
            {
                return null;
            }

            var projector = new Data.Projector();
            // Uses the same projection as the non-Try variant, so both return equal results for a
            // product that resolves.
            var result = source.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method TryGetIncludedInMenuSectionsByProduct with " + result);
            return result;
        }

        /// <summary>
        /// A null product throws. Otherwise the sizes come from `GetDisabledSizes` on whatever
        /// `GetProductSource` returns, with no null check here.
        /// </summary>
        IReadOnlyList<IProductSize> IOperationServiceInternal.GetDisabledSizesByProduct(IProduct product)
        {
            Log.Trace("Start method GetDisabledSizesByProduct with " + product);
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            var source = GetProductSource((IProduct)product);
            var projector = new Data.Projector();
            // Each disabled size is projected to `IProductSize`, and a product with no disabled
            // sizes yields an empty list.
            var result = source.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method GetDisabledSizesByProduct with " + result);
            return result;
        }

        /// <summary>
        /// Like the other Try lookups, this returns null for an unresolved product and a possibly
        /// empty list for a resolved one.
        /// </summary>
        IReadOnlyList<IProductSize> IOperationServiceInternal.TryGetDisabledSizesByProduct(IProduct product)
        {
            Log.Trace("Start method TryGetDisabledSizesByProduct with " + product);
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            var source = TryGetProductSource((IProduct)product);
            if (source == null)
            {
                return null;
            }

            var projector = new Data.Projector();
            var result = source.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace("End method TryGetDisabledSizesByProduct with " + result);
            return result;
        }
    }
}
