namespace IxteMex.Api.Data.JournalEvents
{
    /// <summary>
    /// How serious a journal event a plug-in writes is.
    /// </summary>
    public enum Severity
    {
        High,
        Middle,
        Low,
    }
}
