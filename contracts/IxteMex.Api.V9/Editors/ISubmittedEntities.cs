namespace IxteMex.Api.Editors
{
    public interface ISubmittedEntities
    {
    }
}
