using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCompoundItem : IOrderCookingItem, IOrderCompoundItemStub
    {
        System.Collections.Generic.IReadOnlyList<IOrderModifierItem> CommonModifiers { get; }
        IOrderCompoundItemComponent PrimaryComponent { get; set; }
        IOrderCompoundItemComponent SecondaryComponent { get; set; }
    }
}
