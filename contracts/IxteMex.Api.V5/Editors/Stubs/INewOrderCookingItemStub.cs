namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of a OrderCookingItem created by an action of an edit session.
    /// </summary>
    public interface INewOrderCookingItemStub : IOrderCookingItemStub, INewEntityStub
    {
    }
}
