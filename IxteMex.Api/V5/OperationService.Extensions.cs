/*
 * Turns assortment objects from the V5 API (products, product groups and compound item templates)
 * into their server-side source entities, then projects related data back into V5 interfaces. Each
 * operation comes as a pair: the plain method resolves through a Get*Source helper and uses the
 * result directly, while the Try method resolves through TryGet*Source and returns null when
 * nothing is found. Every method checks its argument for null first, then creates its own
 * Projector, maps each source item through CreateFrom and copies the result into a list. Child
 * lookups order by Position and then by Name, and the template modifiers are split on
 * IsSplittable.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMex.Api.V5.Data;
using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMex.Api.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxteMex.Api.V5
{
    sealed partial class OperationService
    {
        /// <inheritdoc />
        public IReadOnlyList<ISimpleModifier> TryGetSimpleModifiersByProduct(IProduct product)
        {
            // A null argument always throws, in both the Try and non-Try variants; only an unknown
            // item yields null.
            if (product == null) throw new ArgumentNullException("product");

            // Try variants resolve the product without throwing for an unknown item and return
            // null, as opposed to an empty list, so callers can tell "unknown" from "no
            // modifiers".
            var productImpl = TryGetProductSource(product);
            if (productImpl == null)
                return null;

            // A fresh Projector is made for each call, so projected objects are not shared across
            // calls.
            var projector = new Projector();
            // ToList materialises the projection, so the caller gets a snapshot that later menu
            // changes do not alter.
            return productImpl.SimpleModifiers.Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <inheritdoc />    
        public IReadOnlyList<IGroupModifier> GetGroupModifiersByProduct(IProduct product)
        {
            // The null check comes before resolution, so a null product never reaches
            // GetProductSource.
            if (product == null) throw new ArgumentNullException("product");

            // The non-Try variant relies on GetProductSource for unknown products; no null check
            // follows it.
            var productImpl = GetProductSource(product);

            // One Projector serves every element of this list, and a new one is made on the next
            // call.
            var projector = new Projector();
            // The list keeps the order in which GroupModifiers yields its items; no sorting is
            // applied.
            return productImpl.GroupModifiers.Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <inheritdoc />
        public IReadOnlyList<IGroupModifier> TryGetGroupModifiersByProduct(IProduct product)
        {
            // The argument check is the same as in the plain variant, so a null argument throws
            // here rather than returning null.
            if (product == null) throw new ArgumentNullException("product");

            var productImpl = TryGetProductSource(product);
            // Null here means the product could not be resolved; an item with no group modifiers
            // gives an empty list instead.
            if (productImpl == null)
                return null;

            var projector = new Projector();
            // This must stay the same projection as in GetGroupModifiersByProduct so that both
            // variants return equal content for a known product.
            return productImpl.GroupModifiers.Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <inheritdoc />
        public IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.IRestaurantSection> GetIncludedInMenuSectionsByProduct(IProduct product)
        {
            // nameof(product) and the literal "product" used elsewhere give the same parameter
            // name in the exception.
            if (product == null) throw new ArgumentNullException(nameof(product));

            var productImpl = GetProductSource(product);

            var projector = new Projector();
            // Sections come from a method call on the source rather than a property, and the list
            // keeps whatever order that call returns.
            return productImpl.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <inheritdoc />
        public IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.IRestaurantSection> TryGetIncludedInMenuSectionsByProduct(IProduct product)
        {
            if (product == null) throw new ArgumentNullException(nameof(product));

            var productImpl = TryGetProductSource(product);
            // This is the only null check on the resolved product; the projection below assumes a
            // resolved source.
            if (productImpl == null)
                return null;

            var projector = new Projector();
            // This repeats the plain variant's query, so both methods must change together.
            return productImpl.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <inheritdoc />
        public IReadOnlyList<IProductSize> GetDisabledSizesByProduct(IProduct product)
        {
            if (product == null) throw new ArgumentNullException(nameof(product));

            var productImpl = GetProductSource(product);

            var projector = new Projector();
            // Disabled sizes are fetched from the source through GetDisabledSizes and are
            // projected one by one, unfiltered.
            return productImpl.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <inheritdoc />
        public IReadOnlyList<IProductSize> TryGetDisabledSizesByProduct(IProduct product)
        {
            if (product == null) throw new ArgumentNullException(nameof(product));

            var productImpl = TryGetProductSource(product);
            // Unknown products give null, while a product with no disabled sizes gives an empty
            // list.
            if (productImpl == null)
                return null;

            var projector = new Projector();
            // This is the same query as GetDisabledSizesByProduct, kept separate only by how the
            // product is resolved.
            return productImpl.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <inheritdoc /> 
        public IReadOnlyList<ITemplatedModifierParams> GetTemplatedModifiersParamsByProduct(IProduct product)
        {
            if (product == null) throw new ArgumentNullException("product");

            // Resolution and projection are split here as in the other plain getters, so any
            // failure for an unknown product comes from GetProductSource.
            var productImpl = GetProductSource(product);

            var projector = new Projector();
            // Templated modifier parameters come from ModifierSchemaAdditions on the product
            // source.
            return productImpl.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <inheritdoc /> 
        public IReadOnlyList<ITemplatedModifierParams> TryGetTemplatedModifiersParamsByProduct(IProduct product)
        {
            if (product == null) throw new ArgumentNullException("product");

            var productImpl = TryGetProductSource(product);
            // Null is returned before any ModifierSchemaAdditions are read.
            if (productImpl == null)
                return null;

            var projector = new Projector();
            // The schema additions are projected exactly as in the plain variant above.
            return productImpl.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <inheritdoc />
        public IProductGroup GetParentByProductGroup(IProductGroup productGroup)
        {
            if (productGroup == null) throw new ArgumentNullException("productGroup");

            // Product groups resolve through their own helper, separate from the product helpers.
            var productGroupSource = GetProductGroupSource(productGroup);

            var projector = new Projector();
            // Parent is projected as is; for a root group it may be null, and what the projector
            // returns then depends on CreateFrom.
            return projector.CreateFrom(productGroupSource.Parent);
        }

        /// <inheritdoc />
        public IProductGroup TryGetParentByProductGroup(IProductGroup productGroup)
        {
            if (productGroup == null) throw new ArgumentNullException("productGroup");

            var productGroupSource = TryGetProductGroupSource(productGroup);
            // Null here stands for an unresolved group; whether a resolved root group can also
            // yield null depends on what CreateFrom returns for a null Parent.
            if (productGroupSource == null)
                return null;

            var projector = new Projector();
            // This is the same projection as GetParentByProductGroup, applied to the resolved
            // group's Parent.
            return projector.CreateFrom(productGroupSource.Parent);
        }

        /// <inheritdoc />
        public IReadOnlyList<IProduct> GetChildProductsByProductGroup(IProductGroup productGroup)
        {
            if (productGroup == null) throw new ArgumentNullException("productGroup");

            // The resolved source, not the API object, is what Services.Products.GetChildProducts
            // receives.
            var productGroupSource = GetProductGroupSource(productGroup);

            var projector = new Projector();
            // Deleted products are dropped before sorting, and ties on Position fall back to Name.
            // For example, children (Position 2, Tea), (1, Soup) and (1, Bread) come out as Bread,
            // Soup, Tea.
            return
                Services.Products.GetChildProducts(productGroupSource)
                    .Where(x => !x.Deleted)
                    .OrderBy(e => e.Position)
                    .ThenBy(e => e.Name)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
        }

        /// <inheritdoc />
        public IReadOnlyList<IProduct> TryGetChildProductsByProductGroup(IProductGroup productGroup)
        {
            if (productGroup == null) throw new ArgumentNullException("productGroup");

            var productGroupSource = TryGetProductGroupSource(productGroup);
            // An unresolved group gives null, while a resolved group with no live children gives
            // an empty list.
            if (productGroupSource == null)
                return null;

            var projector = new Projector();
            // This must match the plain variant's filter and ordering exactly, or the two methods
            // would list children differently.
            return
                Services.Products.GetChildProducts(productGroupSource)
                    .Where(x => !x.Deleted)
                    .OrderBy(e => e.Position)
                    .ThenBy(e => e.Name)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
        }

        /// <inheritdoc />
        public IReadOnlyList<IProductGroup> GetChildGroupsByProductGroup(IProductGroup productGroup)
        {
            if (productGroup == null) throw new ArgumentNullException("productGroup");

            // The resolved source is the reference that every candidate group's Parent is compared
            // against below.
            var productGroupSource = GetProductGroupSource(productGroup);

            var projector = new Projector();
            // Children are found by scanning every non-deleted group and matching Parent by
            // reference, so a group only counts as a child when its Parent is the same instance as
            // the resolved source, not an equal copy.
            return
                Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                    .Where(subGroup => ReferenceEquals(subGroup.Parent, productGroupSource))
                    .OrderBy(e => e.Position)
                    .ThenBy(e => e.Name)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
        }

        /// <inheritdoc />
        public IReadOnlyList<IProductGroup> TryGetChildGroupsByProductGroup(IProductGroup productGroup)
        {
            // The Try variant keeps the argument check, so only an unresolved group, and never a
            // null argument, leads to a null result.
            if (productGroup == null) throw new ArgumentNullException("productGroup");

            var productGroupSource = TryGetProductGroupSource(productGroup);
            // Returning here skips the full scan of all groups when the parent is unknown.
            if (productGroupSource == null)
                return null;

            var projector = new Projector();
            // GetAllNotDeleted already excludes deleted groups, so unlike the product query there
            // is no Deleted filter. Sorting then uses Position and Name, as for child products.
            return
                Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                    .Where(subGroup => ReferenceEquals(subGroup.Parent, productGroupSource))
                    .OrderBy(e => e.Position)
                    .ThenBy(e => e.Name)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
        }

        /// <inheritdoc />
        public IReadOnlyList<ISimpleModifier> GetCommonSimpleModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null) throw new ArgumentNullException("compoundItemTemplate");

            // Compound item templates resolve through their own helper, and the modifier lists are
            // read from that source.
            var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);

            var projector = new Projector();
            // Common modifiers are exactly the ones not marked splittable; the splittable getters
            // below take the complement, so together the two lists cover every simple modifier of
            // the template once.
            return compoundItemTemplateSource.SimpleModifiers.Where(x => !x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <inheritdoc />
        public IReadOnlyList<ISimpleModifier> TryGetCommonSimpleModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null) throw new ArgumentNullException("compoundItemTemplate");

            var compoundItemTemplateSource = TryGetCompoundItemTemplateSource(compoundItemTemplate);
            // Null means the template could not be resolved; a template whose modifiers are all
            // splittable gives an empty list.
            if (compoundItemTemplateSource == null)
                return null;

            var projector = new Projector();
            // The predicate must stay identical to the plain variant's !x.IsSplittable.
            return compoundItemTemplateSource.SimpleModifiers.Where(x => !x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <inheritdoc />
        public IReadOnlyList<IGroupModifier> GetCommonGroupModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null) throw new ArgumentNullException("compoundItemTemplate");

            // The resolved template is used without a null check, as in the other plain getters.
            var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);

            var projector = new Projector();
            // Group modifiers are split the same way as simple ones: IsSplittable false here, true
            // would belong to a splittable list.
            return compoundItemTemplateSource.GroupModifiers.Where(x => !x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <inheritdoc />
        public IReadOnlyList<IGroupModifier> TryGetCommonGroupModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null) throw new ArgumentNullException("compoundItemTemplate");

            var compoundItemTemplateSource = TryGetCompoundItemTemplateSource(compoundItemTemplate);
            // The method stops here before GroupModifiers is touched.
            if (compoundItemTemplateSource == null)
                return null;

            var projector = new Projector();
            // This is the same common-group filter as the plain variant; both must change
            // together.
            return compoundItemTemplateSource.GroupModifiers.Where(x => !x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <inheritdoc />    
        public IReadOnlyList<ISimpleModifier> GetSplittableSimpleModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null) throw new ArgumentNullException("compoundItemTemplate");

            // The same template source feeds both the common and the splittable simple lists.
            var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);

            var projector = new Projector();
            // Complement of the common simple modifiers filter above; changing one predicate
            // without the other would drop or duplicate modifiers.
            return compoundItemTemplateSource.SimpleModifiers.Where(x => x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <inheritdoc />    
        public IReadOnlyList<ISimpleModifier> TryGetSplittableSimpleModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null) throw new ArgumentNullException("compoundItemTemplate");

            var compoundItemTemplateSource = TryGetCompoundItemTemplateSource(compoundItemTemplate);
            // Unknown templates give null here, matching the common-modifier Try variant.
            if (compoundItemTemplateSource == null)
                return null;

            var projector = new Projector();
            // Source order is kept because no sorting is applied. For example, modifiers A
            // (splittable), B (not) and C (splittable) give [A, C] here and [B] from the common
            // getter.
            return compoundItemTemplateSource.SimpleModifiers.Where(x => x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }
    }
}
