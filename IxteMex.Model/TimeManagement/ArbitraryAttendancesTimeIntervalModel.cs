/*
 * Describes an attendance time interval whose begin and end are fixed at construction. The begin
 * and the explicit operational-day flag go to the base class, and moving to another interval is
 * reported as not possible.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;

namespace IxteMex.Model.TimeManagement
{
    internal sealed class ArbitraryAttendancesTimeIntervalModel : AttendancesTimeIntervalModelBase
    {
        private readonly DateTime end;

        public ArbitraryAttendancesTimeIntervalModel(DateTime begin, DateTime end, bool isOperationalDayExplicit)
            : base(begin, isOperationalDayExplicit)
        {
            // Begin equal to end also throws, so End is always strictly later than begin.
            if (begin >= end)
            {
                throw new ArgumentOutOfRangeException("end", "End must be greater than begin.");
            }
            this.end = end;
        }

        public override DateTime End
        {
            get { return end; }
        }

        public override bool CanNavigateToOtherInterval { get { return false; } }
    }
}
