namespace IxteMex.Api.Data.JournalEvents
{
    public enum Severity
    {
        High,
        Low,
        Middle,
    }
}
