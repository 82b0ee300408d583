/*
 * Enumerates the scheduler periods as a class of three static singleton instances. Each instance
 * carries a string key, an integer Field and a resource id built from that key. Parse returns the
 * same shared instance for a key, so periods can be compared by reference. VALUES builds a new
 * array on every call, so changing that array leaves the constants untouched.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
	[DataClass("ClosePeriodSchedulerPeriods")]
	[EnumClass]
	public class ClosePeriodSchedulerPeriods : LocalizableName<ClosePeriodSchedulerPeriods>
	{	
				public static readonly ClosePeriodSchedulerPeriods NONE = new  ClosePeriodSchedulerPeriods("NONE" , -1);

				public static readonly ClosePeriodSchedulerPeriods WEEKLY = new  ClosePeriodSchedulerPeriods("WEEKLY" , 3);

				public static readonly ClosePeriodSchedulerPeriods MONTHLY = new  ClosePeriodSchedulerPeriods("MONTHLY" , 2);

				/// <summary>
				/// VALUES lists NONE, WEEKLY, MONTHLY while Field is -1, 3, 2, so sorting by Field
				/// gives a different order.
				/// </summary>
				private readonly int field;
		
				public int Field
		{
			get { return field;}
		}
				
				private readonly string __value;
		
				
				private readonly string __nameResId;
        
        private ClosePeriodSchedulerPeriods(string __value , int field) {
            this.__value = __value;
			// For "WEEKLY" this gives "CLOSEPERIODSCHEDULERPERIODS_NAME_WEEKLY", which NameResId
			// returns to the LocalizableName base.
			this.__nameResId = "CLOSEPERIODSCHEDULERPERIODS_NAME_" + __value + "";
            			this.field = field;
			            
        }

		public static ClosePeriodSchedulerPeriods Parse(String value) {
			// Matching is exact and case-sensitive: "weekly" or a null string reaches default and
			// throws ArgumentException.
			switch(value) {				
				case "NONE":
					return NONE;
				case "WEEKLY":
					return WEEKLY;
				case "MONTHLY":
					return MONTHLY;
				default:
					throw new System.ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static ClosePeriodSchedulerPeriods[] VALUES {get {return new ClosePeriodSchedulerPeriods[] {
            NONE, WEEKLY, MONTHLY        };
        }
        }
        
		public string _Value {
			get {return __value;}
		}
		public override string NameResId {
			get { return __nameResId; }
		}
		
    }
}
