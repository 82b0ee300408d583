extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V6
{
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        /// <summary>
        /// A non-null product is required. The source is resolved through GetProductSource, and the
        /// result is a fresh list built at call time, so later menu changes are not reflected in
        /// it.
        /// </summary>
        public IReadOnlyList<Data.Assortment.ISimpleModifier> GetSimpleModifiersByProduct(Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productSource = GetProductSource(product);
            // Each call builds its own Projector, so nothing projected is shared between calls.
            var projector = new Data.Projector();
            return productSource.SimpleModifiers.Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// The Try variants still throw on a null argument. Only a product whose source cannot be
        /// resolved yields null rather than an empty list, so callers can tell "unknown product"
        /// apart from "no modifiers".
        /// </summary>
        public IReadOnlyList<Data.Assortment.ISimpleModifier> TryGetSimpleModifiersByProduct(Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productSource = TryGetProductSource(product);
            if (productSource == null)
                return null;

            var projector = new Data.Projector();
            return productSource.SimpleModifiers.Select(e => projector.CreateFrom(e)).ToList();
        }
        
        public IReadOnlyList<Data.Assortment.IGroupModifier> GetGroupModifiersByProduct(Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productSource = GetProductSource(product);
            var projector = new Data.Projector();
            return productSource.GroupModifiers.Select(e => projector.CreateFrom(e)).ToList();
        }
        
        public IReadOnlyList<Data.Assortment.IGroupModifier> TryGetGroupModifiersByProduct(Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productSource = TryGetProductSource(product);
            if (productSource == null)
                return null;

            var projector = new Data.Projector();
            return productSource.GroupModifiers.Select(e => projector.CreateFrom(e)).ToList();
        }
        
        public IReadOnlyList<Data.Organization.Sections.IRestaurantSection> GetIncludedInMenuSectionsByProduct(Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productSource = GetProductSource(product);
            var projector = new Data.Projector();
            // Sections are those whose menu includes the product, as reported by the source
            // itself; order follows GetIncludedInMenuSections.
            return productSource.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)).ToList();
        }
        
        public IReadOnlyList<Data.Organization.Sections.IRestaurantSection> TryGetIncludedInMenuSectionsByProduct(Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productSource = TryGetProductSource(product);
            if (productSource == null)
                return null;

            var projector = new Data.Projector();
            return productSource.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)).ToList();
        }
        
        public IReadOnlyList<Data.Assortment.IProductSize> GetDisabledSizesByProduct(Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productSource = GetProductSource(product);
            var projector = new Data.Projector();
            // Only sizes the source reports as disabled are returned, and an empty list means none
            // are disabled.
            return productSource.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();
        }
        
        public IReadOnlyList<Data.Assortment.IProductSize> TryGetDisabledSizesByProduct(Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productSource = TryGetProductSource(product);
            if (productSource == null)
                return null;

            var projector = new Data.Projector();
            return productSource.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();
        }
        
        public IReadOnlyList<Data.Assortment.ITemplatedModifierParams> GetTemplatedModifiersParamsByProduct(Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productSource = GetProductSource(product);
            var projector = new Data.Projector();
            // Templated modifier parameters come from the product's ModifierSchemaAdditions, one
            // projected entry per addition.
            return productSource.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();
        }
        
        public IReadOnlyList<Data.Assortment.ITemplatedModifierParams> TryGetTemplatedModifiersParamsByProduct(Data.Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            var productSource = TryGetProductSource(product);
            if (productSource == null)
                return null;

            var projector = new Data.Projector();
            return productSource.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();
        }
        
        public Data.Assortment.IProductGroup GetParentByProductGroup(Data.Assortment.IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));
            var productGroupSource = GetProductGroupSource(productGroup);
            var projector = new Data.Projector();
            // The parent is projected as it stands on the resolved group, with no deletion check,
            // unlike the child lookups.
            return projector.CreateFrom(productGroupSource.Parent);
        }
        
        /// <summary>
        /// This returns null only when the group cannot be resolved; a null argument still throws.
        /// </summary>
        public Data.Assortment.IProductGroup TryGetParentByProductGroup(Data.Assortment.IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));
            var productGroupSource = TryGetProductGroupSource(productGroup);
            if (productGroupSource == null)
                return null;

            var projector = new Data.Projector();
            return projector.CreateFrom(productGroupSource.Parent);
        }
        
        public IReadOnlyList<Data.Assortment.IProduct> GetChildProductsByProductGroup(Data.Assortment.IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));
            var productGroupSource = GetProductGroupSource(productGroup);
            var projector = new Data.Projector();
            // Deleted dishes are dropped. The rest are sorted by Position, and Name only orders
            // dishes that share a Position, so the list order is stable for the add-on to display.
            return productGroupSource.ChildProducts.Where(product => !product.Deleted).OrderBy(product => product.Position).ThenBy(product => product.Name).Select(e => projector.CreateFrom(e)).ToList();
        }
        
        public IReadOnlyList<Data.Assortment.IProduct> TryGetChildProductsByProductGroup(Data.Assortment.IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));
            var productGroupSource = TryGetProductGroupSource(productGroup);
            if (productGroupSource == null)
                return null;

            var projector = new Data.Projector();
            // This uses the same filter and ordering as the non-Try variant, so both return
            // identical lists for a group that resolves.
            return productGroupSource.ChildProducts.Where(product => !product.Deleted).OrderBy(product => product.Position).ThenBy(product => product.Name).Select(e => projector.CreateFrom(e)).ToList();
        }
        
        public IReadOnlyList<Data.Assortment.IProductGroup> GetChildGroupsByProductGroup(Data.Assortment.IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));
            var productGroupSource = GetProductGroupSource(productGroup);
            var projector = new Data.Projector();
            // Subgroups are found by scanning every non-deleted group on the server and keeping
            // those whose Parent is this resolved source, so each call costs a pass over all
            // groups. Deleted subgroups never appear, and the order is by Position, with Name
            // breaking ties.
            return Services.ServerEntities.GetAllNotDeleted<IProductGroup>().Where(subGroup => subGroup.Parent == productGroupSource).OrderBy(subGroup => subGroup.Position).ThenBy(subGroup => subGroup.Name).Select(e => projector.CreateFrom(e)).ToList();
        }
        
        public IReadOnlyList<Data.Assortment.IProductGroup> TryGetChildGroupsByProductGroup(Data.Assortment.IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));
            var productGroupSource = TryGetProductGroupSource(productGroup);
            if (productGroupSource == null)
                return null;

            var projector = new Data.Projector();
            // This must stay in step with the non-Try subgroup query: the same parent match,
            // deletion filter and ordering.
            return Services.ServerEntities.GetAllNotDeleted<IProductGroup>().Where(subGroup => subGroup.Parent == productGroupSource).OrderBy(subGroup => subGroup.Position).ThenBy(subGroup => subGroup.Name).Select(e => projector.CreateFrom(e)).ToList();
        }
        
        public IReadOnlyList<Data.Assortment.ISimpleModifier> GetCommonSimpleModifiersByCompoundItemTemplate(Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var projector = new Data.Projector();
            // Common modifiers are those not marked splittable. Together with the splittable query
            // they split the template's simple modifiers into two disjoint sets, so changing one
            // predicate without the other would drop or duplicate modifiers.
            return compoundItemTemplateSource.SimpleModifiers.Where(x => !x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }
        
        /// <summary>
        /// This returns null when the template cannot be resolved; otherwise it behaves like the
        /// non-Try common-modifier query.
        /// </summary>
        public IReadOnlyList<Data.Assortment.ISimpleModifier> TryGetCommonSimpleModifiersByCompoundItemTemplate(Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            var compoundItemTemplateSource = TryGetCompoundItemTemplateSource(compoundItemTemplate);
            if (compoundItemTemplateSource == null)
                return null;

            var projector = new Data.Projector();
            return compoundItemTemplateSource.SimpleModifiers.Where(x => !x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }
        
        public IReadOnlyList<Data.Assortment.IGroupModifier> GetCommonGroupModifiersByCompoundItemTemplate(Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var projector = new Data.Projector();
            // The same common/splittable split applies to group modifiers as to simple ones.
            return compoundItemTemplateSource.GroupModifiers.Where(x => !x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }
        
        public IReadOnlyList<Data.Assortment.IGroupModifier> TryGetCommonGroupModifiersByCompoundItemTemplate(Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            var compoundItemTemplateSource = TryGetCompoundItemTemplateSource(compoundItemTemplate);
            if (compoundItemTemplateSource == null)
                return null;

            var projector = new Data.Projector();
            return compoundItemTemplateSource.GroupModifiers.Where(x => !x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }
        
        public IReadOnlyList<Data.Assortment.ISimpleModifier> GetSplittableSimpleModifiersByCompoundItemTemplate(Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var projector = new Data.Projector();
            // This is the complement of the common-modifier filter: only modifiers with
            // IsSplittable set are kept.
            return compoundItemTemplateSource.SimpleModifiers.Where(x => x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }
    }
}
