/*
 * Lets a model expose a navigator over items of reference type T.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IModelWithNavigation<T>
        where T : class
    {
        INavigationModel<T> Navigation { get; }
    }
}
