/*
 * Exposes cash-server data to plugins as read-only API objects through the explicit
 * IOperationServiceInternal members. Every method follows one pattern: it checks once whether
 * trace logging is on, tags the call with a fresh GUID so its Start and End trace lines can be
 * paired, reads entities through ServiceFactory.Instance, converts each with a new Projector, and
 * returns the projected value. Most list methods read ServerEntities.GetAllNotDeleted, while
 * GetCafeSessions and GetDocuments read FrontEntities.GetAll. The per-product and per-section
 * methods first resolve the argument back to its source entity and then project a related entity
 * or collection from it. Methods prefixed with Try return null when the source is not resolved,
 * and the others use the resolved entity with no null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V10
{
    sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns every region that ServerEntities.GetAllNotDeleted yields, each projected to the
        /// plugin-facing IRegion. If the store is empty, the result is an empty list rather than
        /// null.
        /// </summary>
        IReadOnlyList<IRegion> IOperationServiceInternal.GetRegions()
        {
            // The trace level is read once so that the Start and End messages of one call agree,
            // and so the interpolated strings are never built when tracing is off.
            bool IsLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A GUID is created only when tracing is on. It is the only value tying a Start line
            // to its End line when plugin calls interleave in the log. When tracing is off, the
            // empty string is never used.
            string lastRequestUID = IsLogTrace ? Guid.NewGuid().ToString() : String.Empty;
            if (IsLogTrace)
                Log.Trace($"Start method GetRegions from plugin “{plugin.Name}” ({lastRequestUID})");

            // Each call gets its own Projector, so no projector state is carried from one request
            // to the next.
            var projector = new Projector();
            // ToList runs the query inside the method, so the count written by the End trace
            // equals the number of items returned. It also means the caller receives a finished
            // list rather than a deferred query.
            List<IRegion> result =
                ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRegion>()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

            if (IsLogTrace)
                Log.Trace($"End method GetRegions from plugin “{plugin.Name}” with {result.Count} items ({lastRequestUID})");
            return result;
        }
        
        /// <summary>
        /// Same read-project-list pattern as GetRegions, applied to not-deleted city entities.
        /// </summary>
        IReadOnlyList<ICity> IOperationServiceInternal.GetCities()
        {
            bool IsLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string lastRequestUID = IsLogTrace ? Guid.NewGuid().ToString() : String.Empty;
            if (IsLogTrace)
                Log.Trace($"Start method GetCities from plugin “{plugin.Name}” ({lastRequestUID})");

            var projector = new Projector();
            List<ICity> result =
                ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICity>()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

            if (IsLogTrace)
                Log.Trace($"End method GetCities from plugin “{plugin.Name}” with {result.Count} items ({lastRequestUID})");
            return result;
        }
        
        /// <summary>
        /// Same pattern for not-deleted marketing source entities.
        /// </summary>
        IReadOnlyList<IMarketingSource> IOperationServiceInternal.GetMarketingSources()
        {
            bool IsLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string lastRequestUID = IsLogTrace ? Guid.NewGuid().ToString() : String.Empty;
            if (IsLogTrace)
                Log.Trace($"Start method GetMarketingSources from plugin “{plugin.Name}” ({lastRequestUID})");

            var projector = new Projector();
            List<IMarketingSource> result =
                ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMarketingSource>()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

            if (IsLogTrace)
                Log.Trace($"End method GetMarketingSources from plugin “{plugin.Name}” with {result.Count} items ({lastRequestUID})");
            return result;
        }
        
        /// <summary>
        /// Same pattern. The source type comes from the Survey data namespace, while the result
        /// type ISurveyItem comes from this API's own namespaces.
        /// </summary>
        IReadOnlyList<ISurveyItem> IOperationServiceInternal.GetSurveyItems()
        {
            bool IsLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string lastRequestUID = IsLogTrace ? Guid.NewGuid().ToString() : String.Empty;
            if (IsLogTrace)
                Log.Trace($"Start method GetSurveyItems from plugin “{plugin.Name}” ({lastRequestUID})");

            var projector = new Projector();
            List<ISurveyItem> result =
                ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

            if (IsLogTrace)
                Log.Trace($"End method GetSurveyItems from plugin “{plugin.Name}” with {result.Count} items ({lastRequestUID})");
            return result;
        }
        
        /// <summary>
        /// Same pattern for not-deleted payment type entities.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypes()
        {
            bool IsLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string lastRequestUID = IsLogTrace ? Guid.NewGuid().ToString() : String.Empty;
            if (IsLogTrace)
                Log.Trace($"Start method GetPaymentTypes from plugin “{plugin.Name}” ({lastRequestUID})");
            var projector = new Projector();
            List<IPaymentType> result =
                ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentType>()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

            if (IsLogTrace)
                Log.Trace($"End method GetPaymentTypes from plugin “{plugin.Name}” with {result.Count} items ({lastRequestUID})");
            return result;
        }
        
        /// <summary>
        /// Same pattern for not-deleted tax category entities.
        /// </summary>
        IReadOnlyList<ITaxCategory> IOperationServiceInternal.GetTaxCategories()
        {
            bool IsLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string lastRequestUID = IsLogTrace ? Guid.NewGuid().ToString() : String.Empty;
            if (IsLogTrace)
                Log.Trace($"Start method GetTaxCategories from plugin “{plugin.Name}” ({lastRequestUID})");

            var projector = new Projector();
            List<ITaxCategory> result =
                ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITaxCategory>()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

            if (IsLogTrace)
                Log.Trace($"End method GetTaxCategories from plugin “{plugin.Name}” with {result.Count} items ({lastRequestUID})");
            return result;
        }
        
        /// <summary>
        /// Reads full ICashRegister entities but returns ICashRegisterInfo objects, so the
        /// Projector overload chosen here maps a cash register to its info view.
        /// </summary>
        IReadOnlyList<ICashRegisterInfo> IOperationServiceInternal.GetCashRegisterInfos()
        {
            bool IsLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string lastRequestUID = IsLogTrace ? Guid.NewGuid().ToString() : String.Empty;
            if (IsLogTrace)
                Log.Trace($"Start method GetCashRegisterInfos from plugin “{plugin.Name}” ({lastRequestUID})");

            var projector = new Projector();
            List<ICashRegisterInfo> result =
                ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICashRegister>()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

            if (IsLogTrace)
                Log.Trace($"End method GetCashRegisterInfos from plugin “{plugin.Name}” with {result.Count} items ({lastRequestUID})");
            return result;
        }
        
        /// <summary>
        /// Like GetCashRegisterInfos, this projects IPrintingDevice entities to the
        /// IPrintingDeviceInfo view type.
        /// </summary>
        IReadOnlyList<IPrintingDeviceInfo> IOperationServiceInternal.GetPrintingDeviceInfos()
        {
            bool IsLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string lastRequestUID = IsLogTrace ? Guid.NewGuid().ToString() : String.Empty;
            if (IsLogTrace)
                Log.Trace($"Start method GetPrintingDeviceInfos from plugin “{plugin.Name}” ({lastRequestUID})");

            var projector = new Projector();
            List<IPrintingDeviceInfo> result =
                ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPrintingDevice>()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

            if (IsLogTrace)
                Log.Trace($"End method GetPrintingDeviceInfos from plugin “{plugin.Name}” with {result.Count} items ({lastRequestUID})");
            return result;
        }
        
        /// <summary>
        /// Unlike the server-side lists above, cafe sessions come from FrontEntities.
        /// </summary>
        IReadOnlyList<ICafeSession> IOperationServiceInternal.GetCafeSessions()
        {
            bool IsLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string lastRequestUID = IsLogTrace ? Guid.NewGuid().ToString() : String.Empty;
            if (IsLogTrace)
                Log.Trace($"Start method GetCafeSessions from plugin “{plugin.Name}” ({lastRequestUID})");

            var projector = new Projector();
            // GetAll is used here rather than GetAllNotDeleted, so this call applies no
            // not-deleted filter of its own.
            List<ICafeSession> result =
                ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.ICafeSession>()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

            if (IsLogTrace)
                Log.Trace($"End method GetCafeSessions from plugin “{plugin.Name}” with {result.Count} items ({lastRequestUID})");
            return result;
        }
        
        /// <summary>
        /// Same pattern for not-deleted waiter team entities.
        /// </summary>
        IReadOnlyList<IWaiterTeam> IOperationServiceInternal.GetWaiterTeams()
        {
            bool IsLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string lastRequestUID = IsLogTrace ? Guid.NewGuid().ToString() : String.Empty;
            if (IsLogTrace)
                Log.Trace($"Start method GetWaiterTeams from plugin “{plugin.Name}” ({lastRequestUID})");

            var projector = new Projector();
            List<IWaiterTeam> result =
                ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IWaiterTeam>()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

            if (IsLogTrace)
                Log.Trace($"End method GetWaiterTeams from plugin “{plugin.Name}” with {result.Count} items ({lastRequestUID})");
            return result;
        }

        /// <summary>
        /// Documents also come from FrontEntities.GetAll, with each IDocumentEntity projected to an
        /// IDocument.
        /// </summary>
        IReadOnlyList<IDocument> IOperationServiceInternal.GetDocuments()
        {
            bool IsLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string lastRequestUID = IsLogTrace ? Guid.NewGuid().ToString() : String.Empty;
            if (IsLogTrace)
                Log.Trace($"Start method GetDocuments from plugin “{plugin.Name}” ({lastRequestUID})");

            var projector = new Projector();
            List<IDocument> result =
                ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Documents.IDocumentEntity>()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

            if (IsLogTrace)
                Log.Trace($"End method GetDocuments from plugin “{plugin.Name}” with {result.Count} items ({lastRequestUID})");
            return result;
        }
        
        /// <summary>
        /// Maps an API restaurant section back to its source entity and returns the projected
        /// section schema. It returns null when that entity cannot be found, and throws only for a
        /// null argument.
        /// </summary>
        ISectionSchema IOperationServiceInternal.TryGetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection)
        {
            var IsLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string lastRequestUID = IsLogTrace ? Guid.NewGuid().ToString() : String.Empty;
            // The Start trace uses ?. so that writing it before the null check cannot throw. A
            // null argument is logged with an empty id.
            if (IsLogTrace)
                Log.Trace($"Start method TryGetSectionSchemaByRestaurantSection from plugin “{plugin.Name}” with restaurantSection=\"{restaurantSection?.Id}\" ({lastRequestUID})");

            // The argument check comes after the Start trace, so a null argument produces a Start
            // line with no matching End line before the exception propagates.
            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));

            // The lookup must use the Try form because a missing entity is the reason this method
            // returns null.
            var entity = TryGetRestaurantSectionSource(restaurantSection);

            // An unresolved section is reported to the caller as null, and the End trace records
            // "with null" so the two outcomes can be told apart in the log.
            if (entity == null)
            {
                if (IsLogTrace)
                    Log.Trace($"End method TryGetSectionSchemaByRestaurantSection from plugin “{plugin.Name}” with null ({lastRequestUID})");
                return null;
            }

            var projector = new Projector();
            // Only the SectionSchema reference of the entity is projected. The End trace then
            // interpolates the projected object through its ToString.
            var result = projector.CreateFrom(entity.SectionSchema);

            if (IsLogTrace)
                Log.Trace($"End method TryGetSectionSchemaByRestaurantSection from plugin “{plugin.Name}” with {result} ({lastRequestUID})");
            return result;
        }

        /// <summary>
        /// Returns the projected product group that is the Parent of the product's source entity,
        /// or null when the product cannot be resolved.
        /// </summary>
        IProductGroup IOperationServiceInternal.TryGetParentByProduct(IProduct product)
        {
            var IsLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string lastRequestUID = IsLogTrace ? Guid.NewGuid().ToString() : String.Empty;
            if (IsLogTrace)
                Log.Trace($"Start method TryGetParentByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({lastRequestUID})");

            if (product == null)
                throw new ArgumentNullException(nameof(product));

            // Resolution goes through TryGetProductSource, so an unknown product takes the null
            // branch below instead of failing.
            var entity = TryGetProductSource(product);

            if (entity == null)
            {
                if (IsLogTrace)
                    Log.Trace($"End method TryGetParentByProduct from plugin “{plugin.Name}” with null ({lastRequestUID})");
                return null;
            }

            var projector = new Projector();
            // The result is the entity's Parent passed through the Projector's group overload.
            var result = projector.CreateFrom(entity.Parent);

            if (IsLogTrace)
                Log.Trace($"End method TryGetParentByProduct from plugin “{plugin.Name}” with {result} ({lastRequestUID})");
            return result;
        }

        /// <summary>
        /// This non-Try variant gives no null branch. The entity from GetProductSource is
        /// dereferenced straight away, so a product that cannot be resolved is handled by
        /// GetProductSource itself rather than here.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetIncludedInMenuSectionsByProduct(IProduct product)
        {
            var IsLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string lastRequestUID = IsLogTrace ? Guid.NewGuid().ToString() : String.Empty;
            if (IsLogTrace)
                Log.Trace($"Start method GetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({lastRequestUID})");

            // As in the other product methods, the null check follows the Start trace, so a null
            // argument still leaves a Start line in the log.
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            var entity = GetProductSource(product);

            var projector = new Projector();
            // Each menu section reported by GetIncludedInMenuSections is projected to an
            // IRestaurantSection and collected into a list. A product in no sections gives an
            // empty list.
            var result = entity.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)).ToList();

            if (IsLogTrace)
                Log.Trace($"End method GetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with {result.Count} items ({lastRequestUID})");
            return result;
        }

        /// <summary>
        /// This variant has the same result as GetIncludedInMenuSectionsByProduct for a resolved
        /// product, but returns null instead of proceeding when the product cannot be resolved.
        /// Callers must therefore treat null (unresolved product) differently from an empty list
        /// (no sections).
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.TryGetIncludedInMenuSectionsByProduct(IProduct product)
        {
            var IsLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string lastRequestUID = IsLogTrace ? Guid.NewGuid().ToString() : String.Empty;
            if (IsLogTrace)
                Log.Trace($"Start method TryGetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({lastRequestUID})");

            if (product == null)
                throw new ArgumentNullException(nameof(product));

            // TryGetProductSource is used here so that the method can return null instead of
            // proceeding.
            var entity = TryGetProductSource(product);
            if (entity == null)
            {
                if (IsLogTrace)
                    Log.Trace($"End method TryGetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with null ({lastRequestUID})");
                return null;
            }

            var projector = new Projector();
            // The projection is identical to the non-Try variant, so both methods return the same
            // sections for a product that resolves.
            var result = entity.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)).ToList();

            if (IsLogTrace)
                Log.Trace($"End method TryGetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with {result.Count} items ({lastRequestUID})");
            return result;
        }
        
        /// <summary>
        /// Returns the projected sizes that the product's source entity reports through
        /// GetDisabledSizes. Like GetIncludedInMenuSectionsByProduct, it relies on GetProductSource
        /// and has no null branch.
        /// </summary>
        IReadOnlyList<IProductSize> IOperationServiceInternal.GetDisabledSizesByProduct(IProduct product)
        {
            bool IsLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string lastRequestUID = IsLogTrace ? Guid.NewGuid().ToString() : String.Empty;
            if (IsLogTrace)
                Log.Trace($"Start method GetDisabledSizesByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({lastRequestUID})");

            if (product == null)
                throw new ArgumentNullException(nameof(product));

            var entity = GetProductSource(product);

            var projector = new Projector();
            // Each size from GetDisabledSizes is projected to an IProductSize. If none are
            // reported, the result is an empty list and the End trace logs 0 items.
            var result = entity.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();

            if (IsLogTrace)
                Log.Trace($"End method GetDisabledSizesByProduct from plugin “{plugin.Name}” with {result.Count} items ({lastRequestUID})");
            return result;
        }
    }
}
