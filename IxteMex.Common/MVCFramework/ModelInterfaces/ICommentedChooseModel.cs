/*
 * Generic choice dialog: title, hint, an observable list of options, the selected option, a free
 * comment, a validation message, a readiness flag and a boolean result.
 */
using System.Collections.ObjectModel;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface ICommentedChooseModel<T>
    {
        string Title { get; }
        string Hint { get; }
        ReadOnlyObservableCollection<T> Options { get; }
        bool Result { get; set; }
        T SelectedOption { get; set; }
        string Comment { get; set; }
        string ValidationResult { get; }
        bool IsReady { get; }
    }
}
