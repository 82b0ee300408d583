using System;

namespace IxteMex.Api.V5.Data.Kitchen
{
    /// <summary>
    /// IKitchenOrderItemProductComment of plug-in API V5 (implemented by KitchenOrderItemProductComment).
    /// </summary>
    public interface IKitchenOrderItemProductComment
    {
        String Comment { get; }
        Boolean Deleted { get; }
    }
}
