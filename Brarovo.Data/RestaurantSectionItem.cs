using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Object in restaurant section schema with items.
	/// </summary>
	[DataClass("RestaurantSectionItem")]
	public class RestaurantSectionItem : RestaurantSectionResizableObject
	{
		/// <summary>
		/// Constructs a new restaurant section item object.
		/// </summary>
		protected RestaurantSectionItem()
		{
		}
		
		
		/// <summary>
		/// Constructs a new restaurant section item object.
		/// </summary>
		/// <param name="x">position x.</param>
		/// <param name="y">position y.</param>
		/// <param name="z">position z.</param>
		/// <param name="angle">picture angle.</param>
		/// <param name="width">picture width.</param>
		/// <param name="height">picture height.</param>
		/// <param name="color">picture color.</param>
		/// <param name="type">item type.</param>
		public RestaurantSectionItem(int x, int y, int z, double angle, int width, int height, int color, ItemType type)
			: base(x, y, z, angle, width, height)
		{
			// The colour is kept as a plain int. Its format is whatever the callers use.
			this.color = color;
			this.type = type;
		}
		
		
		private int color;
		
		public int Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}
		
		
		/// <summary>
		/// The item type is independent of the inherited geometry.
		/// </summary>
		private ItemType type;
		
		public ItemType Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}
	}
}
