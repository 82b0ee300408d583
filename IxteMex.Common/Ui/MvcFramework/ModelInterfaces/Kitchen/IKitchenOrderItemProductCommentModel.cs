/*
 * A product comment on a cooking item, with its owner, the text, a status and a deleted flag, so
 * comments are tracked like items.
 */
using Brarovo.CashServer.Services.Data.Kitchen;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenOrderItemProductCommentModel
    {
        IKitchenOrderItemCookingModel Owner { get; }

        string Comment { get; }

        KitchenProductStatus Status { get; }

        bool Deleted { get; }
    }
}
