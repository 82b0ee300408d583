/*
 * Supplies View-derived instances for a data context; T needs a parameterless constructor.
 */
namespace IxteMex.Common.MVCFramework
{
    public interface IViewFactory
    {
        T GetView<T>(object dataContext) where T : View, new();
        void ResetCache();
    }
}
