namespace IxteMex.Api.Editors
{
    /// <summary>
    /// ISubmittedEntities of plug-in API V6 (implemented by SubmittedEntities).
    /// </summary>
    public interface ISubmittedEntities
    {

    }
}
