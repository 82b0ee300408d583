/*
 * Course node in the order tree: a numbered course with its root products as an observable list, a
 * fake-course flag, a settable name and flags for the current course and printed dishes.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemCourseModel : IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable
    {
        IReadOnlyObservableCollection<IOrderItemRootModel> ProductsWithCourse { get; }
        int CourseNumber { get; }
        bool IsFakeCourse { get; }
        /// <summary>
        /// Name is read-only on IOrderItemModel, so SetName is the way to change it here.
        /// </summary>
        void SetName(string name);
        bool IsCurrentCourse { get; }
        bool HasPrintedDishes { get; }
    }
}
