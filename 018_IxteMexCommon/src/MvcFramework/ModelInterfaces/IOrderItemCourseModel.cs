using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Course grouping in the order tree; ProductsWithCourse lists the root lines in it.
    /// </summary>
    public interface IOrderItemCourseModel
        : IOrderItemModel
        , ITreeItem<IOrderItemModel>
    {
        IReadOnlyObservableCollection<IOrderItemRootModel> ProductsWithCourse { get; }

        int CourseNumber { get; }

        /// <summary>
        /// Set for a course that exists only for grouping in the view.
        /// </summary>
        bool IsFakeCourse { get; }

        /// <summary>
        /// Renames the course for display.
        /// </summary>
        void SetName(string name);

        /// <summary>
        /// Этот курс в приоритете на подачу.
        /// </summary>
        bool IsCurrentCourse { get; }

        /// <summary>
        /// Есть ли напечатанные блюда в курсе. 
        /// </summary>
        bool HasPrintedDishes { get; }
    }
}
