/*
 * Pairs an optional start date with an int period; only the date is nullable, so the period always
 * holds a value, 0 when the protected constructor is used.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PeriodModeParams")]
    public class PeriodModeParams
    {
        private DateTime? dateStart;
        private int period;

        protected PeriodModeParams()
        {
        }

        public PeriodModeParams(DateTime? dateStart, int period)
        {
            this.dateStart = dateStart;
            this.period = period;
        }

        public DateTime? DateStart
        {
            get { return dateStart; }
            set { dateStart = value; }
        }

        public int Period
        {
            get { return period; }
            set { period = value; }
        }
    }
}
