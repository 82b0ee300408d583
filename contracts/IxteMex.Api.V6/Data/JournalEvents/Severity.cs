namespace IxteMex.Api.Data.JournalEvents
{
    /// <summary>
    /// How serious a journal event a plug-in writes is (Editors/Actions/CreateJournalEvent.cs); V6 holds
    /// no converter that names its members.
    /// </summary>
    public enum Severity
    {
    }
}
