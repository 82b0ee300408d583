/*
 * Tree node shape whose children are nodes of the same type.
 */
using System.Collections.Generic;

namespace IxteMex.Common.Ui.Core.Collections
{
    public interface ITreeItem<out T> where T:ITreeItem<T>
    {
        IReadOnlyList<T> Children { get; }
        bool HasChildren { get; }
        bool IncludeInLinearList { get; }
    }
}
