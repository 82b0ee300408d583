namespace IxteMex.Api.UI
{
    public interface IStopListCalculationSettings
    {
    }
}
