namespace IxteMex.Common.Ui
{
    /// <summary>
    /// Marks the front's main controller; IMainController carries its members.
    /// </summary>
    public interface IMainControllerBase
    {
    }
}
