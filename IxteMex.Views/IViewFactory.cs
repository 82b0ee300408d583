/*
 * Contract for getting a never-null view of type T for a given data context.
 */
using JetBrains.Annotations;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views {
    public interface IViewFactory {
        [NotNull]
        T GetView<T>(object dataContext) where T : View, new();
        void ResetCache();
    }
}
