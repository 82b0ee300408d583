/*
 * Provides stop-list helpers backed by the injected service factory. It chooses the group whose
 * stop list applies, and it turns a stored stop-list item into a front balance carrying its
 * product, size, amount and change info.
 */
namespace Brarovo.CashServer.Services
{
    using Data;
    using CashServer.Data;
    internal class StopListCommonService : IStopListCommonService
    {
        private IServiceFactory services;
        public StopListCommonService(IServiceFactory serviceFactory)
        {
            services = serviceFactory;
        }
        public IGroup GetGroup()
        {
            // When the cafe setup turns off stop lists per group, callers get null instead of the
            // current group.
            if (!services.Config.CafeSetup.Instance.UseStopListForGroup)
            {
                return null;
            }

            return services.Config.Group.Current;
        }

        public IFrontBalance ConvertToFrontBalance(Brarovo.Data.StopListItem currentStopListItem)
        {
            // Change info stays null when the item has none, and a missing user leaves the info's
            // user null.
            var modifyInfo = currentStopListItem.ModifiedInfo == null
                ? null
                : new OperationInfo(
                    currentStopListItem.ModifiedInfo?.Date,
                    currentStopListItem.ModifiedInfo?.User == null
                        ? null
                        : services.ServerEntities.TryGet<User>(currentStopListItem.ModifiedInfo.User.Id));
            // The product is read with Get, while the size and user go through TryGet; a missing
            // size id gives a null size.
            return new FrontBalance(
                currentStopListItem.Id,
                services.ServerEntities.Get<Product>(currentStopListItem.ProductId),
                currentStopListItem.ProductSizeId.HasValue
                    ? services.ServerEntities.TryGet<ProductSize>(currentStopListItem.ProductSizeId.Value)
                    : null,
                currentStopListItem.Amount,
                modifyInfo);
        }
    }
}
