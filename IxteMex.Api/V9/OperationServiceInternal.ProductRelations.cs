/*
 * Exposes plugin-facing lookups: printing devices, cafe sessions, waiter teams, documents, and the
 * relations of products and product groups (parent group, menu sections, disabled sizes, templated
 * modifier parameters, section schema). Each method either reads all entities of one type through
 * ServiceFactory.Instance or first resolves the plugin-supplied object to its server-side source.
 * It then converts the results into API types with a Projector created for that call. Most methods
 * come in Get/Try pairs. The Get variant resolves through a Get*Source helper and uses the result
 * directly, while the Try variant resolves through a Try*Source helper and returns null when that
 * helper returns null. When trace logging is on, a per-call GUID ties each Start entry to its End
 * entry.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net.Core;
using Brarovo.CashServer.Services;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Documents;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
    internal sealed partial class OperationServiceInternal: DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns every printing device that ServerEntities reports as not deleted, projected into
        /// IPrintingDeviceInfo. An empty store gives an empty list, not null.
        /// </summary>
        IReadOnlyList<IPrintingDeviceInfo> IOperationServiceInternal.GetPrintingDeviceInfos()
        {
            // The trace level is checked once and the flag is reused, so the Start and End entries
            // of one call are either both written or both skipped.
            var traceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // A GUID is generated only when tracing is on. Otherwise guidString appears only in
            // log calls that are never made.
            var guidString = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetPrintingDeviceInfos)} from plugin “{plugin.Name}” ({guidString})");
            // One Projector serves every element in this call's Select, rather than a new one per
            // element.
            var projector = new Projector();
            // ToList runs the projection inside this method. It also gives a list whose Count the
            // End trace can report and which satisfies the IReadOnlyList return type; a lazy
            // sequence would provide neither.
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPrintingDevice>()
                .Select(e => projector.CreateFrom(e)).ToList();
            if (traceEnabled)
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetPrintingDeviceInfos)} from plugin “{plugin.Name}” with {result.Count} items ({guidString})");
            return result;
        }

        /// <summary>
        /// Cafe sessions come from FrontEntities through GetAll, not from ServerEntities through
        /// GetAllNotDeleted, so no not-deleted filter is applied here.
        /// </summary>
        IReadOnlyList<ICafeSession> IOperationServiceInternal.GetCafeSessions()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guidString = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetCafeSessions)} from plugin “{plugin.Name}” ({guidString})");
            var projector = new Projector();
            var result = ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.ICafeSession>()
                .Select(e => projector.CreateFrom(e)).ToList();
            if (traceEnabled)
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetCafeSessions)} from plugin “{plugin.Name}” with {result.Count} items ({guidString})");
            return result;
        }

        /// <summary>
        /// Follows the same pattern as GetPrintingDeviceInfos: waiter teams filtered by
        /// GetAllNotDeleted on ServerEntities, each projected into the API IWaiterTeam.
        /// </summary>
        IReadOnlyList<IWaiterTeam> IOperationServiceInternal.GetWaiterTeams()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guidString = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetWaiterTeams)} from plugin “{plugin.Name}” ({guidString})");
            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IWaiterTeam>()
                .Select(e => projector.CreateFrom(e)).ToList();
            if (traceEnabled)
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetWaiterTeams)} from plugin “{plugin.Name}” with {result.Count} items ({guidString})");
            return result;
        }

        /// <summary>
        /// Returns every document entity held in FrontEntities, projected into IDocument. Like
        /// GetCafeSessions, it uses GetAll with no deleted filter.
        /// </summary>
        IReadOnlyList<IDocument> IOperationServiceInternal.GetDocuments()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guidString = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetDocuments)} from plugin “{plugin.Name}” ({guidString})");
            var projector = new Projector();
            var result = ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Documents.IDocumentEntity>()
                .Select(e => projector.CreateFrom(e)).ToList();
            if (traceEnabled)
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetDocuments)} from plugin “{plugin.Name}” with {result.Count} items ({guidString})");
            return result;
        }

        /// <summary>
        /// Finds the section schema attached to a restaurant section. The result is null when the
        /// section cannot be resolved to its source entity.
        /// </summary>
        ISectionSchema IOperationServiceInternal.TryGetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guidString = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // The Start entry uses restaurantSection?.Id, so a null argument is still logged
            // before the null check below throws.
            if (traceEnabled)
                Log.Trace($"Start method {nameof(IOperationServiceInternal.TryGetSectionSchemaByRestaurantSection)} from plugin “{plugin.Name}” with {nameof(restaurantSection)}=\"{restaurantSection?.Id}\" ({guidString})");

            // The null check comes after the Start trace. A null argument therefore leaves a Start
            // entry with no matching End entry in the log.
            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));

            // TryGetRestaurantSectionSource maps the plugin-side section back to the server
            // entity. A null result is the "not found" case handled just below.
            var value = TryGetRestaurantSectionSource(restaurantSection);
            if (value == null)
            {
                if (traceEnabled)
                    Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetSectionSchemaByRestaurantSection)} from plugin “{plugin.Name}” with null ({guidString})");
                // On this path the End trace reports null instead of a projected value.
                return null;
            }
            // A fresh Projector is enough here because only one object, the source's
            // SectionSchema, is converted.
            var result = new Projector().CreateFrom(value.SectionSchema);
            if (traceEnabled)
                Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetSectionSchemaByRestaurantSection)} from plugin “{plugin.Name}” with {result} ({guidString})");
            return result;
        }

        /// <summary>
        /// Returns the product group that is the parent of the given product. The result is null
        /// when the product has no resolvable source.
        /// </summary>
        IProductGroup IOperationServiceInternal.TryGetParentByProduct(IProduct product)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guidString = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
                Log.Trace($"Start method {nameof(IOperationServiceInternal.TryGetParentByProduct)} from plugin “{plugin.Name}” with {nameof(product)}=\"{product?.Id}\" ({guidString})");

            if (product == null)
                throw new ArgumentNullException(nameof(product));

            // This uses the Try resolver, unlike the Get* product methods further down, so an
            // unknown product returns null instead of reaching value.Parent.
            var value = TryGetProductSource(product);
            if (value == null)
            {
                if (traceEnabled)
                    Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetParentByProduct)} from plugin “{plugin.Name}” with null ({guidString})");
                return null;
            }
            // value.Parent is passed to the Projector exactly as the source entity holds it.
            var result = new Projector().CreateFrom(value.Parent);
            if (traceEnabled)
                Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetParentByProduct)} from plugin “{plugin.Name}” with {result} ({guidString})");
            return result;
        }

        /// <summary>
        /// Lists the restaurant sections whose menus include the product. GetProductSource is used
        /// and its result is not checked for null before GetIncludedInMenuSections is called.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetIncludedInMenuSectionsByProduct(IProduct product)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guidString = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetIncludedInMenuSectionsByProduct)} from plugin “{plugin.Name}” with {nameof(product)}=\"{product?.Id}\" ({guidString})");

            if (product == null)
                throw new ArgumentNullException(nameof(product));

            var value = GetProductSource(product);
            var projector = new Projector();

            // Every section returned by the source is projected with the single Projector created
            // above.
            var result = value.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)).ToList();
            if (traceEnabled)
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetIncludedInMenuSectionsByProduct)} from plugin “{plugin.Name}” with {result.Count} items ({guidString})");
            return result;
        }

        /// <summary>
        /// Behaves like GetIncludedInMenuSectionsByProduct, but resolves through
        /// TryGetProductSource. A caller can therefore tell "product not resolved" (null) apart
        /// from "no sections" (empty list).
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.TryGetIncludedInMenuSectionsByProduct(IProduct product)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guidString = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
                Log.Trace($"Start method {nameof(IOperationServiceInternal.TryGetIncludedInMenuSectionsByProduct)} from plugin “{plugin.Name}” with {nameof(product)}=\"{product?.Id}\" ({guidString})");

            if (product == null)
                throw new ArgumentNullException(nameof(product));

            // Resolution happens before the Projector is created, so the null path allocates no
            // Projector.
            var value = TryGetProductSource(product);
            if (value == null)
            {
                if (traceEnabled)
                    Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetIncludedInMenuSectionsByProduct)} from plugin “{plugin.Name}” with null ({guidString})");
                return null;
            }
            var projector = new Projector();
            var result = value.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)).ToList();
            if (traceEnabled)
                Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetIncludedInMenuSectionsByProduct)} from plugin “{plugin.Name}” with {result.Count} items ({guidString})");
            return result;
        }

        /// <summary>
        /// Lists the product sizes that are disabled for this product, taken from GetDisabledSizes
        /// on the resolved source and projected into IProductSize.
        /// </summary>
        IReadOnlyList<IProductSize> IOperationServiceInternal.GetDisabledSizesByProduct(IProduct product)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guidString = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetDisabledSizesByProduct)} from plugin “{plugin.Name}” with {nameof(product)}=\"{product?.Id}\" ({guidString})");

            if (product == null)
                throw new ArgumentNullException(nameof(product));

            // As in the other Get variants, the resolved source is used without a null check.
            var value = GetProductSource(product);
            var projector = new Projector();

            var result = value.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();
            if (traceEnabled)
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetDisabledSizesByProduct)} from plugin “{plugin.Name}” with {result.Count} items ({guidString})");
            return result;
        }

        /// <summary>
        /// This is the Try counterpart of GetDisabledSizesByProduct. An unresolved product gives
        /// null, while a resolved product with no disabled sizes gives an empty list.
        /// </summary>
        IReadOnlyList<IProductSize> IOperationServiceInternal.TryGetDisabledSizesByProduct(IProduct product)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guidString = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
                Log.Trace($"Start method {nameof(IOperationServiceInternal.TryGetDisabledSizesByProduct)} from plugin “{plugin.Name}” with {nameof(product)}=\"{product?.Id}\" ({guidString})");

            if (product == null)
                throw new ArgumentNullException(nameof(product));

            var value = TryGetProductSource(product);
            if (value == null)
            {
                if (traceEnabled)
                    Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetDisabledSizesByProduct)} from plugin “{plugin.Name}” with null ({guidString})");
                // The null result is returned after the End trace so that the two log entries stay
                // paired.
                return null;
            }
            var projector = new Projector();
            var result = value.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();
            if (traceEnabled)
                Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetDisabledSizesByProduct)} from plugin “{plugin.Name}” with {result.Count} items ({guidString})");
            return result;
        }

        /// <summary>
        /// Builds ITemplatedModifierParams from the product's ModifierSchemaAdditions property,
        /// with one projected item per addition.
        /// </summary>
        IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.GetTemplatedModifiersParamsByProduct(IProduct product)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guidString = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetTemplatedModifiersParamsByProduct)} from plugin “{plugin.Name}” with {nameof(product)}=\"{product?.Id}\" ({guidString})");

            if (product == null)
                throw new ArgumentNullException(nameof(product));

            var value = GetProductSource(product);
            var projector = new Projector();

            // ModifierSchemaAdditions is read as a property rather than through a Get* method, but
            // it is projected and materialized the same way as the sections and sizes above.
            var result = value.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();
            if (traceEnabled)
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetTemplatedModifiersParamsByProduct)} from plugin “{plugin.Name}” with {result.Count} items ({guidString})");
            return result;
        }

        /// <summary>
        /// Same as GetTemplatedModifiersParamsByProduct, except that an unresolved product yields
        /// null instead of going on to ModifierSchemaAdditions.
        /// </summary>
        IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.TryGetTemplatedModifiersParamsByProduct(IProduct product)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guidString = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
                Log.Trace($"Start method {nameof(IOperationServiceInternal.TryGetTemplatedModifiersParamsByProduct)} from plugin “{plugin.Name}” with {nameof(product)}=\"{product?.Id}\" ({guidString})");

            if (product == null)
                throw new ArgumentNullException(nameof(product));

            // The null check on the resolved source guards the ModifierSchemaAdditions access
            // below.
            var value = TryGetProductSource(product);
            if (value == null)
            {
                if (traceEnabled)
                    Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetTemplatedModifiersParamsByProduct)} from plugin “{plugin.Name}” with null ({guidString})");
                return null;
            }
            var projector = new Projector();
            var result = value.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();
            if (traceEnabled)
                Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetTemplatedModifiersParamsByProduct)} from plugin “{plugin.Name}” with {result.Count} items ({guidString})");
            return result;
        }

        /// <summary>
        /// Returns the parent of a product group. The result is null when the group cannot be
        /// resolved through TryGetProductGroupSource.
        /// </summary>
        IProductGroup IOperationServiceInternal.TryGetParentByProductGroup(IProductGroup productGroup)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guidString = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
                Log.Trace($"Start method {nameof(IOperationServiceInternal.TryGetParentByProductGroup)} from plugin “{plugin.Name}” with {nameof(productGroup)}=\"{productGroup?.Id}\" ({guidString})");

            // A null argument throws, while an unresolvable group returns null. Callers therefore
            // see an exception only for a missing argument.
            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));

            var value = TryGetProductGroupSource(productGroup);
            if (value == null)
            {
                if (traceEnabled)
                    Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetParentByProductGroup)} from plugin “{plugin.Name}” with null ({guidString})");
                return null;
            }
            // As in TryGetParentByProduct, the source's Parent is passed to the Projector as it
            // stands, and the projection is logged and returned.
            var result = new Projector().CreateFrom(value.Parent);
            if (traceEnabled)
                Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetParentByProductGroup)} from plugin “{plugin.Name}” with {result} ({guidString})");
            return result;
        }
    }
}
