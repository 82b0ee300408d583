/*
 * Steps backward and forward over items of reference type T. The Has flags let callers check
 * before calling the getters.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface INavigationModel<T>
        where T : class
    {
        T GetPreviousItem();
        T GetNextItem();
        bool HasPreviousItem { get; }
        bool HasNextItem { get; }
    }
}
