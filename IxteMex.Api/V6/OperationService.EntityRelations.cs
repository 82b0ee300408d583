/*
 * Exposes the V6 operation service's read-only lookups over server entities and the relations
 * between them: payment types, tax categories, cash registers, product parents, modifiers, menu
 * sections and group children. Each method reads server-side data and turns every entity into its
 * V6 API counterpart through a new Projector, then copies the results into a List. Relation
 * lookups come in pairs: the Get form resolves the argument with the Get...Source helper, while
 * the Try form uses the Try...Source helper and returns null when that yields nothing. Both forms
 * throw ArgumentNullException for a null argument before any lookup happens.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Brd;
using IxteMexApiV6::IxteMex.Api.Data.Device;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV6::IxteMex.Api.Data.Payments;
using IxteMexApiV6::IxteMex.Api.Data.Taxes;
using IxteMex.Api.Extensions;
using IxteMex.Api.V6.Data;
using IModifierSchemaAddition = Brarovo.CashServer.Services.Data.IModifierSchemaAddition;

namespace IxteMex.Api.V6 {
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable {
        /// <summary>
        /// One Projector serves the whole list; the query result is turned into a List, so an empty
        /// source gives an empty list rather than null.
        /// </summary>
        public IReadOnlyList<ISurveyItem> GetSurveyItems() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities
                .GetAllNotDeleted<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        /// <summary>
        /// Same shape as GetSurveyItems, but over the server's payment type entities.
        /// </summary>
        public IReadOnlyList<IPaymentType> GetPaymentTypes() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities
                .GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentType>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        /// <summary>
        /// Same shape again, for tax categories; the projected list keeps the order of the query
        /// result.
        /// </summary>
        public IReadOnlyList<ITaxCategory> GetTaxCategories() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities
                .GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITaxCategory>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        /// <summary>
        /// The source entities are cash registers, and the projector overload chosen by that type
        /// produces the ICashRegisterInfo view.
        /// </summary>
        public IReadOnlyList<ICashRegisterInfo> GetCashRegisterInfos() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities
                .GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICashRegister>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        /// <summary>
        /// The schema is read from the resolved server section, not from the API object passed in;
        /// only the Try form promises null when the section cannot be resolved.
        /// </summary>
        public ISectionSchema GetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection) {
            if (restaurantSection == null) {
                throw new ArgumentNullException(nameof(restaurantSection));
            }

            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            return new Projector().CreateFrom(restaurantSectionSource.SectionSchema);
        }

        /// <summary>
        /// A null argument still throws here; null is returned only when
        /// TryGetRestaurantSectionSource finds no server section.
        /// </summary>
        public ISectionSchema TryGetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection) {
            if (restaurantSection == null) {
                throw new ArgumentNullException(nameof(restaurantSection));
            }

            var restaurantSectionSource = TryGetRestaurantSectionSource(restaurantSection);
            // The early return keeps the projector from being called when no server section was
            // found.
            if (restaurantSectionSource == null) return null;
            return new Projector().CreateFrom(restaurantSectionSource.SectionSchema);
        }

        /// <summary>
        /// Resolves the server product first, then projects that product's Parent group.
        /// </summary>
        public IProductGroup GetParentByProduct(IProduct product) {
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            Brarovo.CashServer.Services.Data.IProduct productSource = GetProductSource(product);
            return new Projector().CreateFrom(productSource.Parent);
        }

        /// <summary>
        /// Try form of GetParentByProduct, returning null when the product cannot be resolved.
        /// </summary>
        public IProductGroup TryGetParentByProduct(IProduct product) {
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            Brarovo.CashServer.Services.Data.IProduct productSource = TryGetProductSource(product);
            if (productSource == null) return null;
            return new Projector().CreateFrom(productSource.Parent);
        }

        /// <summary>
        /// Projects the product's SimpleModifiers collection in its own order, with no filtering.
        /// </summary>
        public IReadOnlyList<ISimpleModifier> GetSimpleModifiersByProduct(IProduct product) {
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            Brarovo.CashServer.Services.Data.IProduct productSource = GetProductSource(product);
            var projector = new Projector();
            return productSource.SimpleModifiers.Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// An unresolved product gives null, while a resolved product without simple modifiers
        /// gives an empty list, so callers can tell the two cases apart.
        /// </summary>
        public IReadOnlyList<ISimpleModifier> TryGetSimpleModifiersByProduct(IProduct product) {
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            Brarovo.CashServer.Services.Data.IProduct productSource = TryGetProductSource(product);
            if (productSource == null) return null;
            var projector = new Projector();
            return productSource.SimpleModifiers.Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Projects the resolved product's GroupModifiers in source order, again with no filtering.
        /// </summary>
        public IReadOnlyList<IGroupModifier> GetGroupModifiersByProduct(IProduct product) {
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            Brarovo.CashServer.Services.Data.IProduct productSource = GetProductSource(product);
            var projector = new Projector();
            return productSource.GroupModifiers.Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Try form of GetGroupModifiersByProduct with the same null-versus-empty distinction.
        /// </summary>
        public IReadOnlyList<IGroupModifier> TryGetGroupModifiersByProduct(IProduct product) {
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            Brarovo.CashServer.Services.Data.IProduct productSource = TryGetProductSource(product);
            if (productSource == null) return null;
            var projector = new Projector();
            return productSource.GroupModifiers.Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// The sections come from the product's GetIncludedInMenuSections method and are projected
        /// as restaurant sections.
        /// </summary>
        public IReadOnlyList<IRestaurantSection> GetIncludedInMenuSectionsByProduct(IProduct product) {
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            Brarovo.CashServer.Services.Data.IProduct productSource = GetProductSource(product);
            var projector = new Projector();
            return productSource.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Returns null only when the product cannot be resolved.
        /// </summary>
        public IReadOnlyList<IRestaurantSection> TryGetIncludedInMenuSectionsByProduct(IProduct product) {
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            Brarovo.CashServer.Services.Data.IProduct productSource = TryGetProductSource(product);
            if (productSource == null) return null;
            var projector = new Projector();
            return productSource.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// The sizes come from the product's GetDisabledSizes method; each one is projected as an
        /// IProductSize.
        /// </summary>
        public IReadOnlyList<IProductSize> GetDisabledSizesByProduct(IProduct product) {
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            Brarovo.CashServer.Services.Data.IProduct productSource = GetProductSource(product);
            var projector = new Projector();
            return productSource.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Try form of GetDisabledSizesByProduct.
        /// </summary>
        public IReadOnlyList<IProductSize> TryGetDisabledSizesByProduct(IProduct product) {
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            Brarovo.CashServer.Services.Data.IProduct productSource = TryGetProductSource(product);
            if (productSource == null) return null;
            var projector = new Projector();
            return productSource.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// The source collection is the product's ModifierSchemaAdditions, and each addition is
        /// projected into the API's templated modifier parameters type.
        /// </summary>
        public IReadOnlyList<ITemplatedModifierParams> GetTemplatedModifiersParamsByProduct(IProduct product) {
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            Brarovo.CashServer.Services.Data.IProduct productSource = GetProductSource(product);
            var projector = new Projector();
            return productSource.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Try form of GetTemplatedModifiersParamsByProduct; null means the product was not
        /// resolved.
        /// </summary>
        public IReadOnlyList<ITemplatedModifierParams> TryGetTemplatedModifiersParamsByProduct(IProduct product) {
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            Brarovo.CashServer.Services.Data.IProduct productSource = TryGetProductSource(product);
            if (productSource == null) return null;
            var projector = new Projector();
            return productSource.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Projects the Parent of the resolved server group.
        /// </summary>
        public IProductGroup GetParentByProductGroup(IProductGroup productGroup) {
            if (productGroup == null) {
                throw new ArgumentNullException(nameof(productGroup));
            }

            Brarovo.CashServer.Services.Data.IProductGroup productGroupSource = GetProductGroupSource(productGroup);
            return new Projector().CreateFrom(productGroupSource.Parent);
        }

        /// <summary>
        /// Try form of GetParentByProductGroup.
        /// </summary>
        public IProductGroup TryGetParentByProductGroup(IProductGroup productGroup) {
            if (productGroup == null) {
                throw new ArgumentNullException(nameof(productGroup));
            }

            Brarovo.CashServer.Services.Data.IProductGroup productGroupSource = TryGetProductGroupSource(productGroup);
            if (productGroupSource == null) return null;
            return new Projector().CreateFrom(productGroupSource.Parent);
        }

        /// <summary>
        /// Deleted products are dropped here, then the rest are ordered by Position and, within
        /// equal positions, by Name. For example, B at position 2, C at 1 and A at 1 come out as A,
        /// C, B.
        /// </summary>
        public IReadOnlyList<IProduct> GetChildProductsByProductGroup(IProductGroup productGroup) {
            if (productGroup == null) {
                throw new ArgumentNullException(nameof(productGroup));
            }

            Brarovo.CashServer.Services.Data.IProductGroup productGroupSource = GetProductGroupSource(productGroup);
            var projector = new Projector();
            return Services.Products.GetChildProducts(productGroupSource)
                .Where(product => !product.Deleted)
                .OrderBy(product => product.Position)
                .ThenBy(product => product.Name)
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        /// <summary>
        /// Same filtering and ordering as GetChildProductsByProductGroup; null only when the group
        /// cannot be resolved.
        /// </summary>
        public IReadOnlyList<IProduct> TryGetChildProductsByProductGroup(IProductGroup productGroup) {
            if (productGroup == null) {
                throw new ArgumentNullException(nameof(productGroup));
            }

            Brarovo.CashServer.Services.Data.IProductGroup productGroupSource = TryGetProductGroupSource(productGroup);
            if (productGroupSource == null) return null;
            var projector = new Projector();
            return Services.Products.GetChildProducts(productGroupSource)
                .Where(product => !product.Deleted)
                .OrderBy(product => product.Position)
                .ThenBy(product => product.Name)
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        /// <summary>
        /// Every group from GetAllNotDeleted is scanned, and those whose Parent is the resolved
        /// group are kept. The comparison is between interface-typed references, so it is reference
        /// equality. Only direct children are returned, and each call walks the full group list.
        /// Results are ordered by Position, then Name.
        /// </summary>
        public IReadOnlyList<IProductGroup> GetChildGroupsByProductGroup(IProductGroup productGroup) {
            if (productGroup == null) {
                throw new ArgumentNullException(nameof(productGroup));
            }

            Brarovo.CashServer.Services.Data.IProductGroup productGroupSource = GetProductGroupSource(productGroup);
            var projector = new Projector();
            return Services.ServerEntities
                .GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                .Where(subGroup => subGroup.Parent == productGroupSource)
                .OrderBy(subGroup => subGroup.Position)
                .ThenBy(subGroup => subGroup.Name)
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        /// <summary>
        /// Try form of GetChildGroupsByProductGroup, with the same scan, filter and ordering.
        /// </summary>
        public IReadOnlyList<IProductGroup> TryGetChildGroupsByProductGroup(IProductGroup productGroup) {
            if (productGroup == null) {
                throw new ArgumentNullException(nameof(productGroup));
            }

            Brarovo.CashServer.Services.Data.IProductGroup productGroupSource = TryGetProductGroupSource(productGroup);
            if (productGroupSource == null) return null;
            var projector = new Projector();
            return Services.ServerEntities
                .GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                .Where(subGroup => subGroup.Parent == productGroupSource)
                .OrderBy(subGroup => subGroup.Position)
                .ThenBy(subGroup => subGroup.Name)
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        /// <summary>
        /// The template is resolved to a server modifier schema, and only its simple modifiers
        /// whose IsSplittable is false are returned.
        /// </summary>
        public IReadOnlyList<ISimpleModifier> GetCommonSimpleModifiersByCompoundItemTemplate(
                ICompoundItemTemplate compoundItemTemplate) {
            if (compoundItemTemplate == null) {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }

            Brarovo.CashServer.Services.Data.IModifierSchema compoundItemTemplateSource =
                GetCompoundItemTemplateSource(compoundItemTemplate);
            var projector = new Projector();
            // For example, a schema holding splittable modifier X and non-splittable modifier Y
            // yields just Y; if every modifier is splittable, the list is empty.
            return compoundItemTemplateSource.SimpleModifiers.Where(x => !x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Try form of GetCommonSimpleModifiersByCompoundItemTemplate; a null template still
        /// throws.
        /// </summary>
        public IReadOnlyList<ISimpleModifier> TryGetCommonSimpleModifiersByCompoundItemTemplate(
                ICompoundItemTemplate compoundItemTemplate) {
            if (compoundItemTemplate == null) {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }

            Brarovo.CashServer.Services.Data.IModifierSchema compoundItemTemplateSource =
                TryGetCompoundItemTemplateSource(compoundItemTemplate);
            // Null here means the template did not resolve to a schema, unlike an empty list,
            // which means no non-splittable modifiers.
            if (compoundItemTemplateSource == null) return null;
            var projector = new Projector();
            return compoundItemTemplateSource.SimpleModifiers.Where(x => !x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }
    }
}
