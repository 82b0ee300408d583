/*
 * Answers plugin queries about assortment and restaurant relations through the
 * IOperationServiceInternal interface: cafe sessions, waiter teams, a restaurant section's schema,
 * and a product's or product group's parent, menu sections, disabled sizes, templated modifier
 * parameters and child products. Every method follows the same steps. It checks once whether Trace
 * logging is enabled and writes a start line tagged with a fresh GUID. It then resolves the
 * argument to its server-side source entity and converts the source data into API objects with a
 * new Projector. Finally it writes an end line with the same GUID and either the result or the
 * item count. Per-product queries come in pairs: Get variants call GetProductSource or
 * GetProductGroupSource with no null branch, while Try variants call the TryGet counterparts and
 * return null when no source is found.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using IxteMexApiV8::IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    /// <summary>
    /// Operations on entities and optimized frequently used operations.
    /// </summary>
    /// <remarks>
    /// In this class you shouldn't make operations with business data - 
    /// clients could do optimized own queries to the database.
    /// For the right optimization you should make <see cref="OperationServiceInternal"/> for a new version of API.
    /// </remarks>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Public methods

        IReadOnlyList<ICafeSession> IOperationServiceInternal.GetCafeSessions()
        {
            // The level is read once per call, so the GUID and every trace message are built only
            // when Trace is enabled; otherwise id stays empty and no trace call is made.
            Boolean traceMethodCall = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A new GUID per call lets the start and end lines of one call be matched in the log,
            // since both lines carry the same id.
            String id = traceMethodCall ? Guid.NewGuid().ToString() : String.Empty;
            if (traceMethodCall)
            {
                Log.Trace("Start method GetCafeSessions from plugin “" + plugin.Name +
                          @"” (" + id + ")");
            }

            // One Projector instance converts every element of the list, rather than a new one per
            // element.
            var projector = new Projector();
            // Reads every cafe session from FrontEntities with plain GetAll, so no deleted filter
            // is applied here, unlike GetWaiterTeams. ToList fixes the result before the end trace
            // counts it, so the logged count matches the returned list.
            var result = ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.ICafeSession>().
                Select(e => projector.CreateFrom(e)).
                ToList();

            if (traceMethodCall)
            {
                // The end line reports only the item count; an empty store gives "with 0 items"
                // and an empty list, not null.
                Log.Trace($"End method GetCafeSessions from plugin “{plugin.Name}” with {result.Count} items ({id})");
            }

            return result;
        }

        IReadOnlyList<IWaiterTeam> IOperationServiceInternal.GetWaiterTeams()
        {
            Boolean traceMethodCall = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String id = traceMethodCall ? Guid.NewGuid().ToString() : String.Empty;
            if (traceMethodCall)
            {
                Log.Trace("Start method GetWaiterTeams from plugin “" + plugin.Name +
                          @"” (" + id + ")");
            }

            var projector = new Projector();
            // Waiter teams come from ServerEntities through GetAllNotDeleted, so entries marked
            // deleted are excluded before projection.
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IWaiterTeam>().
                Select(e => projector.CreateFrom(e)).
                ToList();

            if (traceMethodCall)
            {
                Log.Trace($"End method GetWaiterTeams from plugin “{plugin.Name}” with {result.Count} items ({id})");
            }

            return result;
        }

        [return:CanBeNull]
        ISectionSchema IOperationServiceInternal.TryGetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection)
        {
            var traceMethodCall = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = traceMethodCall ? Guid.NewGuid().ToString() : String.Empty;
            if (traceMethodCall)
            {
                // The start trace runs before the null check, so a null section is still logged,
                // with an empty id value, before ArgumentNullException is thrown.
                Log.Trace($"Start method TryGetSectionSchemaByRestaurantSection from plugin “{plugin.Name}” with restaurantSection=\"{restaurantSection?.Id}\" ({id})");
            }

            if (restaurantSection == null) throw new ArgumentNullException(nameof(restaurantSection));
            // Maps the API section back to its source entity; a null result means no matching
            // source, and the method then returns null instead of throwing.
            var source = TryGetRestaurantSectionSource(restaurantSection);
            if (source == null)
            {
                if (traceMethodCall)
                {
                    Log.Trace($"End method TryGetSectionSchemaByRestaurantSection from plugin “{plugin.Name}” with null ({id})");
                }

                return null;
            }

            // Only the source's SectionSchema is projected; the section itself is not part of the
            // result.
            var result = new Projector().CreateFrom(source.SectionSchema);

            if (traceMethodCall)
            {
                // The result is written into the message by its string form, so what appears
                // depends on the projected type's ToString.
                Log.Trace($"End method TryGetSectionSchemaByRestaurantSection from plugin “{plugin.Name}” with {result} ({id})");
            }

            return result;
        }

        [return: CanBeNull]
        IProductGroup IOperationServiceInternal.TryGetParentByProduct(IProduct product)
        {
            var traceMethodCall = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = traceMethodCall ? Guid.NewGuid().ToString() : String.Empty;
            if (traceMethodCall)
            {
                Log.Trace($"Start method TryGetParentByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({id})");
            }

            // Same order as the other product methods: trace first, then the null check, then the
            // source lookup.
            if (product == null) throw new ArgumentNullException(nameof(product));
            // The Try lookup lets an unknown product yield null; the end trace then reports "with
            // null".
            var source = TryGetProductSource(product);
            if (source == null)
            {
                if (traceMethodCall)
                {
                    Log.Trace($"End method TryGetParentByProduct from plugin “{plugin.Name}” with null ({id})");
                }

                return null;
            }

            // The product's Parent is handed to the Projector as is; this method adds no check of
            // its own on that value.
            var result = new Projector().CreateFrom(source.Parent);

            if (traceMethodCall)
            {
                Log.Trace($"End method TryGetParentByProduct from plugin “{plugin.Name}” with {result} ({id})");
            }

            return result;
        }

        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetIncludedInMenuSectionsByProduct(IProduct product)
        {
            var traceMethodCall = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = traceMethodCall ? Guid.NewGuid().ToString() : String.Empty;
            if (traceMethodCall)
            {
                Log.Trace($"Start method GetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({id})");
            }

            if (product == null) throw new ArgumentNullException(nameof(product));
            // Unlike TryGetIncludedInMenuSectionsByProduct, the Get variant has no null branch
            // after the lookup and uses the source directly.
            var source = GetProductSource(product);

            var projector = new Projector();
            // Each menu section the source reports through GetIncludedInMenuSections becomes one
            // IRestaurantSection, in the order the source yields them.
            var result = source.GetIncludedInMenuSections().
                Select(e => projector.CreateFrom(e)).
                ToList();

            if (traceMethodCall)
            {
                Log.Trace($"End method GetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with {result.Count} items ({id})");
            }

            return result;
        }

        [return: CanBeNull]
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.TryGetIncludedInMenuSectionsByProduct(IProduct product)
        {
            var traceMethodCall = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = traceMethodCall ? Guid.NewGuid().ToString() : String.Empty;
            if (traceMethodCall)
            {
                Log.Trace($"Start method TryGetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({id})");
            }

            if (product == null) throw new ArgumentNullException(nameof(product));
            // This differs from the Get variant only here: a product without a source returns null
            // rather than an empty list. Callers therefore need to tell "not found" apart from "no
            // sections".
            var source = TryGetProductSource(product);
            if (source == null)
            {
                if (traceMethodCall)
                {
                    Log.Trace($"End method TryGetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with null ({id})");
                }

                return null;
            }

            var projector = new Projector();
            var result = source.GetIncludedInMenuSections().
                Select(e => projector.CreateFrom(e)).
                ToList();

            if (traceMethodCall)
            {
                Log.Trace($"End method TryGetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with {result.Count} items ({id})");
            }

            return result;
        }

        IReadOnlyList<IProductSize> IOperationServiceInternal.GetDisabledSizesByProduct(IProduct product)
        {
            var traceMethodCall = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = traceMethodCall ? Guid.NewGuid().ToString() : String.Empty;
            if (traceMethodCall)
            {
                Log.Trace($"Start method GetDisabledSizesByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({id})");
            }

            if (product == null) throw new ArgumentNullException(nameof(product));
            // Resolves the product through GetProductSource; no null handling follows before
            // GetDisabledSizes is called.
            var source = GetProductSource(product);

            var projector = new Projector();
            // Each size from GetDisabledSizes is projected into an IProductSize; a product with no
            // disabled sizes gives an empty list.
            var result = source.GetDisabledSizes().
                Select(e => projector.CreateFrom(e)).
                ToList();

            if (traceMethodCall)
            {
                Log.Trace($"End method GetDisabledSizesByProduct from plugin “{plugin.Name}” with {result.Count} items ({id})");
            }

            return result;
        }

        [return: CanBeNull]
        IReadOnlyList<IProductSize> IOperationServiceInternal.TryGetDisabledSizesByProduct(IProduct product)
        {
            var traceMethodCall = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = traceMethodCall ? Guid.NewGuid().ToString() : String.Empty;
            if (traceMethodCall)
            {
                Log.Trace($"Start method TryGetDisabledSizesByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({id})");
            }

            if (product == null) throw new ArgumentNullException(nameof(product));
            // A missing source gives null here, while a found product with no disabled sizes gives
            // an empty list.
            var source = TryGetProductSource(product);
            if (source == null)
            {
                if (traceMethodCall)
                {
                    Log.Trace($"End method TryGetDisabledSizesByProduct from plugin “{plugin.Name}” with null ({id})");
                }

                return null;
            }

            var projector = new Projector();
            var result = source.GetDisabledSizes().
                Select(e => projector.CreateFrom(e)).
                ToList();

            if (traceMethodCall)
            {
                Log.Trace($"End method TryGetDisabledSizesByProduct from plugin “{plugin.Name}” with {result.Count} items ({id})");
            }

            return result;
        }

        IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.GetTemplatedModifiersParamsByProduct(IProduct product)
        {
            var traceMethodCall = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = traceMethodCall ? Guid.NewGuid().ToString() : String.Empty;
            if (traceMethodCall)
            {
                Log.Trace($"Start method GetTemplatedModifiersParamsByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({id})");
            }

            if (product == null) throw new ArgumentNullException(nameof(product));
            var source = GetProductSource(product);

            var projector = new Projector();
            // Each entry of ModifierSchemaAdditions becomes one ITemplatedModifierParams, so the
            // list length equals the number of additions on the source product.
            var result = source.ModifierSchemaAdditions.
                Select(e => projector.CreateFrom(e)).
                ToList();

            if (traceMethodCall)
            {
                Log.Trace($"End method GetTemplatedModifiersParamsByProduct from plugin “{plugin.Name}” with {result.Count} items ({id})");
            }

            return result;
        }

        [return: CanBeNull]
        IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.TryGetTemplatedModifiersParamsByProduct(IProduct product)
        {
            var traceMethodCall = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = traceMethodCall ? Guid.NewGuid().ToString() : String.Empty;
            if (traceMethodCall)
            {
                Log.Trace($"Start method TryGetTemplatedModifiersParamsByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({id})");
            }

            if (product == null) throw new ArgumentNullException(nameof(product));
            // Same lookup-or-null pattern as the other Try methods; the projection below runs only
            // for a found source.
            var source = TryGetProductSource(product);
            if (source == null)
            {
                if (traceMethodCall)
                {
                    Log.Trace($"End method TryGetTemplatedModifiersParamsByProduct from plugin “{plugin.Name}” with null ({id})");
                }

                return null;
            }

            var projector = new Projector();
            var result = source.ModifierSchemaAdditions.
                Select(e => projector.CreateFrom(e)).
                ToList();

            if (traceMethodCall)
            {
                Log.Trace($"End method TryGetTemplatedModifiersParamsByProduct from plugin “{plugin.Name}” with {result.Count} items ({id})");
            }

            return result;
        }

        [return: CanBeNull]
        IProductGroup IOperationServiceInternal.TryGetParentByProductGroup(IProductGroup productGroup)
        {
            var traceMethodCall = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = traceMethodCall ? Guid.NewGuid().ToString() : String.Empty;
            if (traceMethodCall)
            {
                Log.Trace($"Start method TryGetParentByProductGroup from plugin “{plugin.Name}” with productGroup=\"{productGroup?.Id}\" ({id})");
            }

            if (productGroup == null) throw new ArgumentNullException(nameof(productGroup));
            // Group lookup via TryGetProductGroupSource; an unknown group returns null and is
            // traced as "with null".
            var source = TryGetProductGroupSource(productGroup);
            if (source == null)
            {
                if (traceMethodCall)
                {
                    Log.Trace($"End method TryGetParentByProductGroup from plugin “{plugin.Name}” with null ({id})");
                }

                return null;
            }

            // Projects the group's Parent the same way TryGetParentByProduct projects a product's
            // Parent.
            var result = new Projector().CreateFrom(source.Parent);

            if (traceMethodCall)
            {
                Log.Trace($"End method TryGetParentByProductGroup from plugin “{plugin.Name}” with {result} ({id})");
            }

            return result;
        }

        IReadOnlyList<IProduct> IOperationServiceInternal.GetChildProductsByProductGroup(IProductGroup productGroup)
        {
            var traceMethodCall = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = traceMethodCall ? Guid.NewGuid().ToString() : String.Empty;
            if (traceMethodCall)
            {
                Log.Trace($"Start method GetChildProductsByProductGroup from plugin “{plugin.Name}” with productGroup=\"{productGroup?.Id}\" ({id})");
            }

            if (productGroup == null) throw new ArgumentNullException(nameof(productGroup));
            // Group resolved through the non-Try lookup, so there is no null branch before the
            // children are queried.
            var source = GetProductGroupSource(productGroup);

            var projector = new Projector();
            // The children come from the Products service for the group's source. Deleted products
            // are dropped, and the rest are sorted by Position with Name breaking ties, using the
            // default string comparer. For example, positions 2, 1, 1 with names B, C, A come out
            // as (1, A), (1, C), (2, B). Projection runs last, so the filter and the sort use
            // source fields.
            var result = Services.Products.
                GetChildProducts(source).
                Where(product => !product.Deleted).
                OrderBy(product => product.Position).
                ThenBy(product => product.Name).
                Select(e => projector.CreateFrom(e)).
                ToList();

            if (traceMethodCall)
            {
                // The count reflects only non-deleted children, so it can be smaller than what
                // GetChildProducts returned.
                Log.Trace($"End method GetChildProductsByProductGroup from plugin “{plugin.Name}” with {result.Count} items ({id})");
            }

            return result;
        }

        #endregion
    }
}
