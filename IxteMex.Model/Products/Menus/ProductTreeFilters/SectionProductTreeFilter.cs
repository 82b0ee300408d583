/*
 * Filters the menu for a fixed restaurant section: it rejects petrol, the two rounding products,
 * products without a cooking place type and, outside table service, time-paid services, then asks
 * the product service whether the product is in the section's menu.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Model.Products.Menus.ProductTreeFilters
{
    internal sealed class SectionProductTreeFilter : BaseProductTreeFilter
    {
        private readonly IRestaurantSection section;

        public SectionProductTreeFilter(IRestaurantSection section)
        {
            if (section == null)
            {
                throw new ArgumentNullException(nameof(section));
            }

            this.section = section;
        }

        /// <summary>
        /// The section never changes, so no refilter is ever signalled.
        /// </summary>
        public override IObservable<Unit> RefilterNotifications => Observable.Empty<Unit>();

        protected override bool CheckProduct(IProductModel product)
        {
            // The group routine is read on each call, so this rule follows the current setting.
            if (product.BaseProduct.Type == ProductType.SERVICE &&
                product.BaseProduct.IsTimePayProduct &&
                ModelFactoryBase.Instance.GroupSettings.Routine != CashServerRoutine.TableService)
                return false;

            if (product.BaseProduct.Type == ProductType.PETROL)
                return false;

            if (product.Id.In(PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id, PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id))
                return false;

            if (product.CookingPlaceType == null)
                return false;

            // Uses the section's default price category and no price-list document.
            return ServiceFactory.Instance.Products.IsIncludedInSectionMenu(product.BaseProduct, section, section.DefaultPriceCategory, null, null);
        }
    }
}
