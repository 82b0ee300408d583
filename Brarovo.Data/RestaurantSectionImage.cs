using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Object in restaurant section schema with image.
	/// </summary>
	[DataClass("RestaurantSectionImage")]
	public class RestaurantSectionImage : RestaurantSectionObject
	{
		/// <summary>
		/// Constructs a new restaurant section image.
		/// </summary>
		protected RestaurantSectionImage()
		{
		}
		
		
		/// <summary>
		/// Constructs a new restaurant section image.
		/// </summary>
		/// <param name="x">position x.</param>
		/// <param name="y">position y.</param>
		/// <param name="z">position z.</param>
		/// <param name="angle">picture angle.</param>
		/// <param name="width">picture width.</param>
		/// <param name="height">picture height.</param>
		/// <param name="image">image information.</param>
		public RestaurantSectionImage(int x, int y, int z, double angle, int width, int height, SavedImageInfo image)
			: base(x, y, z, angle, width, height)
		{
			// Null is not rejected here, so an image object may exist without image information.
			this.image = image;
		}
		
		
		private SavedImageInfo image;
		
		public SavedImageInfo Image
		{
			get
			{
				return image;
			}
			set
			{
				image = value;
			}
		}
	}
}
