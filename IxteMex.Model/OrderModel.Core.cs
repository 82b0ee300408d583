/*
 * Keeps the order model's course list and item visibility in step with configuration and view
 * flags, and holds small conversion and dispose helpers. Courses numbered above the configured
 * maximum are removed once no regular item in course view still uses them, and every course is
 * named from corporate custom names or from localized defaults. Item visibility combines the guest
 * display flag, hidden fake courses and an optional filter that drops deleted items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Helpers;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.Core.ViewModels;
using IxteMex.Common.Ui.Extensions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace IxteMex.Model {
    partial class OrderModel {
        private void RemoveCourseIfNeed(int course) {
            // Courses up to MaxCourseNumber are never removed here; e.g. with a maximum of 4,
            // course 5 is dropped once empty, course 3 stays.
            if (course > Services.Config.Group.Current.MaxCourseNumber) {
                //Проверка есть блюда, в курсах позицию, которых можно передвинуть без переключения режима
                if (
                    productsForCourseView.Where(i => !(i is IOrderItemTimePayServiceModel)).All(i => i.GetCourse() != course)) {
                    // Single throws if no course, or more than one, has this number.
                    IOrderItemCourseModel removeCourse = courses.Single(i => i.CourseNumber == course);
                    courses.Remove(removeCourse);
                    // The removed course model is disposed after leaving the collection, so
                    // nothing in the view keeps using it.
                    removeCourse.Dispose();
                }
            }
        }

        private void UpdateCoursesNames() {
            var corporatedCourseCustomNames = Services.Config.CorporatedProps.CourseCustomNames;
            foreach (var course in courses) {
                if (corporatedCourseCustomNames.ContainsKey(course.CourseNumber)) {
                    course.SetName(corporatedCourseCustomNames[course.CourseNumber]);
                }
                else {
                    // A course with no custom name is named by number, e.g. course 2 gets
                    // CourseFormat filled with 2; course 0 gets the VIP name.
                    course.SetName(course.CourseNumber == 0 ? OrderScreenLocalResources.CourseVip : string.Format(OrderScreenLocalResources.CourseFormat, course.CourseNumber));
                }
            }
        }

        /// <summary>
        /// Puts the int's four bytes, in the machine's byte order, at the start of a 16-byte array,
        /// leaves the other twelve zero, and builds a Guid from it.
        /// </summary>
        private static Guid ToGuid(int value) {
            var bytes = new byte[16];
            BitConverter.GetBytes(value).CopyTo(bytes, 0);
            return new Guid(bytes);
        }

        private static LinearTreeReadOnlyObservableCollection<IOrderItemModel> GetLinearFrom(OrderTreeItemBase root) {
            return new LinearTreeReadOnlyObservableCollection<IOrderItemModel>(root);
        }

        private bool IsCurrentVisibleOrderItem(IOrderItemModel orderItem) {
            // Check order matters: guest rows follow DisplayGuests only and fake courses stay
            // hidden, both before the deleted-item filter is looked at.
            if (orderItem is IOrderItemGuestModel)
                return DisplayGuests;
            var courseModel = orderItem as IOrderItemCourseModel;
            if (courseModel != null && courseModel.IsFakeCourse)
                return false;
            if (!ShowOnlyNotDeletedNotDeliveredOrPrechequedItems)
                return true;
            return IsNotServedOrDeleted(orderItem);
        }

        private static bool IsNotServedOrDeleted(IOrderItemModel orderItem) {
            // An item flagged Deleted is hidden whatever its state.
            if (orderItem.Deleted) return false;

            // Types not matched below keep Added and so count as visible.
            OrderProductState state = OrderProductState.Added;
            // The combo check stands apart from the chain below, so an item that also matches a
            // later type takes that type's State instead.
            if (orderItem is IOrderItemComboModel) {
                state = ((IOrderItemComboModel) orderItem).State;
            }
            if (orderItem is IOrderItemProductModel) {
                state = ((IOrderItemProductModel) orderItem).State;
            } else if (orderItem is IOrderItemCompoundModel) {
                state = ((IOrderItemCompoundModel) orderItem).State;
            } else if (orderItem is IOrderItemCompoundModifierModelBase) {
                state = ((IOrderItemCompoundModifierModelBase) orderItem).State;
            } else if (orderItem is IOrderItemComponentModel) {
                state = ((IOrderItemComponentModel) orderItem).State;
            } else if (orderItem is IOrderItemModifierModel) {
                state = ((IOrderItemModifierModel) orderItem).State;
            } else if (orderItem is IOrderItemZeroAmountModifierModelBase) {
                state = ((IOrderItemZeroAmountModifierModelBase) orderItem).State;
            } else if (orderItem is IOrderItemCommentModelBase) {
                state = ((IOrderItemCommentModelBase) orderItem).State;
            } else if (orderItem is IOrderItemMixModel) {
                state = ((IOrderItemMixModel) orderItem).State;
            }

            return state != OrderProductState.Deleted;
        }

        protected override void DisposeCore() {
            base.DisposeCore();
            // Builder is cleared after the base dispose, so base cleanup can still reach it.
            Builder = null;
        }
    }
}
