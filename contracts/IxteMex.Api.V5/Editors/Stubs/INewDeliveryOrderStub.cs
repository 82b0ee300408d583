namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of a DeliveryOrder created by an action of an edit session.
    /// </summary>
    public interface INewDeliveryOrderStub : IDeliveryOrderStub, INewEntityStub
    {
    }
}
