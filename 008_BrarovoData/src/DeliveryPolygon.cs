/*
 * Describes one heat map polygon by a delivery amount, a weight, and the latitude and longitude of
 * its lower left corner.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("DeliveryPolygon")]
	public class DeliveryPolygon
	{
		private int deliveryAmount;

		private double weight;

		/// <summary>
		/// The corner coordinates are nullable, so a polygon can exist without a position, while
		/// the other two fields default to zero.
		/// </summary>
		private double? latitudeLeftDownCorner;

		private double? longitudeLeftDownCorner;

		/// <summary>
		/// Can be called only from derived classes, and leaves both corners null.
		/// </summary>
		protected DeliveryPolygon(){}

	    public DeliveryPolygon(int deliveryAmount, double weight, double? latitudeLeftDownCorner, double? longitudeLeftDownCorner)
	    {
	        this.deliveryAmount = deliveryAmount;
	        this.weight = weight;
	        this.latitudeLeftDownCorner = latitudeLeftDownCorner;
	        this.longitudeLeftDownCorner = longitudeLeftDownCorner;
	    }

	    public int DeliveryAmount
	    {
	        get { return deliveryAmount; }
	        set { deliveryAmount = value; }
	    }

	    public double Weight
	    {
	        get { return weight; }
	        set { weight = value; }
	    }

	    public double? LatitudeLeftDownCorner
	    {
	        get { return latitudeLeftDownCorner; }
	        set { latitudeLeftDownCorner = value; }
	    }

	    public double? LongitudeLeftDownCorner
	    {
	        get { return longitudeLeftDownCorner; }
	        set { longitudeLeftDownCorner = value; }
	    }
	}
}
