namespace IxteMex.Api.Data.Device.Results
{
    public class QueryInfoResult
    {
        public object CapQueryElectronicJournalByLastSession { get; set; }

        public object SupportedCommands { get; set; }
    }
}
