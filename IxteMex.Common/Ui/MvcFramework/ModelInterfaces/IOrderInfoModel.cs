/*
 * Read-only summary of an order, identified as an entity with a Guid id: its number, open time,
 * delivery and fast-food flags, three money totals, the product list as text and the client card
 * binding.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderInfoModel : Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>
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
