/*
 * Groups the turnover, income and return sub-reports into one object. It only keeps the references
 * it is given and does not build, fill or combine their contents.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass( "AlcoholReport" )]
    public class AlcoholReport
    {
        private AlcoholTurnoverReport turnoverReport;
        
        private AlcoholIncomeReport incomeReport;
        
        private AlcoholReturnReport returnReport;

        /// <summary>
        /// Leaves all three sub-reports null, and callers fill them through the properties.
        /// </summary>
        public AlcoholReport() {}
        
        /// <summary>
        /// Takes the sub-reports in turnover, income, return order, and any of them may be null.
        /// </summary>
        public AlcoholReport( AlcoholTurnoverReport turnoverReport, AlcoholIncomeReport incomeReport, AlcoholReturnReport returnReport )
        {
            this.turnoverReport = turnoverReport;
            this.incomeReport = incomeReport;
            this.returnReport = returnReport;
        }
        
        public AlcoholTurnoverReport TurnoverReport
        {
            get { return turnoverReport; }
            set { turnoverReport = value; }
        }
        
        public AlcoholIncomeReport IncomeReport
        {
            get { return incomeReport; }
            set { incomeReport = value; }
        }
        
        public AlcoholReturnReport ReturnReport
        {
            get { return returnReport; }
            set { returnReport = value; }
        }
    }
}
