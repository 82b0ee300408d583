using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    public sealed partial class LocalTax
    {
        /// <summary>
        /// Takes the tax from the office server's one. Departments, order types and product
        /// categories are resolved to the cash server entities registered for their types; a
        /// null order type set stays null (the tax applies to every order type).
        /// </summary>
        public void ConvertFrom(Brarovo.Data.LocalTax source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
            IncludedInPrice = source.IncludedInPrice;
            IncludeDishVatInCalculationBase = source.IncludeDishVatInCalculationBase;
            TaxCategory = cache.GetServerEntityForIfNotNull<TaxCategory, Brarovo.Data.TaxCategory>(source.TaxCategory);
            IsActiveByDepartment = source.IsActiveByDepartment.ToDictionary(
                pair => (IDepartment)cache.GetBaseServerEntityFor<ServerEntity>(pair.Key),
                pair => pair.Value);
            IncludedLocalTaxes = source.IncludedLocalTaxes.ToDictionary(
                pair => (ILocalTax)cache.GetServerEntityFor<LocalTax, Brarovo.Data.LocalTax>(pair.Key),
                pair => pair.Value);
            OrderTypes = source.OrderTypes == null
                ? null
                : new HashSet<IOrderType>(source.OrderTypes.Select(orderType => (IOrderType)cache.GetBaseServerEntityFor<ServerEntity>(orderType)));
            PercentByCategoryByDepartment = source.PercentByCategoryByDepartment.ToDictionary(
                pair => new DepartmentProductCategoryKey(
                    (IDepartment)cache.GetBaseServerEntityFor<ServerEntity>(pair.Key.Department),
                    (IProductCategory)cache.TryGetBaseServerEntityFor<ServerEntity>(pair.Key.ProductCategory)),
                pair => pair.Value);
        }
    }
}
