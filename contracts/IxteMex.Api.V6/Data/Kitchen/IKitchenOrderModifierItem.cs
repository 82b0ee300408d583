using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Kitchen
{
    /// <summary>
    /// IKitchenOrderModifierItem: interface of plug-in API V6.
    /// </summary>
    public interface IKitchenOrderModifierItem : IEntity
    {

    }
}
