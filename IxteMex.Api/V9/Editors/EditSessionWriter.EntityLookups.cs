extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V9.Editors
{
    /// <summary>
    /// Позволяет модифицировать заказы.
    /// </summary>
    internal sealed partial class EditSessionWriter: IDisposable
    {
        #region Временно добавленный код для convert-методов.

        /// <summary>
        /// Resolves a payment item stub to the cash server's payment item, either one created
        /// earlier in this edit session or an existing one.
        /// </summary>
        internal static Brarovo.CashServer.Services.Data.IPaymentItem GetPaymentItem(IDictionary<int, object> entityStubs, IPaymentItemStub entityStub, Func<Brarovo.CashServer.Services.Data.IPaymentItem> convert)
        {
            if (entityStub is INewPaymentItemStub)
            {
                // A new stub has no server id yet, so its entity is read from entityStubs by the
                // stub's ActionNumber; the indexer throws KeyNotFoundException if that action has
                // not stored an entity.
                var result = (Brarovo.CashServer.Services.Data.IPaymentItem) entityStubs[((NewEntityStub) entityStub).ActionNumber];
                return result;
            }
            // convert is only called for stubs of existing entities, and a null result is turned
            // into EntityNotFoundException carrying the stub's id and the Front API payment item
            // type.
            var entity = convert();
            if (entity == null)
                throw new EntityNotFoundException(entityStub.Id, typeof (IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentItem));
            return entity;
        }

        /// <summary>
        /// Each of these lookups passes only the Front API entity's Id to the server entity store,
        /// so entity must not be null.
        /// </summary>
        internal static Brarovo.CashServer.Services.Data.ITable GetTable(IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.ITable entity)
        {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.ITable>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.IUser GetUser(IxteMexApiV9::IxteMex.Api.Data.Security.IUser entity)
        {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IUser>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.IOrderType GetOrderType(IxteMexApiV9::IxteMex.Api.Data.Organization.IOrderType entity)
        {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IOrderType>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.IProduct GetProduct(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct entity)
        {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IProduct>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.IProductSize GetProductSize(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductSize entity)
        {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IProductSize>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.IProductGroup GetProductGroup(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductGroup entity)
        {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IProductGroup>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.IBaseDiscountType GetDiscountType(IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountType entity)
        {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IBaseDiscountType>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.IDiscountCard GetDiscountCard(IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountCard entity)
        {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IDiscountCard>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.IPaymentType GetPaymentType(IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType entity)
        {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IPaymentType>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.ICity GetCity(IxteMexApiV9::IxteMex.Api.Data.Brd.ICity entity)
        {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.ICity>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.IMarketingSource GetMarketingSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IMarketingSource entity)
        {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IMarketingSource>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.IClientPriceCategory GetPriceCategory(IxteMexApiV9::IxteMex.Api.Data.Orders.IPriceCategory entity)
        {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IClientPriceCategory>(entity.Id);
        }

        internal static Brarovo.CashServer.Services.Data.IRestaurantSection GetRestaurantSection(IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection entity)
        {
            return Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IRestaurantSection>(entity.Id);
        }

        #endregion

        #region Permissions
#if REPEAT_OF_EditSessionWriter_PreCheckActionsPermissions // a repeat: the same check over the session's actions is built as PreCheckActionsPermissions in EditSessionWriter.SubmitAndWriteChanges.cs

        /// <summary>
        /// Only items that implement IEditActionBase are checked; any other entry in the collection
        /// needs no permission here, and an empty collection makes no checks.
        /// </summary>
        private void CheckPermissions(EntityActionsCollection collection)
        {
            // Each permission appears once, paired with every edit action that requires it, so one
            // check covers all actions sharing a permission and the actions can be named when it
            // fails.
            var requiredPermissions =
                collection
                .OfType<IEditActionBase>()
                .SelectMany(
                    action => action.GetRequiredPermissions(),
                    (action, permission) => new { action, permission })
                .GroupBy(a => a.permission, a => a.action);

            // Checks run in order of each permission's first appearance, so the first missing
            // permission decides which failure is reported.
            foreach (var permissionActions in requiredPermissions)
            {
                CheckPermission(
                    context.User,
                    permissionActions.Key,
                    permissionActions);
            }
        }
#endif

        #endregion
    }
}
