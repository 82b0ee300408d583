namespace IxteMex.Api.Data.Common
{
    public class ChangedEntities<T>
    {
    }
}
