/*
 * Gives implementers a navigation model over items of a reference type T.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IModelWithNavigation<T> where T : class
    {
        INavigationModel<T> Navigation { get; }
    }
}
