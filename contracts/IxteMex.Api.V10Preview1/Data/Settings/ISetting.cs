namespace IxteMex.Api.Data.Settings
{
    public interface ISetting
    {
    }
}
