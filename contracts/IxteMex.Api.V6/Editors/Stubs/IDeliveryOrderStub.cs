namespace IxteMex.Api.Editors.Stubs
{
    /// <summary>
    /// An edit-session argument standing for an entity, existing or to be created in the session.
    /// </summary>
    public interface IDeliveryOrderStub : IOrderStub
    {
    }
}
