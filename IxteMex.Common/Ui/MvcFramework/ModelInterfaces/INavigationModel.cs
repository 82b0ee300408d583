/*
 * Contract for stepping backward and forward through reference-type items, with flags that report
 * whether a previous or next item exists.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface INavigationModel<T> where T : class
    {
        T GetPreviousItem();
        T GetNextItem();
        bool HasPreviousItem { get; }
        bool HasNextItem { get; }
    }
}
