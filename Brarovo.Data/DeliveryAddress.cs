/*
 * DeliveryAddress is a plain value object rather than an entity, since it takes no id. It holds
 * free-text address parts, Street and Region references, an external cartography id, two hint
 * strings and an optional distance. Every field may be null and no setter validates anything, so
 * callers must handle any missing part.
 */
using System;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("DeliveryAddress")]
	public class DeliveryAddress
	{
		private string line1;
		private string line2;
		private string house;
		private string building;
		private string flat;
		private string entrance;
		private string floor;
		private string doorphone;
		private string additionalInfo;
		private Street street;
		private Region region;
		private string externalCartographyId;
		/// <summary>
		/// Index is the only field that the full constructor does not take, so it stays null unless
		/// a caller sets it through the Index property.
		/// </summary>
		private string index;
		private string hintTitle;
		private string hintSubtitle;
		/// <summary>
		/// Nullable, so null means the value was never given, which is not the same as 0.
		/// </summary>
		private int? distance;

		public DeliveryAddress()
		{
		}

		/// <summary>
		/// The arguments are assigned in the order they are given. The street and region objects
		/// are stored as references, so later changes to them are visible through this address.
		/// </summary>
		public DeliveryAddress(string line1, string line2, string house, string building, string flat, string entrance, 
			string floor, string doorphone, string additionalInfo, Street street, Region region, string externalCartographyId,
			string hintTitle, string hintSubtitle, int? distance)
		{
			this.line1 = line1;
			this.line2 = line2;
			this.house = house;
			this.building = building;
			this.flat = flat;
			this.entrance = entrance;
			this.floor = floor;
			this.doorphone = doorphone;
			this.additionalInfo = additionalInfo;
			this.street = street;
			this.region = region;
			this.externalCartographyId = externalCartographyId;
			this.hintTitle = hintTitle;
			this.hintSubtitle = hintSubtitle;
			this.distance = distance;
		}

		public string Line1
		{
			get { return line1; }
			set { line1 = value; }
		}

		public string Line2
		{
			get { return line2; }
			set { line2 = value; }
		}

		public string House
		{
			get { return house; }
			set { house = value; }
		}

		public string Building
		{
			get { return building; }
			set { building = value; }
		}

		public string Flat
		{
			get { return flat; }
			set { flat = value; }
		}

		public string Entrance
		{
			get { return entrance; }
			set { entrance = value; }
		}

		public string Floor
		{
			get { return floor; }
			set { floor = value; }
		}

		public string Doorphone
		{
			get { return doorphone; }
			set { doorphone = value; }
		}

		public string AdditionalInfo
		{
			get { return additionalInfo; }
			set { additionalInfo = value; }
		}

		public Street Street
		{
			get { return street; }
			set { street = value; }
		}

		public Region Region
		{
			get { return region; }
			set { region = value; }
		}

		public string ExternalCartographyId
		{
			get { return externalCartographyId; }
			set { externalCartographyId = value; }
		}

		public string Index
		{
			get { return index; }
			set { index = value; }
		}

		public string HintTitle
		{
			get { return hintTitle; }
			set { hintTitle = value; }
		}

		public string HintSubtitle
		{
			get { return hintSubtitle; }
			set { hintSubtitle = value; }
		}

		public int? Distance
		{
			get { return distance; }
			set { distance = value; }
		}
	}
}
