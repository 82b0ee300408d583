namespace IxteMex.Api.Data.Settings
{
    public interface ISetting
    {
        string Key { get; }
    }
}
