namespace IxteMex.Common.MVCFramework
{
    /// <summary>
    /// Marks a controller of the front, whatever base class it derives from.
    /// </summary>
    public interface IControllerBase
    {
    }
}
