namespace IxteMex.Api.UI
{
    /// <summary>
    /// The progress bar shown while a plug-in works.
    /// </summary>
    public interface IProgressBar
    {
        void ChangeMessage(string message);
    }
}
