namespace IxteMex.Api.Data.Common
{
    public class ChangedStopListItem
    {
    }
}
