/*
 * Describes the result of one incentive program for a closed session. It holds the program and the
 * session's close event, the computed sum with its formula text, and the last revenue level
 * reached with that level's sum and name. It also holds worked minutes for the session and in
 * total. The type only stores these values and computes none of them.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    ///     Детальное описание программы мотивации
    /// </summary>
    [DataClass("ProgramDescription")]
    public class ProgramDescription
    {
        private IncentiveProgram program;
        private CloseSessionEvent sessionEvent;
        /// <summary>
        /// The amounts are nullable, so a missing value stays distinct from 0.
        /// </summary>
        private decimal? sum;
        private string formula;
        private decimal? revenueLastLevelSum;
        private decimal? workedMinutes;
        private decimal? workedMinutesTotal;
        private string revenueLastLevelName;
        /// <summary>
        /// anyLevelReached is a plain bool, false by default. The constructor takes it
        /// independently of revenueLastLevelSum and revenueLastLevelName, so nothing here ties the
        /// three together.
        /// </summary>
        private bool anyLevelReached;

        public ProgramDescription()
        {
        }

        /// <summary>
        /// The nine positional arguments are stored verbatim. revenueLastLevelSum, workedMinutes
        /// and workedMinutesTotal share the type decimal?, and formula and revenueLastLevelName
        /// share string. Swapping two arguments of the same type therefore compiles silently.
        /// </summary>
        public ProgramDescription(IncentiveProgram program, CloseSessionEvent sessionEvent, decimal? sum, string formula, decimal?revenueLastLevelSum, decimal? workedMinutes, decimal? workedMinutesTotal, string revenueLastLevelName, bool anyLevelReached)
        {
            this.program = program;
            this.sessionEvent = sessionEvent;
            this.sum = sum;
            this.formula = formula;
            this.revenueLastLevelSum = revenueLastLevelSum;
            this.workedMinutes = workedMinutes;
            this.workedMinutesTotal = workedMinutesTotal;
            this.revenueLastLevelName = revenueLastLevelName;
            this.anyLevelReached = anyLevelReached;
        }

        public IncentiveProgram Program
        {
            get { return program; }
            set { program = value; }
        }

        public CloseSessionEvent SessionEvent
        {
            get { return sessionEvent; }
            set { sessionEvent = value; }
        }

        public decimal? Sum
        {
            get { return sum; }
            set { sum = value; }
        }

        public string Formula
        {
            get { return formula; }
            set { formula = value; }
        }

        public decimal? RevenueLastLevelSum
        {
            get { return revenueLastLevelSum; }
            set { revenueLastLevelSum = value; }
        }

        public decimal? WorkedMinutes
        {
            get { return workedMinutes; }
            set { workedMinutes = value; }
        }

        public decimal? WorkedMinutesTotal
        {
            get { return workedMinutesTotal; }
            set { workedMinutesTotal = value; }
        }

        public string RevenueLastLevelName
        {
            get { return revenueLastLevelName; }
            set { revenueLastLevelName = value; }
        }

        public bool AnyLevelReached
        {
            get { return anyLevelReached; }
            set { anyLevelReached = value; }
        }
    }
}
