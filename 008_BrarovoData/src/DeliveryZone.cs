/*
 * Describes a named delivery zone with a deleted flag, a list of coordinate points and a list of
 * address bindings. It exposes both lists to IDeliveryZone as read-only views.
 */
using System.Collections.Generic;

using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("DeliveryZone")]
	public class DeliveryZone : IDeliveryZone
	{
		private string name;

		[HasDefaultValue]
		private bool isDeleted;

		private List<DeliveryZonePoint> coordinates;

		private List<DeliveryZoneAddressBinding> addresses;

		protected DeliveryZone(){}

	    /// <summary>
	    /// Sets only the name, so Coordinates and Addresses stay null until assigned and IsDeleted
	    /// stays false.
	    /// </summary>
	    public DeliveryZone(string name)
	    {
	        this.name = name;
	    }

	    public string Name
	    {
	        get { return name; }
	        set { name = value; }
	    }

	    public bool IsDeleted
	    {
	        get { return isDeleted; }
	        set { isDeleted = value; }
	    }

	    public List<DeliveryZonePoint> Coordinates
	    {
	        get { return coordinates; }
	        set { coordinates = value; }
	    }

	    public List<DeliveryZoneAddressBinding> Addresses
	    {
	        get { return addresses; }
	        set { addresses = value; }
	    }

	    /// <summary>
	    /// Returns the same list instance, not a copy; the List&lt;DeliveryZoneAddressBinding&gt;
	    /// converts because IReadOnlyList is covariant and the binding implements the interface.
	    /// </summary>
	    IReadOnlyList<IDeliveryZoneAddressBinding> IDeliveryZone.Addresses
	    {
	        get { return addresses; }
	    }

	    IReadOnlyList<IDeliveryZonePoint> IDeliveryZone.Coordinates
	    {
	        get { return coordinates; }
	    }
	}
}
