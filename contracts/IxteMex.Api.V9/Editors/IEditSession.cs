namespace IxteMex.Api.Editors
{
    public interface IEditSession
    {
    }
}
