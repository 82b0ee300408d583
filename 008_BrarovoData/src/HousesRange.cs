/*
 * Describes which houses are covered: a HousesRangeType, a list of specific numbers, a starting
 * and a maximum number, and an unlimited flag. ToString chooses which of these to show based on
 * the type and the flag.
 */
using System.Collections.Generic;
using System.Linq;

using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("HousesRange")]
	public class HousesRange : IHousesRange
	{
		private HousesRangeType type;

		private List<string> specificNumbers;

		private int startingNumber;

		private int maxNumber;

		private bool isUnlimitedRange;

		protected HousesRange(){}

	    /// <summary>
	    /// Does not set SpecificNumbers, which stays null until assigned.
	    /// </summary>
	    public HousesRange(HousesRangeType type, int startingNumber, int maxNumber, bool isUnlimitedRange)
	    {
	        this.type = type;
	        this.startingNumber = startingNumber;
	        this.maxNumber = maxNumber;
	        this.isUnlimitedRange = isUnlimitedRange;
	    }

	    public HousesRangeType Type
	    {
	        get { return type; }
	        set { type = value; }
	    }

	    public List<string> SpecificNumbers
	    {
	        get { return specificNumbers; }
	        set { specificNumbers = value; }
	    }

	    public int StartingNumber
	    {
	        get { return startingNumber; }
	        set { startingNumber = value; }
	    }

	    public int MaxNumber
	    {
	        get { return maxNumber; }
	        set { maxNumber = value; }
	    }

	    public bool IsUnlimitedRange
	    {
	        get { return isUnlimitedRange; }
	        set { isUnlimitedRange = value; }
	    }

	    IReadOnlyList<string> IHousesRange.SpecificNumbers
	    {
	        get { return specificNumbers; }
	    }

	    /// <summary>
	    /// Joins specific numbers with commas, e.g. "1, 3A, 5". Otherwise an unlimited range shows
	    /// only the type, and a limited one shows something like "2 - 40" followed by the type in
	    /// parentheses. If the type is SPECIFIC_NUMBERS while SpecificNumbers is null, string.Join
	    /// throws ArgumentNullException.
	    /// </summary>
	    public override string ToString()
	    {
	        return Type == HousesRangeType.SPECIFIC_NUMBERS
	            ? string.Join(", ", SpecificNumbers)
	            : (IsUnlimitedRange
	                ? Type.ToString()
	                : $"{StartingNumber} - {MaxNumber} ({Type})");
	    }
	}
}
