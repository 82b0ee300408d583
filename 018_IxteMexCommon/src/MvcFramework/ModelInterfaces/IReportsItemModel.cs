namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// An entry of the reports screen list.
    /// </summary>
    public interface IReportsItemModel
    {
    }
}
