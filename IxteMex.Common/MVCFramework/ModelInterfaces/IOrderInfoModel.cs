/*
 * Read-only summary of an order: Guid identity, number, open time, delivery and fast-food flags,
 * three sums including a VAT total, a product list string and a client card binding.
 */
using Brarovo.Framework.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.ClientCardBinding;
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderInfoModel : IEntity, IWithId<Guid>
    {
        int Number { get; }
        DateTime OpenTime { get; }
        bool IsDeliveryOrder { get; }
        bool IsFastFoodOrder { get; }
        decimal Sum { get; }
        decimal TotalVatSum { get; }
        decimal TotalSum { get; }
        string ProductListStringView { get; }
        IClientCardBindingModel ClientCardBinding { get; }
    }
}
