namespace IxteMex.Api.Editors.Stubs
{
    public interface INewOrderServiceItemPeriodStub
    {
    }
}
