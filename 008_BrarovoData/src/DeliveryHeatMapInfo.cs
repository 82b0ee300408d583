/*
 * Carries heat map data: success and zone configuration flags, a color range, polygon counts along
 * x and y, a center point, minimum and maximum latitude and longitude, and a width and height. It
 * also holds a list of DeliveryPolygon cells and a list of legend values. Scalars are set through
 * the constructor or setters, while the two lists are created empty with the object and filled
 * through their getters.
 */
using System.Collections.Generic;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("DeliveryHeatMapInfo")]
	public class DeliveryHeatMapInfo
	{
		/// <summary>
		/// Stays false after the protected constructor, and only the public constructor or the
		/// setter can make it true.
		/// </summary>
		private bool success;

		private bool isDeliveryZonesConfigurated;

		private int colorRange;

		/// <summary>
		/// The x and y polygon counts are stored as given, and nothing here checks them against the
		/// number of entries in Polygons.
		/// </summary>
		private int xNumberOfPolygons;

		private int yNumberOfPolygons;

		private double centerLatitudeCoordinate;

		private double centerLongitudeCoordinate;

		private double minLatitudeCoordinate;

		private double minLongitudeCoordinate;

		private double maxLatitudeCoordinate;

		private double maxLongitudeCoordinate;

		private double width;

		private double height;

		/// <summary>
		/// Created once per object and never replaced, because the field is readonly and the
		/// property has no setter; callers add cells to this same list.
		/// </summary>
		[NotNullField,HasDefaultValue]
		private readonly List<DeliveryPolygon> polygons = new List<DeliveryPolygon>();

		/// <summary>
		/// Follows the same ownership rule as polygons: there is one list per object, and it is
		/// filled through LegendValues.
		/// </summary>
		[NotNullField,HasDefaultValue]
		private readonly List<double> legendValues = new List<double>();

		/// <summary>
		/// Leaves every number at zero, both flags false and both lists empty, and can be called
		/// from code only in derived classes.
		/// </summary>
		protected DeliveryHeatMapInfo(){}

	    /// <summary>
	    /// Copies the thirteen scalar arguments as given without range checks, so a minimum above
	    /// its maximum is kept as is; the lists start empty.
	    /// </summary>
	    public DeliveryHeatMapInfo(bool success, bool isDeliveryZonesConfigurated, int colorRange, int xNumberOfPolygons, int yNumberOfPolygons, double centerLatitudeCoordinate, double centerLongitudeCoordinate, double minLatitudeCoordinate, double minLongitudeCoordinate, double maxLatitudeCoordinate, double maxLongitudeCoordinate, double width, double height)
	    {
	        this.success = success;
	        this.isDeliveryZonesConfigurated = isDeliveryZonesConfigurated;
	        this.colorRange = colorRange;
	        this.xNumberOfPolygons = xNumberOfPolygons;
	        this.yNumberOfPolygons = yNumberOfPolygons;
	        this.centerLatitudeCoordinate = centerLatitudeCoordinate;
	        this.centerLongitudeCoordinate = centerLongitudeCoordinate;
	        this.minLatitudeCoordinate = minLatitudeCoordinate;
	        this.minLongitudeCoordinate = minLongitudeCoordinate;
	        this.maxLatitudeCoordinate = maxLatitudeCoordinate;
	        this.maxLongitudeCoordinate = maxLongitudeCoordinate;
	        this.width = width;
	        this.height = height;
	    }

	    /// <summary>
	    /// Returns the live list, not a copy, so changes made through it change this object.
	    /// </summary>
	    public List<DeliveryPolygon> Polygons
	    {
	        get { return polygons; }
	    }

	    public List<double> LegendValues
	    {
	        get { return legendValues; }
	    }

	    public bool Success
	    {
	        get { return success; }
	        set { success = value; }
	    }

	    public bool IsDeliveryZonesConfigurated
	    {
	        get { return isDeliveryZonesConfigurated; }
	        set { isDeliveryZonesConfigurated = value; }
	    }

	    public int ColorRange
	    {
	        get { return colorRange; }
	        set { colorRange = value; }
	    }

	    public int XNumberOfPolygons
	    {
	        get { return xNumberOfPolygons; }
	        set { xNumberOfPolygons = value; }
	    }

	    public int YNumberOfPolygons
	    {
	        get { return yNumberOfPolygons; }
	        set { yNumberOfPolygons = value; }
	    }

	    public double CenterLatitudeCoordinate
	    {
	        get { return centerLatitudeCoordinate; }
	        set { centerLatitudeCoordinate = value; }
	    }

	    public double CenterLongitudeCoordinate
	    {
	        get { return centerLongitudeCoordinate; }
	        set { centerLongitudeCoordinate = value; }
	    }

	    public double MinLatitudeCoordinate
	    {
	        get { return minLatitudeCoordinate; }
	        set { minLatitudeCoordinate = value; }
	    }

	    public double MinLongitudeCoordinate
	    {
	        get { return minLongitudeCoordinate; }
	        set { minLongitudeCoordinate = value; }
	    }

	    public double MaxLatitudeCoordinate
	    {
	        get { return maxLatitudeCoordinate; }
	        set { maxLatitudeCoordinate = value; }
	    }

	    public double MaxLongitudeCoordinate
	    {
	        get { return maxLongitudeCoordinate; }
	        set { maxLongitudeCoordinate = value; }
	    }

	    public double Width
	    {
	        get { return width; }
	        set { width = value; }
	    }

	    public double Height
	    {
	        get { return height; }
	        set { height = value; }
	    }
	}
}
