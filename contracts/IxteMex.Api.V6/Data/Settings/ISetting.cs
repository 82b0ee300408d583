namespace IxteMex.Api.Data.Settings
{
    /// <summary>
    /// One setting of a plug-in's settings.
    /// </summary>
    public interface ISetting
    {

    }
}
