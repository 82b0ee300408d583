/*
 * Holds one zone point as a pair of decimal coordinates, X and Y, both of which are zero after the
 * protected constructor.
 */
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("DeliveryZonePoint")]
	public class DeliveryZonePoint : IDeliveryZonePoint
	{
		[HasDefaultValue]
		private decimal x;

		[HasDefaultValue]
		private decimal y;

		protected DeliveryZonePoint(){}

	    /// <summary>
	    /// Keeps the given decimals without rounding or range checks.
	    /// </summary>
	    public DeliveryZonePoint(decimal x, decimal y)
	    {
	        this.x = x;
	        this.y = y;
	    }

	    public decimal X
	    {
	        get { return x; }
	        set { x = value; }
	    }

	    public decimal Y
	    {
	        get { return y; }
	        set { y = value; }
	    }
	}
}
