namespace IxteMex.Api.V6.Editors
{
    /// <summary>
    /// ISubmittedEntities of plug-in API V6 (implemented by SubmittedEntities).
    /// </summary>
    public interface ISubmittedEntities
    {

    }
}
