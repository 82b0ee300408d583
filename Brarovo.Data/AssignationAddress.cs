/*
 * Holds an address split into city, street, house, building, street id and index, plus a raw
 * string taken from the geocode argument, which ToString returns unchanged.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("AssignationAddress")]
	public class AssignationAddress
	{
	    public string Raw { get; set; }

        public string City { get; set; }

		public String Street { get; set; }

	    public string House { get; set; }

	    public string Building { get; set; }

	    /// <summary>
	    /// StreetId and Index have no setter, so only the constructor can fill them.
	    /// </summary>
	    public Guid StreetId { get; }

	    public string Index { get; }

	    public AssignationAddress(string city, Guid streetId, String streetName, string house, string building, String index, string geocode)
		{
			this.City = city;
			this.StreetId = streetId;
			this.Street = streetName;
			this.House = house;
			this.Building = building;
			this.Index = index;
			this.Raw = geocode;
		}

		public override string ToString()
		{
			return Raw;
		}
	}
}
