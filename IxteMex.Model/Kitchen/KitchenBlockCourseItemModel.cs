/*
 * A course header row of a kitchen block; the constructor is private, so instances come only from
 * GetForCourse.
 */
using System;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Model.Kitchen
{
    // Элемент блока с курсом блюда
    sealed class KitchenBlockCourseItemModel : DisposableModelBase<KitchenBlockCourseItemModel>, IKitchenBlockCourseItemModel
    {
        internal static IKitchenBlockCourseItemModel GetForCourse(int course)
        {
            // Course numbers 0 to 20 inclusive are accepted; e.g. 21 or -1 throws
            // ArgumentOutOfRangeException.
            if (course < 0 || course > 20)
                throw new ArgumentOutOfRangeException("course", course, string.Format("Course must be value between 0 and {0} inclusive", 20));

            return new KitchenBlockCourseItemModel(course);
        }

        private KitchenBlockCourseItemModel(int course)
        {
            Course = course;
        }

        public int Course { get; }

        /// <summary>
        /// Left null until the owner assigns it.
        /// </summary>
        public IKitchenBlock ParentBlockItem { get; set; }
    }
}
