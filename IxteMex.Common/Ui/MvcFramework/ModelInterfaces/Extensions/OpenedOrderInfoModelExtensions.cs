/*
 * Decides which opened orders appear in the fast-food opened-orders list and which empty fast-food
 * orders may be deleted. All filter checks read the global model factory's group settings and
 * active session, so their results change with the current configuration and the logged-in user.
 */
using System.Linq;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Model;
using Brarovo.Framework.Common;
using IOpenedOrderInfoModel = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders.IOpenedOrderInfoModel;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
    public static class OpenedOrderInfoModelExtensions
    {
        #region Filters

        /// <summary>
        /// Функция фильтра для формы "Открытые заказы" для быстрого стола.
        /// Возвращает значение, указывающее, следует ли включать данный заказ в текущий список открытых заказов ФБС
        /// </summary>
        private static bool IsOnDefaultTable(this IOpenedOrderInfoModel order)
        {
            // With no default table configured every order is rejected; otherwise the order
            // matches when any of its tables has the default table's Id.
            return ModelFactoryBase.Instance.GroupSettings.DefaultTable != null &&
                   order.Tables.Any(table => table.Id == ModelFactoryBase.Instance.GroupSettings.DefaultTable.Id);
        }

        public static bool FastFoodOpenedOrdersFilter(this IOpenedOrderInfoModel orderInfo)
        {
            if (!orderInfo.IsOnDefaultTable())
            {
                return false;
            }

            if (!orderInfo.IsFastFoodOrder)
            {
                return false;
            }

            // Under the fast-food routine or in tab mode, the list is further narrowed to orders
            // of the current user that have no tab name.
            if ((ModelFactoryBase.Instance.GroupSettings.Routine == CashServerRoutine.FastFood)
                || (ModelFactoryBase.Instance.GroupSettings.IsTabMode))
            {
                if (orderInfo.Waiter.User != ModelFactoryBase.Instance.ActiveSession.CurrentUser)
                {
                    return false;
                }

                if (orderInfo.TabName != null)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Fast-Food

        /// <summary>
        /// An empty fast-food order is kept when it was fiscalized before payment, has a tab name
        /// or is marked as not deletable.
        /// </summary>
        public static bool IsDeletableEmptyFastFoodOrder(this IOpenedOrderInfoModel order)
        {
            return order.IsEmptyFastFoodOrder() &&
                !order.IsFiscalizedBeforePayment &&
                order.TabName == null &&
                order.CanDelete;
        }

        public static bool IsEmptyFastFoodOrder(this IOpenedOrderInfoModel order)
        {
            return order.IsFastFoodOrder && order.IsEmpty;
        }

        #endregion
    }
}
