/*
 * Resolves API-side entity references into the matching server-side entities for an edit session.
 * Payment items get special handling: an item created by an earlier action in the same session is
 * looked up in the session's own stub table, and any other item is loaded through a
 * caller-supplied conversion that must not return null. The other getters look up the server
 * entity by the API entity's Id in Services.ServerEntities. The permission helper checks one
 * permission for a whole group of edit actions on behalf of the session user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;

namespace IxteMex.Api.V10.Editors {
    internal sealed partial class EditSessionWriter : IDisposable {
        /// <summary>
        /// A new-item stub stands for an item made by an earlier action of the same session, so it
        /// is read from entityStubs by that action's ActionNumber. That action must already have
        /// stored its result, or the dictionary lookup throws. The stub must also be a
        /// NewEntityStub for the cast to succeed.
        /// </summary>
        internal static Brarovo.CashServer.Services.Data.IPaymentItem GetPaymentItem(IDictionary<int, object> entityStubs, IPaymentItemStub entityStub, Func<Brarovo.CashServer.Services.Data.IPaymentItem> convert) {
            if (entityStub is INewPaymentItemStub) {
                return (Brarovo.CashServer.Services.Data.IPaymentItem)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }
            // convert runs only for existing items. A null result becomes an
            // EntityNotFoundException carrying the stub's Id, so the stub must also implement the
            // API IPaymentItem.
            var result = convert();
            if (result == null) {
                throw new EntityNotFoundException(((IxteMex.Api.Data.Payments.IPaymentItem)entityStub).Id, typeof(IxteMex.Api.Data.Payments.IPaymentItem));
            }
            return result;
        }

        /// <summary>
        /// Unlike GetPaymentItem, this and the getters below make no not-found check and return
        /// whatever ServerEntities.Get gives for the Id.
        /// </summary>
        internal static Brarovo.CashServer.Services.Data.ITable GetTable(IxteMex.Api.Data.Organization.Sections.ITable entity) {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.ITable>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.IUser GetUser(IxteMex.Api.Data.Security.IUser entity) {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IUser>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.IOrderType GetOrderType(IxteMex.Api.Data.Organization.IOrderType entity) {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IOrderType>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.IProduct GetProduct(IxteMex.Api.Data.Assortment.IProduct entity) {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IProduct>(entity.Id);
        }
        
        internal static Brarovo.CashServer.Services.Data.IProductSize GetProductSize(IxteMex.Api.Data.Assortment.IProductSize entity) {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IProductSize>(entity.Id);
        }
        
        internal static Brarovo.CashServer.Services.Data.IProductGroup GetProductGroup(IxteMex.Api.Data.Assortment.IProductGroup entity) {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IProductGroup>(entity.Id);
        }

        /// <summary>
        /// API discount types map to the server's base discount type interface rather than a
        /// narrower one.
        /// </summary>
        internal static Brarovo.CashServer.Services.Data.IBaseDiscountType GetDiscountType(IxteMex.Api.Data.Orders.IDiscountType entity) {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IBaseDiscountType>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.IDiscountCard GetDiscountCard(IxteMex.Api.Data.Orders.IDiscountCard entity) {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IDiscountCard>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.IPaymentType GetPaymentType(IxteMex.Api.Data.Payments.IPaymentType entity) {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IPaymentType>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.ICity GetCity(IxteMex.Api.Data.Brd.ICity entity) {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.ICity>(entity.Id);
        }
        
        internal static Brarovo.CashServer.Services.Data.IMarketingSource GetMarketingSource(IxteMex.Api.Data.Brd.IMarketingSource entity) {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IMarketingSource>(entity.Id);
        }
        
        /// <summary>
        /// The API price category corresponds to the server's client price category.
        /// </summary>
        internal static Brarovo.CashServer.Services.Data.IClientPriceCategory GetPriceCategory(IxteMex.Api.Data.Orders.IPriceCategory entity) {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IClientPriceCategory>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.IRestaurantSection GetRestaurantSection(IxteMex.Api.Data.Organization.Sections.IRestaurantSection entity) {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IRestaurantSection>(entity.Id);
        }
        
        /// <summary>
        /// The group key is the permission needed. It is checked once against the session user,
        /// with the group's actions passed along.
        /// </summary>
        private void CheckActionsPermission(IGrouping<Permission, IEditActionBase> permissionActions) {
            CheckPermission(context.User, permissionActions.Key, permissionActions);
        }
    }
}
