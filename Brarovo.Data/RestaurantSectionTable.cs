using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Object in restaurant section schema with table.
	/// </summary>
	[DataClass("RestaurantSectionTable")]
	public class RestaurantSectionTable : RestaurantSectionResizableObject
	{
		/// <summary>
		/// Constructs a new restaurant section table object.
		/// </summary>
		protected RestaurantSectionTable()
		{
		}
		
		
		/// <summary>
		/// Constructs a new restaurant section table object.
		/// </summary>
		/// <param name="x">position x.</param>
		/// <param name="y">position y.</param>
		/// <param name="z">position z.</param>
		/// <param name="angle">picture angle.</param>
		/// <param name="width">picture width.</param>
		/// <param name="height">picture height.</param>
		/// <param name="type">table type.</param>
		/// <param name="table">table.</param>
		public RestaurantSectionTable(int x, int y, int z, double angle, int width, int height, TableType type, Table table)
			: base(x, y, z, angle, width, height)
		{
			// Type is a TableType; this is a different type from ItemType in
			// RestaurantSectionItem.
			this.type = type;
			this.table = table;
		}
		
		
		private TableType type;
		
		public TableType Type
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
		
		
		private Table table;
		
		/// <summary>
		/// May be null, because the constructor does not check it.
		/// </summary>
		public Table Table
		{
			get
			{
				return table;
			}
			set
			{
				table = value;
			}
		}
	}
}
