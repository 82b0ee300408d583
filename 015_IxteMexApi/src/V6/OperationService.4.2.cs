/*
 * Serves read-only assortment queries for the V6 operation service. Given a V6 product, product
 * group or compound item template, each method first resolves the matching server-side source
 * entity and then projects related entities back into V6 interface objects. Most queries come as a
 * pair. The Get form resolves through a Get*Source helper, while the Try form uses TryGet*Source
 * and returns null when that yields null. Every method throws ArgumentNullException for a null
 * argument before any lookup, and each call builds its own Data.Projector.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        /// <summary>
        /// Returns the product's simple modifiers with no filtering or sorting, so their order and
        /// count match SimpleModifiers on the resolved source entity.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.ISimpleModifier> GetSimpleModifiersByProduct(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            // Because the argument check comes first, a null product is reported as
            // ArgumentNullException naming the parameter before the source lookup runs.
            var productSource = GetProductSource(product);
            var projector = new Data.Projector();
            // ToList runs the projection immediately, so the caller receives a finished list
            // rather than a deferred query that would still read server entities on enumeration.
            return productSource.SimpleModifiers.Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// Differs from the Get form only in resolving through TryGetProductSource. A null source
        /// yields null rather than an empty list, so callers can tell an unresolved product apart
        /// from one with no modifiers.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.ISimpleModifier> TryGetSimpleModifiersByProduct(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productSource = TryGetProductSource(product);
            if (productSource == null)
                return null;

            var projector = new Data.Projector();
            return productSource.SimpleModifiers.Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// Projects the product's group modifiers unfiltered and in source order, the same way the
        /// simple-modifier query handles SimpleModifiers.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.IGroupModifier> GetGroupModifiersByProduct(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productSource = GetProductSource(product);
            var projector = new Data.Projector();
            return productSource.GroupModifiers.Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// Returns null when TryGetProductSource yields null; otherwise the result is the same list
        /// the Get form would build.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.IGroupModifier> TryGetGroupModifiersByProduct(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productSource = TryGetProductSource(product);
            if (productSource == null)
                return null;

            var projector = new Data.Projector();
            return productSource.GroupModifiers.Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// Sections come from the source's GetIncludedInMenuSections call, and each is projected
        /// into the V6 restaurant-section interface.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Organization.Sections.IRestaurantSection> GetIncludedInMenuSectionsByProduct(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productSource = GetProductSource(product);
            var projector = new Data.Projector();
            return productSource.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// Returns null for an unresolved product, while an empty list means the product resolved
        /// but no sections were returned for it.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Organization.Sections.IRestaurantSection> TryGetIncludedInMenuSectionsByProduct(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productSource = TryGetProductSource(product);
            if (productSource == null)
                return null;

            var projector = new Data.Projector();
            return productSource.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// Projects whatever GetDisabledSizes returns on the source product; this method adds no
        /// filtering of its own.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductSize> GetDisabledSizesByProduct(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productSource = GetProductSource(product);
            var projector = new Data.Projector();
            return productSource.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// Returns null when the product source cannot be resolved, otherwise the projected
        /// disabled sizes.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductSize> TryGetDisabledSizesByProduct(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productSource = TryGetProductSource(product);
            if (productSource == null)
                return null;

            var projector = new Data.Projector();
            return productSource.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// Templated modifier parameters are read from ModifierSchemaAdditions, not from the
        /// SimpleModifiers or GroupModifiers lists used above.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.ITemplatedModifierParams> GetTemplatedModifiersParamsByProduct(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productSource = GetProductSource(product);
            var projector = new Data.Projector();
            return productSource.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// Returns null for an unresolved product; otherwise it projects ModifierSchemaAdditions
        /// exactly as the Get form does.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.ITemplatedModifierParams> TryGetTemplatedModifiersParamsByProduct(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productSource = TryGetProductSource(product);
            if (productSource == null)
                return null;

            var projector = new Data.Projector();
            return productSource.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// Unlike the list queries, returns a single projected object. Parent is handed to
        /// CreateFrom as it is, so whatever the projector does with that value decides the result.
        /// </summary>
        public IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductGroup GetParentByProductGroup(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));
            var productGroupSource = GetProductGroupSource(productGroup);
            var projector = new Data.Projector();
            return projector.CreateFrom(productGroupSource.Parent);
        }
        
        /// <summary>
        /// The only null return written in this method is for an unresolved group source; after
        /// that, the result is whatever the projector builds from Parent.
        /// </summary>
        public IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductGroup TryGetParentByProductGroup(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));
            var productGroupSource = TryGetProductGroupSource(productGroup);
            if (productGroupSource == null)
                return null;

            var projector = new Data.Projector();
            return projector.CreateFrom(productGroupSource.Parent);
        }
        
        /// <summary>
        /// Child products come straight from the source group's ChildProducts collection.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct> GetChildProductsByProductGroup(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));
            var productGroupSource = GetProductGroupSource(productGroup);
            var projector = new Data.Projector();
            // Deleted products are dropped, then the rest are ordered by Position with Name
            // breaking ties. For example, positions 2, 1, 1 with names B, C, A come out as A, C,
            // B.
            return productGroupSource.ChildProducts.Where(product => !product.Deleted).OrderBy(product => product.Position).ThenBy(product => product.Name).Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// Returns null for an unresolved group; otherwise it applies the same deleted filter and
        /// Position-then-Name ordering as the Get form.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct> TryGetChildProductsByProductGroup(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));
            var productGroupSource = TryGetProductGroupSource(productGroup);
            if (productGroupSource == null)
                return null;

            var projector = new Data.Projector();
            return productGroupSource.ChildProducts.Where(product => !product.Deleted).OrderBy(product => product.Position).ThenBy(product => product.Name).Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// Child groups are found differently from child products: there is no child collection on
        /// the source, so the method scans every not-deleted product group.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductGroup> GetChildGroupsByProductGroup(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));
            var productGroupSource = GetProductGroupSource(productGroup);
            var projector = new Data.Projector();
            // The unqualified IProductGroup here is the server-side type, matching
            // productGroupSource, and == on an interface compares references. A subgroup matches
            // only if its Parent is the very same resolved object. The scan covers all groups, so
            // its cost grows with the total number of groups, not with the number of children.
            return Services.ServerEntities.GetAllNotDeleted<IProductGroup>().Where(subGroup => subGroup.Parent == productGroupSource).OrderBy(subGroup => subGroup.Position).ThenBy(subGroup => subGroup.Name).Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// Returns null for an unresolved group; otherwise it performs the same full scan,
        /// reference match and Position-then-Name ordering.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductGroup> TryGetChildGroupsByProductGroup(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));
            var productGroupSource = TryGetProductGroupSource(productGroup);
            if (productGroupSource == null)
                return null;

            var projector = new Data.Projector();
            return Services.ServerEntities.GetAllNotDeleted<IProductGroup>().Where(subGroup => subGroup.Parent == productGroupSource).OrderBy(subGroup => subGroup.Position).ThenBy(subGroup => subGroup.Name).Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// Keeps only the simple modifiers whose IsSplittable is false.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.ISimpleModifier> GetCommonSimpleModifiersByCompoundItemTemplate(IxteMexApiV6::IxteMex.Api.Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var projector = new Data.Projector();
            // This filter is the exact complement of the one in the splittable query, so every
            // simple modifier on the template appears in exactly one of the two lists.
            return compoundItemTemplateSource.SimpleModifiers.Where(x => !x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// Returns null when the template source cannot be resolved; otherwise it returns the
        /// non-splittable simple modifiers.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.ISimpleModifier> TryGetCommonSimpleModifiersByCompoundItemTemplate(IxteMexApiV6::IxteMex.Api.Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            var compoundItemTemplateSource = TryGetCompoundItemTemplateSource(compoundItemTemplate);
            if (compoundItemTemplateSource == null)
                return null;

            var projector = new Data.Projector();
            return compoundItemTemplateSource.SimpleModifiers.Where(x => !x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// Applies the same non-splittable filter to the template's group modifiers.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.IGroupModifier> GetCommonGroupModifiersByCompoundItemTemplate(IxteMexApiV6::IxteMex.Api.Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var projector = new Data.Projector();
            return compoundItemTemplateSource.GroupModifiers.Where(x => !x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// Returns null for an unresolved template; otherwise it returns the group modifiers whose
        /// IsSplittable is false.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.IGroupModifier> TryGetCommonGroupModifiersByCompoundItemTemplate(IxteMexApiV6::IxteMex.Api.Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            var compoundItemTemplateSource = TryGetCompoundItemTemplateSource(compoundItemTemplate);
            if (compoundItemTemplateSource == null)
                return null;

            var projector = new Data.Projector();
            return compoundItemTemplateSource.GroupModifiers.Where(x => !x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// Has no Try counterpart and always resolves through GetCompoundItemTemplateSource.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.ISimpleModifier> GetSplittableSimpleModifiersByCompoundItemTemplate(IxteMexApiV6::IxteMex.Api.Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var projector = new Data.Projector();
            // Keeps modifiers with IsSplittable true, the complement of the common-modifier filter
            // on the same SimpleModifiers collection.
            return compoundItemTemplateSource.SimpleModifiers.Where(x => x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }
    }
}
