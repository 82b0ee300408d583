/*
 * Resolves references from the API data model into the matching server-side entities that the
 * session writer sends. Payment items go through GetPaymentItem, which tells stubs created in this
 * session apart from existing entities. Every other helper maps an API entity to its server
 * counterpart by Id through Services.ServerEntities. None of the helpers keeps state of its own:
 * the caller supplies the stub lookup table and the conversion delegate.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using ServerData = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10Preview1.Editors {
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Utility class that prepare and send modifications from UI to server.
    /// </summary>
    internal sealed partial class EditSessionWriter : IDisposable {
        /// <summary>
        /// Returns the server payment item for a stub, taking a created object from entityStubs
        /// when the stub is new, or the result of convert when it refers to an existing item.
        /// </summary>
        internal static ServerData.IPaymentItem GetPaymentItem(IDictionary<Int32, Object> entityStubs, IPaymentItemStub entityStub, Func<ServerData.IPaymentItem> convert)
        {
            // New stubs are checked first because they have no server entity yet, so calling
            // convert for them would come back empty.
            if (entityStub is INewPaymentItemStub) {
                // The stub must also be a NewEntityStub, and entityStubs must already hold an
                // entry for its ActionNumber; otherwise the cast or the indexer throws.
                return (ServerData.IPaymentItem)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            // convert runs only for existing items, so the caller's lookup is never attempted for
            // new stubs.
            var entity = convert();
            if (entity == null) {
                // The Id comes from casting the stub to IPaymentItem, so existing stubs must
                // implement that interface for this error to be raised.
                throw new EntityNotFoundException(((IPaymentItem)entityStub).Id, typeof(IPaymentItem));
            }

            return entity;
        }

        /// <summary>
        /// Each helper reads only entity.Id, so a null entity throws before the lookup, and the
        /// result is whatever ServerEntities.Get returns for that Id and type.
        /// </summary>
        internal static ServerData.ITable GetTable(ITable entity) => Services.ServerEntities.Get<ServerData.ITable>(entity.Id);

        internal static ServerData.IUser GetUser(IUser entity) => Services.ServerEntities.Get<ServerData.IUser>(entity.Id);

        internal static ServerData.IOrderType GetOrderType(IOrderType entity) => Services.ServerEntities.Get<ServerData.IOrderType>(entity.Id);
        
        internal static ServerData.IProduct GetProduct(IProduct entity) => Services.ServerEntities.Get<ServerData.IProduct>(entity.Id);
        
        internal static ServerData.IProductSize GetProductSize(IProductSize entity) => Services.ServerEntities.Get<ServerData.IProductSize>(entity.Id);

        internal static ServerData.IProductGroup GetProductGroup(IProductGroup entity) => Services.ServerEntities.Get<ServerData.IProductGroup>(entity.Id);

        /// <summary>
        /// The API discount type resolves to the server's IBaseDiscountType, so the server
        /// interface name differs from the API one.
        /// </summary>
        internal static ServerData.IBaseDiscountType GetDiscountType(IDiscountType entity) => Services.ServerEntities.Get<ServerData.IBaseDiscountType>(entity.Id);

        internal static ServerData.IDiscountCard GetDiscountCard(IDiscountCard entity) => Services.ServerEntities.Get<ServerData.IDiscountCard>(entity.Id);

        internal static ServerData.IPaymentType GetPaymentType(IPaymentType entity) => Services.ServerEntities.Get<ServerData.IPaymentType>(entity.Id);

        internal static ServerData.ICity GetCity(ICity entity) => Services.ServerEntities.Get<ServerData.ICity>(entity.Id);

        internal static ServerData.IMarketingSource GetMarketingSource(IMarketingSource entity) => Services.ServerEntities.Get<ServerData.IMarketingSource>(entity.Id);

        /// <summary>
        /// Price categories resolve to the server's IClientPriceCategory type.
        /// </summary>
        internal static ServerData.IClientPriceCategory GetPriceCategory(IPriceCategory entity) => Services.ServerEntities.Get<ServerData.IClientPriceCategory>(entity.Id);

        internal static ServerData.IRestaurantSection GetRestaurantSection(IRestaurantSection entity) => Services.ServerEntities.Get<ServerData.IRestaurantSection>(entity.Id);
    }
}
