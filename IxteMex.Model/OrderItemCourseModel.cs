/*
 * Groups the order's items that belong to one course number into a course row with a sorted child
 * list. The constructor filters the order's ProductsWithCourse by course number and wraps that
 * filtered view in a collection sorted by each item's order rank. It then starts the shared
 * dependency tracking. The static tracker derives IsCurrentCourse from the order's current course
 * and HasPrintedDishes from the state and deletion of the filtered items. It also overrides the
 * amount, add, remove and delete capabilities to false.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using System.Windows;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Model
{
    internal sealed class OrderItemCourseModel : OrderItemModel, IOrderItemCourseModel
    {
        /// <summary>
        /// Built once in the static constructor and shared by every instance; each instance starts
        /// it at the end of its constructor.
        /// </summary>
        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemCourseModel> Tracker;

        private readonly ReadOnlySortingObservableCollection<IOrderItemModel> children;
        private readonly ReadOnlyFilterCollection<IOrderItemRootModel> productsWithCourse;

        static OrderItemCourseModel()
        {
            // HasPrintedDishes depends on paths that run through ProductsWithCourse to each item's
            // State and Deleted, so those item properties feed its recalculation.
            var linearPath = ObjectPath.Create<OrderItemCourseModel>(o => o.ProductsWithCourse);
            // IsCurrentCourse is true only while an order is attached and its CurrentCourse equals
            // CourseNumber; a missing order gives false.
            Tracker = GetWrapperFor<OrderItemCourseModel>()
                .AddDependency(IsCurrentCoursePropertyKey,
                               m => m.Order != null && m.Order.CurrentCourse == m.CourseNumber,
                               ObjectPath.CreatePath(OrderProperty).Combine(OrderModel.CurrentCourseProperty))
                .AddDependency(HasPrintedDishesPropertyKey,
                               m => m.HasPrintedDishesCalculate(),
                               linearPath.Combine(OrderItemWithChildrenModelBase.StateProperty),
                               linearPath.Combine(OrderItemCompoundModel.StateProperty),
                               linearPath.Combine(DeletedProperty))
                .OverrideDependency(CanChangeAmountPropertyKey, (m, b) => false)
                .OverrideDependency(CanAddOnePropertyKey, (m, b) => false)
                .OverrideDependency(CanRemoveOnePropertyKey, (m, b) => false)
                .OverrideDependency(CanDeletePropertyKey, (m, b) => false);
        }

        public OrderItemCourseModel(Guid id, IOrderModel order, int courseNumber) : base(id, order)
        {
            CourseNumber = courseNumber;
            // A course number of -1 marks the fake course, which is the only course the filter
            // below gives time-pay services to.
            IsFakeCourse = courseNumber == -1;

            // The filtered view is registered with AddDisposable, tying its lifetime to this
            // model. Products and compounds match when their Course equals CourseNumber under
            // static Equals. The two CourseProperty arguments are passed to the filter alongside
            // the predicate.
            this.productsWithCourse = this.AddDisposable(ReadOnlyFilterCollection<IOrderItemRootModel>.Create(Order.ProductsWithCourse, p =>
                {
                    var productWithCourse = p as IOrderItemProductModel;
                    if (productWithCourse != null)
                    {
                        return Equals(CourseNumber, productWithCourse.Course);
                    }

                    var compoundWithCourse = p as IOrderItemCompoundModel;
                    if (compoundWithCourse != null)
                    {
                        return Equals(CourseNumber, compoundWithCourse.Course);
                    }

                    // Any other item matches only if it is a time-pay service and this is the fake
                    // course, so with courseNumber -1 such a service is kept, while with
                    // courseNumber 2 it is dropped.
                    return (p as IOrderItemTimePayServiceModel) != null && IsFakeCourse;
                },
                OrderItemCompoundModel.CourseProperty,
                OrderItemProductModel.CourseProperty));

            // Built over the filtered view, so the children follow the filter's contents, ordered
            // by CourseChildrenComparer.
            children = ReadOnlySortingObservableCollection<IOrderItemModel>.Create(ProductsWithCourse, CourseOrderItemsComparer);

            // Called last because the tracked lambdas read CourseNumber and ProductsWithCourse,
            // which must already be set.
            StartTracking(Tracker);
        }

        #region IOrderItemWithChildrenModelBase

        public override IReadOnlyList<IOrderItemModel> Children => children;

        public override bool HasChildren => true;

        public override bool IncludeInLinearList => true;

        #endregion

        #region OrderItemEditableModel

        public override bool IsTimePayService => false;

        #endregion

        #region IOrderItemCourseModel

        public int CourseNumber { get; }

        public bool IsFakeCourse { get; }

        private static readonly IComparer<IOrderItemModel> CourseOrderItemsComparer = new CourseChildrenComparer();

        private sealed class CourseChildrenComparer : IComparer<IOrderItemModel>
        {
            public int Compare(IOrderItemModel x, IOrderItemModel y)
            {
                return GetCourseItemRank(x).CompareTo(GetCourseItemRank(y));
            }

            /// <summary>
            /// Items with children use their BaseOrderItem rank, compounds use their
            /// CompoundOrderItem rank, and anything else is cast to a combo, so a non-combo item
            /// throws InvalidCastException. For ranks 3 and 7, Compare returns a negative value and
            /// the rank-3 item sorts first.
            /// </summary>
            private static int GetCourseItemRank(IOrderItemModel item)
            {
                if (item == null)
                {
                    throw new ArgumentNullException(nameof(item));
                }

                var withChildrenModelBase = item as IOrderItemWithChildrenModelBase;
                if (withChildrenModelBase != null)
                {
                    return withChildrenModelBase.BaseOrderItem.OrderRank;
                }

                var compoundModel = item as IOrderItemCompoundModel;
                if (compoundModel != null)
                {
                    return compoundModel.CompoundOrderItem.OrderRank;
                }

                return ((IOrderItemComboModel)item).BaseOrderCombo.OrderRank;
            }
        }

        #endregion

        public bool IsCurrentCourse
        {
            get { return (bool)GetValue(IsCurrentCourseProperty); }
        }

        private static readonly DependencyPropertyKey IsCurrentCoursePropertyKey =
            DependencyPropertyHelper<OrderItemCourseModel>
            .RegisterReadOnly(o => o.IsCurrentCourse);

        public static readonly DependencyProperty IsCurrentCourseProperty =
            IsCurrentCoursePropertyKey.DependencyProperty;

        public bool HasPrintedDishes
        {
            get { return (bool) GetValue(HasPrintedDishesProperty); }
        }

        private static readonly DependencyPropertyKey HasPrintedDishesPropertyKey =
            DependencyPropertyHelper<OrderItemCourseModel>
            .RegisterReadOnly(o => o.HasPrintedDishes);

        public static readonly DependencyProperty HasPrintedDishesProperty =
            HasPrintedDishesPropertyKey.DependencyProperty;

        /// <summary>
        /// Returns true at the first product or compound that is CookingCompleted and not deleted.
        /// Time-pay services are skipped, and an empty course gives false.
        /// </summary>
        private bool HasPrintedDishesCalculate()
        {
            foreach (var child in ProductsWithCourse)
            {
                var productModel = child as IOrderItemProductModel;
                if (productModel != null)
                {
                    if (productModel.State == OrderProductState.CookingCompleted && !productModel.Deleted)
                    {
                        return true;
                    }
                }
                else
                {
                    var compoundModel = child as IOrderItemCompoundModel;
                    if (compoundModel != null && compoundModel.State == OrderProductState.CookingCompleted && !compoundModel.Deleted)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public IReadOnlyObservableCollection<IOrderItemRootModel> ProductsWithCourse
        {
            get { return productsWithCourse; }
        }

        /// <summary>
        /// Name is registered read-only, so this private-key write is the only way to change it;
        /// null is rejected.
        /// </summary>
        public void SetName(string newName)
        {
            if (newName == null)
            {
                throw new ArgumentNullException(nameof(newName));
            }

            SetValue(NamePropertyKey, newName);
        }

        /// <summary>
        /// Always throws, which is consistent with the tracker overriding CanDelete to false.
        /// </summary>
        public override void SetDeleted()
        {
            throw new NotSupportedException("OrderItemCourseModel does not support deletion");
        }

        public override string Name
        {
            get { return (string) GetValue(NameProperty); }
        }

        private static readonly DependencyPropertyKey NamePropertyKey =
            DependencyPropertyHelper<OrderItemCourseModel>
            .RegisterReadOnly(o => o.Name);

        public static readonly DependencyProperty NameProperty = NamePropertyKey.DependencyProperty;
    }
}
