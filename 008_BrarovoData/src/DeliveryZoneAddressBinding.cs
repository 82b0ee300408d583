/*
 * Refers to a street by id, with an optional index string and house range, and exposes the range
 * to IDeliveryZoneAddressBinding through its interface type.
 */
using System;

using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("DeliveryZoneAddressBinding")]
	public class DeliveryZoneAddressBinding : IDeliveryZoneAddressBinding
	{
		private Guid streetId;

		private string index;

		private HousesRange houses;

		protected DeliveryZoneAddressBinding(){}

	    public DeliveryZoneAddressBinding(Guid streetId, string index, HousesRange houses)
	    {
	        this.streetId = streetId;
	        this.index = index;
	        this.houses = houses;
	    }

	    /// <summary>
	    /// Sets only the street id, which leaves Index and Houses null.
	    /// </summary>
	    public DeliveryZoneAddressBinding(Guid streetId)
	    {
	        this.streetId = streetId;
	    }

	    public Guid StreetId
	    {
	        get { return streetId; }
	        set { streetId = value; }
	    }

	    public string Index
	    {
	        get { return index; }
	        set { index = value; }
	    }

	    public HousesRange Houses
	    {
	        get { return houses; }
	        set { houses = value; }
	    }

	    /// <summary>
	    /// Returns the same HousesRange object, typed as IHousesRange.
	    /// </summary>
	    IHousesRange IDeliveryZoneAddressBinding.Houses
	    {
	        get { return houses; }
	    }
	}
}
