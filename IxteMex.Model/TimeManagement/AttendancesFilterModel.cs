using System;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;

namespace IxteMex.Model.TimeManagement
{
    /// <summary>
    /// Модель фильтра учетных записей (приходов/уходов) по их состоянию
    /// </summary>
    internal sealed class AttendancesFilterModel : FilterModelBase<IAttendanceModel>, IAttendancesFilterModel
    {
        public static readonly DependencyProperty AttendanceStateCriterionProperty =
            DependencyPropertyHelper<AttendancesFilterModel>.Register<AttendanceStateFilterCriterion>(
                o => o.AttendanceStateCriterion, AttendanceStateFilterCriterion.All, AttendanceStateCriterionChanged_UpdateCache);

        public AttendanceStateFilterCriterion AttendanceStateCriterion
        {
            get { return (AttendanceStateFilterCriterion)GetValue(AttendanceStateCriterionProperty); }
            set { SetValue(AttendanceStateCriterionProperty, value); }
        }

        public override bool Check([NotNull] IAttendanceModel attendance)
        {
            if (attendance == null)
                throw new ArgumentNullException(nameof(attendance));

            switch (AttendanceStateCriterion)
            {
                case AttendanceStateFilterCriterion.All:
                    return true;
                case AttendanceStateFilterCriterion.Open:
                    return attendance.IsOpen;
                case AttendanceStateFilterCriterion.Closed:
                    return !attendance.IsOpen;
                case AttendanceStateFilterCriterion.InGrayZone:
                    return attendance.IsInGrayZone;
                default:
                    throw new ArgumentOutOfRangeException(nameof(AttendanceStateCriterion), AttendanceStateCriterion, null);
            }
        }

        private static void AttendanceStateCriterionChanged_UpdateCache(AttendancesFilterModel self,
            DpChangedEventArgs<AttendanceStateFilterCriterion> e)
        {
            self.FilterCriterionChanged();
        }
    }
}
