/*
 * Translates kitchen order processing statuses between the cash server model and the API enum in
 * both directions, and fetches a kitchen order's current status through the service factory. The
 * mapping is lossy: WaitingForCook, Available and Received all collapse to InProgress. The Cooking
 * and Ready translations depend on the PackedStatusOnCookingEnabled setting, which is read from
 * CafeSetup on each call. Because of this, ToApi followed by FromApi does not always return the
 * starting value.
 */
using System;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Config;
using Brarovo.Framework.Data;

namespace IxteMex.Api.V10.Extensions
{
    internal static class KitchenExtensions
    {
        /// <summary>
        /// Expression-bodied, so ServiceFactory.Instance is read on every access rather than stored
        /// in a field.
        /// </summary>
        private static Brarovo.CashServer.Services.IServiceFactory Services => Brarovo.CashServer.Services.ServiceFactory.Instance;

        /// <summary>
        /// Получить статус обработки кухонного заказа
        /// </summary>
        public static IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus GetKitchenOrderProcessingStatus(this IKitchenOrder order)
        {
            // Asks the kitchen service for the status by order Id, then maps it through ToApi, so
            // an unhandled server status surfaces here as ArgumentOutOfRangeException.
            return Services.Kitchen.GetKitchenOrderProcessingStatus(order.Id).ToApi();
        }

        public static IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus ToApi(this Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus status)
        {
            switch (status)
            {
                case Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus.Waiting:
                    return IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus.Waiting;
                // WaitingForCook, Available and Received fall through to one API value, so API
                // callers cannot tell these stages apart.
                case Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus.WaitingForCook:
                case Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus.Available:
                case Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus.Received:
                    return IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus.InProgress;
                case Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus.Cooking:
                    // With the setting on, Cooking passes through as Cooking; with it off, it is
                    // reported as InProgress.
                    return Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled ?
                        IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus.Cooking : IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus.InProgress;
                case Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus.Ready:
                    // With the setting off, Ready shifts back one step and is reported as Cooking,
                    // so API Cooking then means the server has reached Ready.
                    return Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled ?
                        IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus.Ready : IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus.Cooking;
                case Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus.Packed:
                    return IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus.Packed;
                default:
                    // Any other value, such as an integer cast outside the enum, throws with the
                    // value attached.
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }
        }

        /// <summary>
        /// Преобраазует API статус задачи кухни в статус модели
        /// </summary>
        public static OrderProcessingStatus? FromApi(this IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus? status)
        {
            // Null in gives null out instead of throwing.
            if (status == null)
            {
                return null;
            }
            switch (status.Value)
            {
                case IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus.Waiting:
                    return Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus.Waiting;
                case IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus.InProgress:
                    // InProgress maps back only to WaitingForCook, so Available or Received are
                    // not recovered after a round trip.
                    return Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus.WaitingForCook;
                case IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus.Cooking:
                    // Inverse of the ToApi rule: with the setting off, API Cooking stands for
                    // server Ready; with it on, Cooking maps to Cooking.
                    return Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled
                        ? OrderProcessingStatus.Cooking
                        : OrderProcessingStatus.Ready;
                case IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus.Ready:
                    // Maps to Ready regardless of the setting, although with the setting off ToApi
                    // never produces API Ready.
                    return Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus.Ready;
                case IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus.Packed:
                    return Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus.Packed;
                default:
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }
        }
    }
}
