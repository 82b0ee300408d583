/*
 * An entity describing one order type: its name, the service type it belongs to, whether it is the
 * default for that service type and whether it is active. Custom serialization stores the base Id
 * together with these four properties. The deserialization constructor hands the stored Id to the
 * Entity base before setting the rest.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V9.Data.Organization
{
    [Serializable]
	internal sealed class OrderType : Entity, IOrderType, ISerializable, IEntity
    {
		public OrderType(Guid id) : base(id) {}

	    public string Name { get; set; }

	    public OrderServiceTypes OrderServiceType { get; set; }

	    public bool IsDefaultForServiceType { get; set; }

	    public bool IsActive { get; set; }

        #region Serialization

        private OrderType(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			// The service type comes back from its numeric value, and an unnamed value is kept
			// without error.
			OrderServiceType = (OrderServiceTypes)info.GetValue("OrderServiceType", typeof(OrderServiceTypes));
			IsDefaultForServiceType = info.GetBoolean("IsDefaultForServiceType");
			IsActive = info.GetBoolean("IsActive");
		}

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("OrderServiceType", OrderServiceType);
            info.AddValue("IsDefaultForServiceType", IsDefaultForServiceType);
            info.AddValue("IsActive", IsActive);
        }

        #endregion

		/// <summary>
		/// The explicit IEntity implementation returns the Id held by the Entity base.
		/// </summary>
		Guid IEntity.Id => Id;
    }
}
