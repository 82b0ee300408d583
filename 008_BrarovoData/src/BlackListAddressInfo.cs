using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data
{
	/// <summary>
	/// BlackList address information
	/// </summary>
	[DataClass("BlackListAddressInfo")]
	public class BlackListAddressInfo
	{
		private Guid streetId;
		/// <summary>
		/// Street id
		/// </summary>
		public Guid StreetId
		{
			get { return streetId; }
			set { streetId = value; }
		}

		[HasDefaultValue, NotNullField]
		private string streetName = "";
		/// <summary>
		/// Street name
		/// </summary>
		public string StreetName
		{
			get { return streetName; }
			set
			{
				// Only the setter checks for null; the full constructor assigns streetName
				// directly, so it can still end up null.
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				streetName = value;
			}
		}

		private string house;
		/// <summary>
		/// House
		/// </summary>
		public string House
		{
			get { return house; }
			set { house = value; }
		}

		private string building;
		/// <summary>
		/// Building
		/// </summary>
		public string Building
		{
			get { return building; }
			set { building = value; }
		}

		private string flat;
		/// <summary>
		/// Flat
		/// </summary>
		public string Flat
		{
			get { return flat; }
			set { flat = value; }
		}

		/// <summary>
		/// Constructor to be used by RPC code ONLY!
		/// </summary>
		protected BlackListAddressInfo()
		{
			// do nothing
		}

		/// <summary>
		/// Constructor for full address
		/// </summary>
		/// <param name="streetId"/>
		/// <param name="streetName"/>
		/// <param name="house"/>
		/// <param name="building"/>
		/// <param name="flat"/>
		public BlackListAddressInfo(Guid streetId, string streetName, string house, string building, string flat)
		{
			this.streetId = streetId;
			this.streetName = streetName;
			this.house = house;
			this.building = building;
			this.flat = flat;
		}

		/// <summary>
		/// Constructor for building address
		/// </summary>
		/// <param name="streetId"/>
		/// <param name="streetName"/>
		public BlackListAddressInfo(Guid streetId, string streetName)
		{
			// Only street-level fields are set here; house, building and flat stay null.
			this.streetId = streetId;
			this.streetName = streetName;
		}
	}
}
