using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;

namespace IxteMex.Model.TimeManagement
{
    /// <summary>
    /// A period for which attendances are shown: it starts at a given moment; each kind of
    /// interval says where it ends and whether it can move on to the next one.
    /// </summary>
    internal abstract class AttendancesTimeIntervalModelBase : IAttendancesTimeIntervalModel
    {
        protected AttendancesTimeIntervalModelBase(DateTime begin, bool isOperationalDayExplicit)
        {
            Begin = begin;
            IsOperationalDayExplicit = isOperationalDayExplicit;
        }

        /// <summary>The day the interval falls on: the date of its begin.</summary>
        public DateTime Day => Begin.Date;

        public DateTime Begin { get; }

        public abstract DateTime End { get; }

        public abstract bool CanNavigateToOtherInterval { get; }

        public bool IsOperationalDayExplicit { get; }
    }
}
