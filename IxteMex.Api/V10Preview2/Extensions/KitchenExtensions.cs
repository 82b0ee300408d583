extern alias IxteMexApiV10;
using System;
using Brarovo.CashServer.Services;
using KitchenOrderProcessingStatus = IxteMexApiV10::IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus;
using IKitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;
using ServerKitchenOrderProcessingStatus = Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Внутренний класс, содержащий методы расширения класса "IKitchenOrder" для версии API 10 preview 2.
    /// </summary>
    internal static class KitchenExtensions
    {
        /// <summary>
        /// Resolved on every access, so the kitchen settings read below always reflect the current
        /// configuration.
        /// </summary>
        private static IServiceFactory Services => ServiceFactory.Instance;

        /// <summary>
        /// Возвращает состояние обработки блюд заказа в КДС.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <returns>Возвращает состояние обработки блюд заказа в КДС.</returns>
        public static KitchenOrderProcessingStatus GetKitchenOrderProcessingStatus(this IKitchenOrder order) =>
            Services.Kitchen.GetKitchenOrderProcessingStatus(order.Id).ToApi();

        /// <summary>
        /// Переводит значение типа "OrderProcessingStatus" во внешнее значение типа "KitchenOrderProcessingStatus"
        /// </summary>
        /// <param name="status">Состояние приготовления блюда/заказа в кухне.</param>
        /// <returns>Внешнее состояние приготовления.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Генерируется в случае, если выбрано неподдерживаемое состояние.</exception>
        public static KitchenOrderProcessingStatus ToApi(this ServerKitchenOrderProcessingStatus status)
        {
            // The mapping depends on PackedStatusOnCookingEnabled, so the same server status can
            // give different API values at different times.
            switch (status)
            {
                case ServerKitchenOrderProcessingStatus.NotStarted:
                    return KitchenOrderProcessingStatus.NotStarted;
                // Routing, Started and NotStartedButReady all collapse into InProcess, so this
                // direction loses detail and FromApi cannot restore it.
                case ServerKitchenOrderProcessingStatus.Routing:
                case ServerKitchenOrderProcessingStatus.Started:
                case ServerKitchenOrderProcessingStatus.NotStartedButReady:
                    return KitchenOrderProcessingStatus.InProcess;
                case ServerKitchenOrderProcessingStatus.CookingCompleted:
                    // With the setting off, a completed cooking state is still reported as
                    // InProcess and only Packed is reported as Cooked.
                    return Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled
                        ? KitchenOrderProcessingStatus.Cooked
                        : KitchenOrderProcessingStatus.InProcess;
                case ServerKitchenOrderProcessingStatus.Packed:
                    return Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled
                        ? KitchenOrderProcessingStatus.Packed
                        : KitchenOrderProcessingStatus.Cooked;
                case ServerKitchenOrderProcessingStatus.Served:
                    return KitchenOrderProcessingStatus.Served;
            }

            // Reached for any server value without a case above, including values added to the
            // enum later.
            throw new ArgumentOutOfRangeException(nameof(status), status, null);
        }

        /// <summary>
        /// Переводит значение типа "KitchenOrderProcessingStatus" во внутреннее значение типа "OrderProcessingStatus"
        /// </summary>
        /// <param name="status">Состояние приготовления блюда/заказа в кухне.</param>
        /// <returns>Внутреннее состояние приготовления.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Генерируется в случае, если выбрано неподдерживаемое состояние.</exception>
        public static ServerKitchenOrderProcessingStatus? FromApi(this KitchenOrderProcessingStatus? status)
        {
            // Null passes straight through, so callers can use it for an absent filter.
            if (status == null)
            {
                return null;
            }

            switch (status)
            {
                case KitchenOrderProcessingStatus.NotStarted:
                    return ServerKitchenOrderProcessingStatus.NotStarted;
                // InProcess always maps back to Routing, whichever of the three server states
                // produced it.
                case KitchenOrderProcessingStatus.InProcess:
                    return ServerKitchenOrderProcessingStatus.Routing;
                case KitchenOrderProcessingStatus.Cooked:
                    // Mirrors ToApi: with the setting off, API Cooked corresponds to server
                    // Packed, so a round trip of Packed gives Packed.
                    return Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled
                        ? ServerKitchenOrderProcessingStatus.CookingCompleted
                        : ServerKitchenOrderProcessingStatus.Packed;
                case KitchenOrderProcessingStatus.Packed:
                    return ServerKitchenOrderProcessingStatus.Packed;
                case KitchenOrderProcessingStatus.Served:
                    return ServerKitchenOrderProcessingStatus.Served;
            }

            throw new ArgumentOutOfRangeException(nameof(status), status, null);
        }
    }
}
