/*
 * A mutable delivery address. It has free-text parts (lines, house, building, flat, entrance,
 * floor, doorphone, extra info), links to a Street and a Region, a cartography id, a postal index,
 * a hint title and subtitle, and an optional distance. The full constructor sets every field
 * except Index, and the parameterless one leaves all of them null. Clone builds an empty instance
 * and lets SetFields copy part of the state onto it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("DeliveryAddress")]
	public class DeliveryAddress : IAddress, ICloneable
	{
		string line1;

		public string Line1
		{
			get
			{
				return line1;
			}

			set
			{
				line1 = value;
			}
		}

		string line2;

		public string Line2
		{
			get
			{
				return line2;
			}

			set
			{
				line2 = value;
			}
		}

		string house;

		public string House
		{
			get
			{
				return house;
			}

			set
			{
				house = value;
			}
		}
		
		string building;

		public string Building
		{
			get
			{
				return building;
			}

			set
			{
				building = value;
			}
		}

		string flat;

		public string Flat
		{
			get
			{
				return flat;
			}

			set
			{
				flat = value;
			}
		}
		
		string entrance;

		public string Entrance
		{
			get
			{
				return entrance;
			}

			set
			{
				entrance = value;
			}
		}
		
		string floor;

		public string Floor
		{
			get
			{
				return floor;
			}

			set
			{
				floor = value;
			}
		}
			
		string doorphone;

		public string Doorphone
		{
			get
			{
				return doorphone;
			}

			set
			{
				doorphone = value;
			}
		}
		
		string additionalInfo;

		public string AdditionalInfo
		{
			get
			{
				return additionalInfo;
			}

			set
			{
				additionalInfo = value;
			}
		}
		
		Street street;

		public Street Street
		{
			get
			{
				return street;
			}

			set
			{
				street = value;
			}
		}

		Region region;

		public Region Region
		{
			get
			{
				return region;
			}

			set
			{
				region = value;
			}
		}

		string externalCartographyId;

		public string ExternalCartographyId
		{
			get
			{
				return externalCartographyId;
			}

			set
			{
				externalCartographyId = value;
			}
		}

		string index;

		public string Index
		{
			get
			{
				return index;
			}

			set
			{
				index = value;
			}
		}

		string hintTitle;

		public string HintTitle
		{
			get
			{
				return hintTitle;
			}

			set
			{
				hintTitle = value;
			}
		}

		string hintSubtitle;

		public string HintSubtitle
		{
			get
			{
				return hintSubtitle;
			}

			set
			{
				hintSubtitle = value;
			}
		}

		/// <summary>
		/// Nullable; the value is stored as given and is not computed anywhere in this class.
		/// </summary>
		int? distance;

		public int? Distance
		{
			get
			{
				return distance;
			}

			set
			{
				distance = value;
			}
		}

		public DeliveryAddress()
		{
		}

		/// <summary>
		/// Index is not among the parameters, so it stays null until its setter is called.
		/// </summary>
		public DeliveryAddress( string line1, string line2, string house, string building, string flat, string entrance, string floor, string doorphone, string additionalInfo, Street street, Region region, string externalCartographyId, string hintTitle, string hintSubtitle, int? distance )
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

		/// <summary>
		/// Copies through the properties, so Street and Region end up shared by reference between
		/// both objects, while the immutable strings act as copies. ExternalCartographyId, Index,
		/// HintTitle, HintSubtitle and Distance are not assigned here.
		/// </summary>
		protected void SetFields( DeliveryAddress copy )
		{
			copy.Line1			  = Line1;
			copy.Line2			  = Line2;
			copy.Region			  = Region;
			copy.Street			  = Street;
			copy.House			  = House;
			copy.Building		  = Building;
			copy.Flat			  = Flat;
			copy.Entrance		  = Entrance;
			copy.Floor			  = Floor;
			copy.Doorphone		  = Doorphone;
			copy.AdditionalInfo	  = AdditionalInfo;
		}

		[SuppressMessage( "Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors" )]
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods" )]
		public object Clone()
		{
			// Starts from the parameterless constructor, so every field SetFields does not assign
			// stays null in the result.
			DeliveryAddress result = new DeliveryAddress();
			SetFields( result ); 
			return result;
		}
	}
}
