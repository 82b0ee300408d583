using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Object in restaurant section schema with mark.
	/// </summary>
	[DataClass("RestaurantSectionMark")]
	public class RestaurantSectionMark : RestaurantSectionResizableObject
	{
		/// <summary>
		/// Constructs a new restaurant section mark object.
		/// </summary>
		protected RestaurantSectionMark()
		{
		}
		
		
		/// <summary>
		/// Constructs a new restaurant section mark object.
		/// </summary>
		/// <param name="x">position x.</param>
		/// <param name="y">position y.</param>
		/// <param name="z">position z.</param>
		/// <param name="angle">picture angle.</param>
		/// <param name="width">picture width.</param>
		/// <param name="height">picture height.</param>
		/// <param name="text">mark text.</param>
		/// <param name="color">picture color.</param>
		/// <param name="font">font.</param>
		public RestaurantSectionMark(int x, int y, int z, double angle, int width, int height, string text, int color, string font)
			: base(x, y, z, angle, width, height)
		{
			// Text and font are not checked, so either may be null.
			this.text = text;
			this.color = color;
			this.font = font;
		}
		
		
		private string text;
		
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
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
		
		
		private string font;
		
		public string Font
		{
			get
			{
				return font;
			}
			set
			{
				font = value;
			}
		}
	}
}
