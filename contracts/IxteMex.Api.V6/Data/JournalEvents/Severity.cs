namespace IxteMex.Api.Data.JournalEvents
{
    /// <summary>
    /// How serious a journal event a plug-in writes is (Editors/Actions/CreateJournalEvent.cs,
    /// Extensions/UserEventSeverityExtensions.cs).
    /// </summary>
    public enum Severity
    {
        HIGH,
        MIDDLE,
        LOW,
    }
}
