/*
 * Disposable dialog model for picking one option of type T from a read-only observable list and
 * adding a comment; validation text, a ready flag and a settable Result report the outcome.
 */
using System;
using System.Collections.ObjectModel;
using JetBrains.Annotations;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface ICommentedChooseModel<T> : IDisposable
    {
        string Title { get; }

        string Hint { get; }

        ReadOnlyObservableCollection<T> Options { get; }

        bool Result { get; set; }

        T SelectedOption { get; set; }

        string Comment { get; set; }

        [ItemNotNull] string ValidationResult { get; }

        bool IsReady { get; }
    }
}
