/*
 * Maps kitchen order processing states between the cash server and the API.
 * GetKitchenOrderProcessingStatus asks the kitchen service for an order's server state by id and
 * passes it through ToApi, and FromApi goes the other way. Both directions read
 * PackedStatusOnCookingEnabled from the cafe setup on every call, so the Packed and Ready mappings
 * shift when that setting changes. Several server states fold into one API state, so FromApi picks
 * one representative and a round trip does not always return the input.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using Brarovo.Framework.Data;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class KitchenExtensions
    {
        /// <summary>
        /// Read on every access, so each call goes through whatever ServiceFactory.Instance holds
        /// at that moment.
        /// </summary>
        private static IServiceFactory Services
        {
            get { return ServiceFactory.Instance; }
        }

        /// <summary>
        /// Any server state outside the switch in ToApi makes this throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static KitchenOrderProcessingStatus GetKitchenOrderProcessingStatus(this Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder order)
        {
            return Services.Kitchen.GetKitchenOrderProcessingStatus(order.Id).ToApi();
        }

        /// <summary>
        /// WaitingForCook, Received and Cooking all collapse to Cooking, so this mapping cannot be
        /// reversed exactly.
        /// </summary>
        public static KitchenOrderProcessingStatus ToApi(this OrderProcessingStatus status)
        {
            switch (status)
            {
                case OrderProcessingStatus.Waiting:
                    return KitchenOrderProcessingStatus.NotCooked;
                case OrderProcessingStatus.WaitingForCook:
                case OrderProcessingStatus.Received:
                case OrderProcessingStatus.Cooking:
                    return KitchenOrderProcessingStatus.Cooking;
                case OrderProcessingStatus.Packed:
                    // Packed and Ready depend on PackedStatusOnCookingEnabled. With it off,
                    // Packed reports as Cooking and Ready reports as Packed, one step behind.
                    return Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled
                               ? KitchenOrderProcessingStatus.Packed
                               : KitchenOrderProcessingStatus.Cooking;
                case OrderProcessingStatus.Ready:
                    return Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled
                               ? KitchenOrderProcessingStatus.Cooked
                               : KitchenOrderProcessingStatus.Packed;
                case OrderProcessingStatus.Processed:
                    return KitchenOrderProcessingStatus.Finished;
                // Undefined values, such as an integer cast to the enum, end here and throw.
                default:
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }
        }

        /// <summary>
        /// A null input passes through as null. Round trip example with the setting off: server
        /// Packed becomes API Cooking, which comes back as WaitingForCook.
        /// </summary>
        public static OrderProcessingStatus? FromApi(this KitchenOrderProcessingStatus? status)
        {
            if (!status.HasValue)
            {
                return null;
            }
            switch (status.Value)
            {
                case KitchenOrderProcessingStatus.NotCooked:
                    return OrderProcessingStatus.Waiting;
                case KitchenOrderProcessingStatus.Cooking:
                    // Cooking maps back to WaitingForCook, the first of the server states that ToApi reports
                    // as Cooking.
                    return OrderProcessingStatus.WaitingForCook;
                case KitchenOrderProcessingStatus.Packed:
                    // Mirrors ToApi: with the setting off, an API Packed corresponds to server
                    // Ready.
                    return Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled
                               ? OrderProcessingStatus.Packed
                               : OrderProcessingStatus.Ready;
                // Cooked only comes from Ready with the setting on, and it maps back to Ready
                // whatever the setting is.
                case KitchenOrderProcessingStatus.Cooked:
                    return OrderProcessingStatus.Ready;
                case KitchenOrderProcessingStatus.Finished:
                    return OrderProcessingStatus.Processed;
                default:
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }
        }
    }
}
