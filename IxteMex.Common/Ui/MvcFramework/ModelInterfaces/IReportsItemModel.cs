namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// An entry of the reports screen list.
    /// </summary>
    public interface IReportsItemModel
    {
    }
}
