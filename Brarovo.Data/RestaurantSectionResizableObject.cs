using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Resizable object in restaurant section schema.
	/// </summary>
	[DataClass("RestaurantSectionResizableObject")]
	public class RestaurantSectionResizableObject : RestaurantSectionObject
	{
		/// <summary>
		/// Construct a new restaurant section ressizable object.
		/// </summary>
		protected RestaurantSectionResizableObject()
		{
		}
		
		
		/// <summary>
		/// Construct a new restaurant section ressizable object.
		/// </summary>
		/// <param name="x">position x.</param>
		/// <param name="y">position y.</param>
		/// <param name="z">position z.</param>
		/// <param name="angle">picture angle.</param>
		/// <param name="width">picture width.</param>
		/// <param name="height">picture height.</param>
		public RestaurantSectionResizableObject(int x, int y, int z, double angle, int width, int height)
			: base(x, y, z, angle, width, height)
		{
		}
	}
}
