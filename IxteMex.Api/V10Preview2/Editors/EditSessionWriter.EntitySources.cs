/*
 * Translates entity references from the IxteMexApiV10 API into the unqualified entity types this
 * writer works with. Payment items get special handling: a stub for an item created earlier in the
 * session is looked up in a caller-supplied dictionary keyed by action number. Any other payment
 * item is produced by a caller-supplied converter, and a null result raises
 * EntityNotFoundException. Every other method passes the API entity's Id to
 * Services.ServerEntities.Get with the matching type.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using ApiAssortment = IxteMexApiV10::IxteMex.Api.Data.Assortment;
using ApiBrd = IxteMexApiV10::IxteMex.Api.Data.Brd;
using ApiOrders = IxteMexApiV10::IxteMex.Api.Data.Orders;
using ApiOrganization = IxteMexApiV10::IxteMex.Api.Data.Organization;
using ApiPayments = IxteMexApiV10::IxteMex.Api.Data.Payments;
using ApiSecurity = IxteMexApiV10::IxteMex.Api.Data.Security;
using ApiSections = IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.V10Preview2.Editors {
    using IxteMexApiV10::IxteMex.Api;

    internal sealed partial class EditSessionWriter : IDisposable
    {
        /// <summary>
        /// The caller must supply entityStubs holding new items under their action numbers. A
        /// missing key makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        internal static IPaymentItem GetPaymentItem(IDictionary<int, object> entityStubs, IPaymentItemStub entityStub, Func<IPaymentItem> convert)
        {
            if (entityStub is INewPaymentItemStub)
                return (IPaymentItem)entityStubs[((NewEntityStub)(object)entityStub).ActionNumber];

            // The converter runs only for stubs that are not new, so items created in this session
            // never reach it.
            var item = convert();
            // The stub must also implement the API IPaymentItem, because the exception reads its
            // Id through that cast.
            if (item == null)
                throw new EntityNotFoundException(((ApiPayments.IPaymentItem)entityStub).Id, typeof(ApiPayments.IPaymentItem));
            return item;
        }

        internal static ITable GetTable(ApiSections.ITable entity)
        {
            return Services.ServerEntities.Get<ITable>(entity.Id);
        }

        internal static IUser GetUser(ApiSecurity.IUser entity)
        {
            return Services.ServerEntities.Get<IUser>(entity.Id);
        }

        internal static IOrderType GetOrderType(ApiOrganization.IOrderType entity)
        {
            return Services.ServerEntities.Get<IOrderType>(entity.Id);
        }

        internal static IProduct GetProduct(ApiAssortment.IProduct entity)
        {
            return Services.ServerEntities.Get<IProduct>(entity.Id);
        }

        internal static IProductSize GetProductSize(ApiAssortment.IProductSize entity)
        {
            return Services.ServerEntities.Get<IProductSize>(entity.Id);
        }

        internal static IProductGroup GetProductGroup(ApiAssortment.IProductGroup entity)
        {
            return Services.ServerEntities.Get<IProductGroup>(entity.Id);
        }

        /// <summary>
        /// The API discount type maps to IBaseDiscountType, which has a different name from its API
        /// counterpart.
        /// </summary>
        internal static IBaseDiscountType GetDiscountType(ApiOrders.IDiscountType entity)
        {
            return Services.ServerEntities.Get<IBaseDiscountType>(entity.Id);
        }

        internal static IDiscountCard GetDiscountCard(ApiOrders.IDiscountCard entity)
        {
            return Services.ServerEntities.Get<IDiscountCard>(entity.Id);
        }

        internal static IPaymentType GetPaymentType(ApiPayments.IPaymentType entity)
        {
            return Services.ServerEntities.Get<IPaymentType>(entity.Id);
        }

        internal static ICity GetCity(ApiBrd.ICity entity)
        {
            return Services.ServerEntities.Get<ICity>(entity.Id);
        }

        internal static IMarketingSource GetMarketingSource(ApiBrd.IMarketingSource entity)
        {
            return Services.ServerEntities.Get<IMarketingSource>(entity.Id);
        }

        /// <summary>
        /// The API price category maps to IClientPriceCategory.
        /// </summary>
        internal static IClientPriceCategory GetPriceCategory(ApiOrders.IPriceCategory entity)
        {
            return Services.ServerEntities.Get<IClientPriceCategory>(entity.Id);
        }

        internal static IRestaurantSection GetRestaurantSection(ApiSections.IRestaurantSection entity)
        {
            return Services.ServerEntities.Get<IRestaurantSection>(entity.Id);
        }
    }
}
