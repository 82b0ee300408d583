using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Object is restaurant section schema.
	/// </summary>
	[DataClass("RestaurantSectionObject")]
	public class RestaurantSectionObject
	{
		/// <summary>
		/// Constructs a new restaurant section object.
		/// </summary>
		public RestaurantSectionObject()
		{
		}
		

		/// <summary>
		/// Constructs a new restaurant section object.
		/// </summary>
		/// <param name="x">position x.</param>
		/// <param name="y">position y.</param>
		/// <param name="z">position z.</param>
		/// <param name="angle">picture angle.</param>
		/// <param name="width">picture width.</param>
		/// <param name="height">picture height.</param>
		public RestaurantSectionObject(int x, int y, int z, double angle, int width, int height)
		{
			// Angle is the only non-integer coordinate. Nothing clamps the width, height or
			// position values, so negative values are stored as given.
			this.x = x;
			this.y = y;
			this.z = z;
			this.angle = angle;
			this.width = width;
			this.height = height;
		}


		private int x;

		public int X
		{
			get
			{
				return x;
			}
			set
			{
				x = value;
			}
		}

		
		private int y;
		
		public int Y
		{
			get
			{
				return y;
			}
			set
			{
				y = value;
			}
		}

		
		/// <summary>
		/// Z is stored with the position and is not clamped.
		/// </summary>
		private int z;
		
		public int Z
		{
			get
			{
				return z;
			}
			set
			{
				z = value;
			}
		}


		private double angle;
		
		public double Angle
		{
			get
			{
				return angle;
			}
			set
			{
				angle = value;
			}
		}


		private int width;
		
		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}


		private int height;
		
		public int Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}
	}
}
