/*
 * Converts per-item kitchen processing statuses between the server ProductProcessingStatus and the
 * API KitchenOrderItemProcessingStatus. Unlike the order-level mapping, each of the seven values
 * maps one to one by name in both directions. As a result, ToApi followed by FromApi returns the
 * input for every handled value. Any unlisted value throws ArgumentOutOfRangeException instead of
 * being passed through.
 */
using System;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace IxteMex.Api.V10.Extensions
{
    /// <summary>
    /// Mapping by explicit switch rather than numeric cast means the two enums need not share
    /// underlying values, only member names.
    /// </summary>
    static internal class KitchenOrderItemExtensions
    {
        public static IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus ToApi(this Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus status)
        {
            switch (status)
            {
                case Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.Waiting:
                    return IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.Waiting;
                case Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.New:
                    return IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.New;
                case Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.ForProcessing:
                    return IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.ForProcessing;
                case Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.Packing:
                    return IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.Packing;
                case Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.Packed:
                    return IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.Packed;
                case Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.DeliveryWait:
                    return IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.DeliveryWait;
                case Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.Delivered:
                    return IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.Delivered;
                default:
                    // The exception carries the offending value, for example a number cast into
                    // the enum that matches no member.
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }
        }

        /// <summary>
        /// Exact inverse of ToApi. A status added to either enum needs a case here and in ToApi,
        /// otherwise converting that status throws.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus FromApi(this IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus status)
        {
            switch (status)
            {
                case IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.Waiting:
                    return Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.Waiting;
                case IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.New:
                    return Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.New;
                case IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.ForProcessing:
                    return Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.ForProcessing;
                case IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.Packing:
                    return Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.Packing;
                case IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.Packed:
                    return Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.Packed;
                case IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.DeliveryWait:
                    return Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.DeliveryWait;
                case IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.Delivered:
                    return Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus.Delivered;
                default:
                    // Same rule as ToApi: unmatched values are rejected, not defaulted.
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }
        }
    }
}
